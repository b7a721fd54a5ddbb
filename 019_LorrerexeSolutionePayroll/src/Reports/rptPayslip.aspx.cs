/*
 * Drives the payslip report options page. On each request it reads the payroll and login tokens
 * from session, adjusts labels and option visibility for the country and the TORMENEX flag, and
 * registers the client dialogs. On first load, PageLoad fills the from/to employee lists through
 * the employee service, selects the login cycle, restores option check boxes from the
 * PayslipCookies cookie, and shows the last bank export date. Every Page_Load path ends in
 * UserAccess, which sets six action buttons from the user access table. Fields set in Page_Load
 * (year, cycle, user id, query strings) are read later by PageLoad and EmpNameDataBind, so
 * Page_Load must run first on each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.Web.SessionState;

using Lorrerex.WebUtil;
using System.Data.OleDb;
using System.ComponentModel;
using System.Reflection.Emit;
using Label = System.Web.UI.WebControls.Label;
using System.Xml.Serialization;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollScript;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class rptPayslip : EPayrollBasePage
    {

        /// <summary>
        /// Passed to the employee service as Query.UQuery. It is rebuilt on every request by
        /// ReportEngine.UQuery from a single column mapping, EMPLOYEE.COMPANYCODE to
        /// EMPSERV.COMPANY.
        /// </summary>
        private string UQUERY;
        /// <summary>
        /// Copied from the session token's XQuery on every request and passed to the service as
        /// Query.XQuery. PageLoad also branches on whether it is empty when it builds the clear
        /// button's confirm script.
        /// </summary>
        private string XQUERY;

        /// <summary>
        /// Span of the login year, 1 January to 31 December, set in Page_Load from syear.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// Year and cycle taken from the LoginToken in session. sCycle picks the matching rblCycle
        /// item in PageLoad, and both stay null when there is no LoginToken.
        /// </summary>
        private string syear;
        private string sCycle;
        /// <summary>
        /// Compared upper-cased against TESTUSER and SUPPORT to decide whether btnCheckingRpt stays
        /// visible.
        /// </summary>
        private string sUserID; 

        private string _FILENAME;

        /// <summary>
        /// Plain get/set over _FILENAME with no checks.
        /// </summary>
        public string FILENAME
        {
            get { return _FILENAME; }
            set { _FILENAME = value; }
        }

        /// <summary>
        /// Session payroll token cached at the start of Page_Load. QueryCode, disComSelect and
        /// Customize_company are read from this copy, while several other checks re-read the
        /// session entry directly.
        /// </summary>
        private EPayrollToken ePayrollToken;

        /// <summary>
        /// Page control references whose ids must match the markup. Page_Load also looks up Exp,
        /// SDF_FWL and Exp2 by id through FindControl and casts them to HtmlControl.
        /// </summary>
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlInputHidden hidIsTORMENEX;
        protected HtmlInputHidden TokenValue;
        protected Panel pnlForm;
        protected Label Label1;
        protected Label lblFromEmployee;
        protected DropDownList ddlFromEmployee;
        protected Label lblToEmployee;
        protected DropDownList ddlToEmployee;
        protected CheckBox bonusBox;
        protected CheckBox specBox;
        protected RadioButtonList rdoPayslipMsg;
        protected RadioButtonList rblCycle;
        protected Label lblCompanySelect;
        protected RadioButtonList rdoPaySlipType;
        protected Label lblXQuery;
        protected DropDownList ddlMVCOpt;
        protected HtmlTableRow SDF_FWL;
        protected CheckBox chkSDF;
        protected CheckBox chkFWL;
        protected CheckBox chkPrintAnnualLeave;
        protected CheckBox chkPrintBankPaymentAmount;
        protected CheckBox chkPrintDotMatrix;
        protected CheckBox chkPrintEmployeeAddress;
        protected CheckBox chkPrintOccupation;
        protected CheckBox chkCostCenter;
        protected CheckBox chkPrintCategory;
        protected CheckBox chkNRIC;
        protected CheckBox chkPrintItemLine;
        protected CheckBox chkBenefitInKind;
        protected CheckBox chkPrintCertifyTrueCopy;
        protected CheckBox chkPrintZeroPayEmp;
        protected CheckBox chkCPFType;
        protected CheckBox chkPrintNoLineDM;
        protected CheckBox chkPrintSickLeave;
        protected HtmlTableCell Exp;
        protected Label lblExpiredDate;
        protected TextBox txtExpiredDate;
        protected Button btnExpiredDate;
        protected AjaxControlToolkit.CalendarExtender ceHiredDateDetail;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected CheckBox chkPrintDMDirect;
        protected CheckBox chkPrintMSO;
        protected CheckBox chkSumAllow;
        protected CheckBox chkPrintYTDAmount;
        protected Label lblCreditedOn;
        protected HtmlTableCell Exp2;
        protected CheckBox chkRate;
        protected Label lblPayslipSize;
        protected DropDownList ddlPayslipSize;
        protected CheckBox chkHideOT;
        protected Button btnViewPaySlipInfo;
        protected Button btnClearPayslip;
        protected Button btnPreview;
        protected Button btnCheckingRpt;
        protected Button btnExportPDF;
        protected Button btnPrintPayslip;
        protected Button btnExportExcel;
        protected HtmlGenericControl Epayslip;
        protected HtmlInputButton btnPayslipPass;
        protected Button btnGeneratePayslip;
        protected Button btnEmpPopup;
        protected Button btnClear;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmployeeSerchMsg;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;
        protected Button Button3;
        protected Button btnFakePopup;
        protected Button fakeid;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpFilter;
        protected Panel pnlReportFilter;
        protected Label lblTitle;
        protected DropDownList ddlSearchCriterier;
        protected Label lblQuery;
        protected HtmlGenericControl col3;
        protected HtmlGenericControl col1;
        protected HtmlGenericControl col2;
        protected Label lblCol1;
        protected Label lblCol2;
        protected Label lblCol3;
        protected HtmlGenericControl divAdhocQuery;
        protected GridView gvMain;
        protected Label lblCompanySelected;
        protected Label lblquerySelected;
        protected Label lblTotalCount;
        protected Button Button6;
        protected Button btnEmploeeLoadData;

        //SDF FWL CheckBox Exchange
        protected void Page_Load(object sender, EventArgs e)
        {
            // Assumes the EPayrollToken session entry is present: this cast and the SCompanyCode
            // read on the next line dereference it before the null check further down.
            ePayrollToken = (EPayrollToken)Session["EPayrollToken"];
            company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
            
            // An empty QueryCode shows as All. A null one is not equal to string.Empty, so it
            // takes the else branch and is assigned to the label as is.
            if (ePayrollToken.QueryCode == string.Empty)
            {
                lblXQuery.Text = "All";
            }
            else
            {
                lblXQuery.Text = ePayrollToken.QueryCode;             
            }
            if (string.IsNullOrEmpty(company))
            {
                lblCompanySelect.Text = "NONE";
            }
            else
            {
                lblCompanySelect.Text = company;
            }
            // For INDONESIA the CPF type option is hidden and the SDF and FWL boxes are relabelled
            // JST and FUNCTION. The controls themselves are unchanged, so cookies and later code
            // still use the SDF/FWL keys.
            if (EPayrollSession.Country == "INDONESIA")
            {
                chkCPFType.Visible = false;
            }
            else
            {
                chkCPFType.Visible = true;
            }
            chkSDF.Text = (EPayrollSession.Country == "INDONESIA") ? "Print JST Amount?" : "Print SDF Amount?";
            chkFWL.Text = (EPayrollSession.Country == "INDONESIA") ? "Print FUNCTION Amount?" : "Print FWL Amount?";            

            // FindControl returns null when no control has the id, and the Attributes calls below
            // would then throw, so Exp and SDF_FWL must be present in the markup.
            HtmlControl Excep = (HtmlControl)this.Page.FindControl("Exp");
            HtmlControl SDFFWLChk = (HtmlControl)this.Page.FindControl("SDF_FWL");
            // Both branches show the date cell. TORMENEX without payslip expiry keeps the
            // expiry-date label and hides the SDF/FWL row, and every other case relabels the field
            // as Pay Date.
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).sPayslipExpire.ToString() != "1" &&
                ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX == "1")
            {
                Excep.Attributes.Add("Style", "display:block");
                SDFFWLChk.Attributes.Add("Style", "display:none");
                lblCreditedOn.Visible = true;
            }
            else
            {
                Excep.Attributes.Add("Style", "display:block");
                lblExpiredDate.Text = "Pay Date";
                // The validator message follows the relabelled field so the error text matches the
                // Pay Date label.
                this.RegularExpressionValidator2.ErrorMessage = "Invalid Pay Date.";
                lblCreditedOn.Visible = false;
            }

            HtmlControl Excep2 = (HtmlControl)this.Page.FindControl("Exp2");
            // TORMENEX hides the rate cell and forces chkRate on for every request.
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX == "1")
            {
                Excep2.Attributes.Add("Style", "display:none");
                chkRate.Checked = true;
            }
            else
            {
                Excep2.Attributes.Add("Style", "display:block");
            }
            // The year and cycle read here feed the date parsing below and the cycle matching in
            // PageLoad.
            if (Session["LoginToken"] != null)
            {
                syear = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year.ToString();
                sCycle = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Cycle.ToString();
            }
            if (Session["EPayrollToken"] != null)
            {
                XQUERY = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString();
                sUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToString();
            }
            // Day/month/year strings: syear Y gives "01/01/Y" and "31/12/Y". Convert.ToDateTime
            // uses the current culture, so "31/12" parses only where the day comes first.
            FromDate = Convert.ToDateTime("01/01/" + syear);
            ToDate = Convert.ToDateTime("31/12/" + syear);
            UQUERY = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // Exposes the TORMENEX flag to the browser in a hidden input, refreshed on every
            // request including postbacks.
            hidIsTORMENEX.Value = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX;
            #region JQUERY Dialog
            // Registers a dialog over divEmailpassword titled PAYSLIP PASSWORD, 700 wide, tied to
            // btnPayslipPass and loading ../Utility/N_PaySlipPasswordSetting.aspx into
            // IframePayslipPassword. It is registered before the ALL-company early return, so it
            // exists on every path.
            JQueryDialog("divEmailpassword", "btnPayslipPass", "PAYSLIP PASSWORD", 700, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.None, "IframePayslipPassword", "../Utility/N_PaySlipPasswordSetting.aspx", false);
            #endregion
            #region JQUERY Dialog View


            // UserAccess later sets btnPrintPayslip again from the access table on every path, so
            // this hiding is overwritten when the user has view rights on node 100081.
            if (!EPayrollSession.IsDirectPrint)
            {
                btnPrintPayslip.Visible = false;
            }

            // For an "ALL" company, the branch that does not ask the user to pick a company
            // returns before the first-load initialisation and the zero-pay lock run.
            if (company.ToUpper() == "ALL")
            {
                // select "All" for whole QUERY


                if (sUserID.ToUpper() != "TESTUSER")
                {
                    // For ALL, any user other than TESTUSER loses the checking report button here.
                    // On first load, PageLoad applies its own SUPPORT check as well.
                    btnCheckingRpt.Visible = false;
                }
                
                // disComSelect "1" passes "opener" to the selection dialog and continues into the
                // normal load. Any other value registers the dialog without an argument.
                if (ePayrollToken.disComSelect == "1")
                {
                    //If display company slection is ENABLE , Must ask user to select company
                    //Else, pass default as company
                    JQueryDialogDataSelection("opener");
                }
                else
                {
                    // Returning here skips PageLoad and the dot-matrix rule; UserAccess still
                    // sets the button visibility.
                    JQueryDialogDataSelection();                   
                    UserAccess();
                    return;
                }  
            }
            else
            {
                // select by company 
                JQueryDialogDataSelection("opener");
            }
                       
            
            // First GET only: clears the two direct-print session entries before PageLoad rebuilds
            // the lists and restores cookie options. Postbacks keep the controls' posted state.
            if (!Page.IsPostBack)
            {
                Session["crViewerParam_DirectPrint"] = null;
                Session["cr_direct_print_papersize"] = null;

                PageLoad();
            }

            // This runs after PageLoad has restored the cookie values. For TORMENEX, dot-matrix
            // printing forces the zero-pay option off even when a cookie had set it on.
            if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX == "1")
            {
                if (chkPrintDotMatrix.Checked == true)
                {
                    chkPrintZeroPayEmp.Checked= false;
                    chkPrintZeroPayEmp.Enabled = false;
                }
                else
                {
                    // Only re-enables the box; its checked state is left as it was posted.
                    chkPrintZeroPayEmp.Enabled = true;
                }
            }

            // TPayslip "1" shows the Epayslip block, and any other value hides it.
            if (EPayrollSession.TPayslip == "1")
            {
                this.Epayslip.Attributes.Add("Style", "display:block");
            }
            else
            {
                this.Epayslip.Attributes.Add("Style", "display:none");
            }
            // Runs last, so it overrides any earlier Visible change to the six buttons it handles.
            UserAccess();

            #endregion
        }

        /// <summary>
        /// Hides six action buttons, then, only if the access table has some row with PARENT_ID
        /// 10000081, shows each button whose NODE_ID row has ALLOW_VIEW exactly "T". Nodes 100080
        /// to 100085 map in order to PDF export, print, password, generate, employee popup and
        /// clear.
        /// </summary>
        private void UserAccess()
        {
            DataView dv = new DataView(EPayrollSession.dtUserAccess);

            btnExportPDF.Visible = false;
            btnPrintPayslip.Visible = false;
            btnPayslipPass.Visible = false;
            btnGeneratePayslip.Visible = false;
            btnEmpPopup.Visible = false;
            btnClear.Visible = false;

            // The parent filter only gates the block. Each later RowFilter assignment replaces it,
            // so the node lookups search the whole table, not just this parent's rows.
            dv.RowFilter = "PARENT_ID = '10000081'";

            if (dv != null && dv.Count > 0)
            {
                dv.RowFilter = "NODE_ID = '100080'";
                if (dv != null && dv.Count > 0)
                {
                    // Only the first row for the node is checked. Any value other than upper-case
                    // T, including an empty or DBNull value, leaves the button hidden.
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        btnExportPDF.Visible = true;
                    }
                }

                dv.RowFilter = "NODE_ID = '100081'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        btnPrintPayslip.Visible = true;
                    }
                }

                dv.RowFilter = "NODE_ID = '100082'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        btnPayslipPass.Visible = true;
                    }
                }

                dv.RowFilter = "NODE_ID = '100083'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        btnGeneratePayslip.Visible = true;
                    }
                }

                dv.RowFilter = "NODE_ID = '100084'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        btnEmpPopup.Visible = true;
                    }
                }

                dv.RowFilter = "NODE_ID = '100085'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_VIEW"].ToString() == "T")
                    {
                        btnClear.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// First-load setup, also rerun by btnEmploeeLoadData_Click. It fills the employee range
        /// lists, selects the login cycle, restores option state from PayslipCookies, limits the
        /// checking report to SUPPORT, and builds the credited-on label and the clear confirm
        /// script. Needs sCycle, sUserID, UQUERY and XQUERY already set by Page_Load.
        /// </summary>
        protected void PageLoad()
        {
            #region Payslip size show M/vertical option
            // An empty value is treated the same as "not TORMENEX".
            string grabODF_PribeVanTORMENEX = (Session["EPayrollToken"] != null && !String.IsNullOrEmpty(((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX)) ? ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX : "";

            // This check trims before comparing, so a padded "1" counts as TORMENEX here even
            // though the Page_Load checks compare "1" exactly.
            if (!String.IsNullOrEmpty(grabODF_PribeVanTORMENEX) && grabODF_PribeVanTORMENEX.Trim().ToUpper() == "1")
            {
                //PribeVan TORMENEX disspalys , an default value M(MVC)
                if (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).sPayslipExpire.ToString() != "1")
                {
                    lblPayslipSize.Visible = false;
                    ddlPayslipSize.Visible = false;
                    // Reset to the first entry. A paper size from PayslipCookies applied further
                    // down still overrides this.
                    ddlPayslipSize.SelectedIndex = 0;

                    //build MVC option clear's existing items in ddl and append new option
                    ddlMVCOpt.Items.Clear();
                    ddlMVCOpt.Items.Add("MVC");
                    ddlMVCOpt.Items.Add("NONE");
                }
            }
            #endregion

            #region assigning Dropdownlist vlaue
            // Binding runs before the cookie restore, and the cookie does not touch the from/to
            // selections it sets.
            EmpNameDataBind();
            
            //show emp no/name list
            #endregion

            #region setting of radiobutton value
            //-------------------------------------------------------------------------
            //Setting the cycle list item value
            //-------------------------------------------------------------------------
            for (int i = 0; i < rblCycle.Items.Count; i++)
            {
                // Case-insensitive, trimmed match of each item value against the login cycle. The
                // first match is selected; if none matches, the list keeps its markup default.
                if (rblCycle.Items[i].Value.ToUpper().Trim() == sCycle.ToUpper().Trim())
                {
                    rblCycle.Items[i].Selected = true;
                    break;
                }
            }
            // Cookie values only ever turn options on: a missing key or any value other than "T"
            // leaves the check box at its current state rather than clearing it.
            if (Request.Cookies["PayslipCookies"] != null)
            {
                string rdoPaySlipTypeValue = Request.Cookies["PayslipCookies"].Values["rdopayslip"];

                // A stored payslip type not in the list falls back to the second item, index 1.
                // With no cookie at all, EMP_NO is selected instead.
                if (rdoPaySlipType.Items.FindByValue(rdoPaySlipTypeValue) != null)
                {
                    rdoPaySlipType.SelectedValue = rdoPaySlipTypeValue;
                }
                else
                {
                    rdoPaySlipType.SelectedIndex = 1;
                }

                string bAnnualLeave = Request.Cookies["PayslipCookies"].Values["filter_printannual"];
                string bSickLeave = Request.Cookies["PayslipCookies"].Values["filter_printsick"];
                string bOccupation = Request.Cookies["PayslipCookies"].Values["filter_printocu"];
                string bCategory = Request.Cookies["PayslipCookies"].Values["filter_printcat"];
                string bBankPaymentAmount = Request.Cookies["PayslipCookies"].Values["filter_printbank"];
                string bMSO = Request.Cookies["PayslipCookies"].Values["filter_printmso"];
                string bYTD = Request.Cookies["PayslipCookies"].Values["filter_printytd"];
                string bItemLine = Request.Cookies["PayslipCookies"].Values["filter_printitem"];
                string bDotMatrix = Request.Cookies["PayslipCookies"].Values["filter_printdot"];
                string bBenefitInKind = Request.Cookies["PayslipCookies"].Values["filter_benefit"];
                string bCPFType = Request.Cookies["PayslipCookies"].Values["filter_cpftype"];
                string bPrintEmployeeAddress = Request.Cookies["PayslipCookies"].Values["filter_printempadd"];
                string bPrintCertifyTrueCopy = Request.Cookies["PayslipCookies"].Values["filter_printcertifytruecopy"];
                string bPrintZeroPay = Request.Cookies["PayslipCookies"].Values["filter_printzeropayemployee"];
                string bPrintNRIC = Request.Cookies["PayslipCookies"].Values["filter_printNRIC"];
                string bPrintSDF = Request.Cookies["PayslipCookies"].Values["filter_printSDF"];
                string bPrintFWL = Request.Cookies["PayslipCookies"].Values["filter_printFWL"];
                string bPrintRate = Request.Cookies["PayslipCookies"].Values["filter_printRate"];
                string bPrintCostCenter = Request.Cookies["PayslipCookies"].Values["filter_CostCenter"];
                string sPaperSize = Request.Cookies["PayslipCookies"].Values["filter_PaperSize"];
                string bHideOT = Request.Cookies["PayslipCookies"].Values["filter_HideOT"];

                if (bAnnualLeave == "T")
                    chkPrintAnnualLeave.Checked = true;
                if (bSickLeave == "T")
                    chkPrintSickLeave.Checked = true;
                if (bOccupation == "T")
                    chkPrintOccupation.Checked = true;
                if (bCategory == "T")
                    chkPrintCategory.Checked = true;
                if (bBankPaymentAmount == "T")
                    chkPrintBankPaymentAmount.Checked = true;
                if (bMSO == "T")
                    chkPrintMSO.Checked = true;
                if (bYTD == "T")
                    chkPrintYTDAmount.Checked = true;
                if (bItemLine == "T")
                    chkPrintItemLine.Checked = true;
                if (bDotMatrix == "T")
                    chkPrintDotMatrix.Checked = true;
                if (bBenefitInKind == "T")
                    chkBenefitInKind.Checked = true;               
                if (bCPFType == "T")
                    chkCPFType.Checked = true;
                if (bPrintEmployeeAddress == "T")
                    chkPrintEmployeeAddress.Checked = true;
                if (bPrintCertifyTrueCopy == "T")
                    chkPrintCertifyTrueCopy.Checked = true;
                if (bPrintZeroPay == "T")
                    chkPrintZeroPayEmp.Checked = true;
                if (bPrintNRIC == "T")
                    chkNRIC.Checked = true;
                if (bPrintSDF == "T")
                    chkSDF.Checked = true;
                if (bPrintFWL == "T")
                    chkFWL.Checked = true;
                if (bPrintRate == "T")
                    chkRate.Checked = true;
                if (bPrintCostCenter == "T")
                    chkCostCenter.Checked = true;
                if (bHideOT == "T")
                    chkHideOT.Checked = true;

                ddlPayslipSize.SelectedValue = sPaperSize;

                string mvcOption = Request.Cookies["PayslipCookies"].Values["filter_mvcoption"];
                // A missing or unknown MVC value is ignored, and the current selection stays.
                if (ddlMVCOpt.Items.FindByValue(mvcOption) != null)
                {
                    ddlMVCOpt.SelectedValue = mvcOption;
                }                
            }
            else
            {
                rdoPaySlipType.SelectedValue = "EMP_NO";                
            }

          

            // Only SUPPORT keeps btnCheckingRpt. This runs on every first load regardless of the
            // company.
            if (sUserID.ToUpper() != "SUPPORT")
            {
                btnCheckingRpt.Visible = false;
            }

            #endregion

            #region labelling
            // Reads the bank export date of the DEFAULT profile, formatted by SQL style 103 as
            // dd/mm/yyyy. When ss comes back blank, gParam.SValueDate and the label are left
            // unchanged.
            OpenDB();
            string ss = String.Empty;
            DbConn.ExecuteScalar(@"SELECT CONVERT(nvarchar(10), BANK_EXPORT_DATE, 103) AS BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'", false, ref ss);

            CloseDB();

            if (ss.Trim() != "")
            {
                // Kept in gParam.SValueDate as well as shown on lblCreditedOn, which Page_Load
                // makes visible only for TORMENEX without payslip expiry.
                gParam.SValueDate = ss.Trim();
                lblCreditedOn.Text = "Credited on: " + gParam.SValueDate;
            }

            // A null or empty QueryCode is shown as ALL in the confirm text.
            string clobXQueryCode = (((EPayrollToken)Session["EPayrollToken"]).QueryCode != null) &&
                (((EPayrollToken)Session["EPayrollToken"]).QueryCode != String.Empty) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";
            // Both branches register the same script. The text joins year, month and cycle with no
            // separator, so year Y, month 03 and cycle M read "Y03M". The escaped \n becomes a
            // line break in the browser, and cancelling returns false so the button does not post
            // back.
            if (String.IsNullOrEmpty(this.XQUERY))
            {
                this.btnClear.Attributes.Add("onclick", "if(confirm('Delete ePayslip for : " + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Month.Trim() + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.Trim() + "?\\n QUERY: " + clobXQueryCode.ToUpper().Trim() + "')){}else{return false}");
            }
            else
            {
                this.btnClear.Attributes.Add("onclick", "if(confirm('Delete ePayslip for : " + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Month.Trim() + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.Trim() + "?\\n QUERY: " + clobXQueryCode.ToUpper().Trim() + "')){}else{return false}");
            }

            #endregion
        }

        #region workaround candels data compiling prob
        /// <summary>
        /// even whn user select other company, the data is in the wrong company
        /// this is due to the reporting system page load event.
        /// below workaround trigger company select event again, and restart
        /// pageload event on the report
        /// </summary>

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // The company is re-read from the session token instead of reusing the value Page_Load
            // set earlier in this request.
            company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            // For ALL, companies other than LORVEBEX and TPL return without reloading. Those two
            // fall through to the company dialog path and PageLoad.
            if (company.ToUpper() == "ALL")
            {
                //All company , allow select all employee
                if (ePayrollToken.Customize_company != "LORVEBEX" && ePayrollToken.Customize_company != "TPL")
                {
                    JQueryDialogDataSelection();
                    return;
                }
            }
            else
            {
                // select by company 
                JQueryDialogDataSelection("opener");
            }

            // Rebinds the from/to lists to the first and last employee for the current query and
            // turns cookie-stored options back on.
            PageLoad();
        }

        #endregion

        #region Data Bind
        /// <summary>
        /// Fills the from and to employee lists from the employee service, using UQUERY, XQUERY and
        /// the login period, and defaults the range to the first and last employee returned.
        /// </summary>
        private void EmpNameDataBind()
        {            
            OpenDB();
            EmpServBALClient EmpCls = new EmpServBALClient();
            EmpServBALClient eolCls = new EmpServBALClient();
            AccessToken accessToken = base.GetAccessToken();
            System.Data.DataTable dt = new System.Data.DataTable();
            Query queryObj = new Query();

            queryObj.UQuery = UQUERY;
            queryObj.XQuery = XQUERY;
            queryObj.Period = LoginSession.Period.ToString().Trim();

            // The service result is converted to a DataTable. Its first two columns are read by
            // position below, so their order matters.
            dt = eolCls.LoadEmployeeForDropdownList(queryObj, accessToken).ToList().ToTable();
            
            if (dt.Rows.Count > 0)
            {                
                // Expression column built from the column names at run time: if column 1 holds "X"
                // and column 0 holds "001", DESC_CODE is "X [001]". The lists below bind both text
                // and value to the NO column, not to DESC_CODE.
                dt.Columns.Add("DESC_CODE").Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Sorting the default view orders the bound items, since binding a DataTable goes
                // through its DefaultView. The selections below read dt.Rows, which keep the
                // service's order.
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                ddlFromEmployee.DataSource = dt;
                ddlFromEmployee.DataTextField = "NO";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();
                ddlFromEmployee.SelectedValue = dt.Rows[0].ItemArray[0].ToString().Trim();

                ddlToEmployee.DataSource = dt;
                ddlToEmployee.DataTextField = "NO";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
                ddlToEmployee.SelectedValue = dt.Rows[dt.Rows.Count - 1].ItemArray[0].ToString().Trim();
            }
            else
            {
                // With no employees, each list gets a blank item inserted at position 0, ahead of
                // any items it already holds.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));                
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));     
            }
            CloseDB();
        }
        /// <summary>
        /// Fills both range lists with active DEP codes through the shared FillDropDownList helper,
        /// using the open DbConn between OpenDB and CloseDB.
        /// </summary>
        private void DepartmentDataBind()
        {
            OpenDB();
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlFromEmployee, "Code", "Code", "Desc", "Category", "DEP", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlToEmployee, "Code", "Code", "Desc", "Category", "DEP", "IsActive", "1");
            CloseDB();
        }
        /// <summary>
        /// Same pattern as DepartmentDataBind with category COM.
        /// </summary>
        private void CompanyDataBind()
        {
            OpenDB();
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlFromEmployee, "Code", "Code", "Desc", "Category", "COM", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlToEmployee, "Code", "Code", "Desc", "Category", "COM", "IsActive", "1");
            CloseDB();
        }

        /// <summary>
        /// Same pattern with category CST.
        /// </summary>
        private void CostCenterDataBind()
        {
            OpenDB();
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlFromEmployee, "Code", "Code", "Desc", "Category", "CST", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlToEmployee, "Code", "Code", "Desc", "Category", "CST", "IsActive", "1");
            CloseDB();
        }
        /// <summary>
        /// Same pattern with category CAT.
        /// </summary>
        private void CategoryDataBind()
        {
            OpenDB();
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlFromEmployee, "Code", "Code", "Desc", "Category", "CAT", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlToEmployee, "Code", "Code", "Desc", "Category", "CAT", "IsActive", "1");
            CloseDB();
        }
        /// <summary>
        /// Same pattern with category DIV.
        /// </summary>
        private void DivisionDataBind()
        {
            OpenDB();
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlFromEmployee, "Code", "Code", "Desc", "Category", "DIV", "IsActive", "1");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlToEmployee, "Code", "Code", "Desc", "Category", "DIV", "IsActive", "1");
            CloseDB();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a SQL condition listing four cycle codes from the selected rblCycle index and the
        /// specBox and bonusBox states. Codes may repeat, which an IN list tolerates. For index 0
        /// with only specBox ticked, the codes are M, S, S, S and the result is CYCLE IN ('M', 'S',
        /// 'S', 'S').
        /// </summary>
        private string getCycle()
        {
            string sOC1 = "";
            string sOC3 = "";
            string sOC2 = "";
            string sOC4 = "";
            string sList = "";
            string sWhere = "CYCLE IN ('";

            // Indexes 0 and 1 start from M and E. bonusBox adds B, specBox adds S, and ticking
            // both gives B in the second slot and S in the last two.
            if (rblCycle.SelectedIndex == 0)
            {
                if ((!this.specBox.Checked && !this.bonusBox.Checked))
                {
                    sOC1 = "M";
                    sOC2 = "M";
                    sOC3 = "M";
                    sOC4 = "M";
                }
                else if ((this.specBox.Checked && !this.bonusBox.Checked))
                {
                    sOC1 = "M";
                    sOC2 = "S";
                    sOC3 = "S";
                    sOC4 = "S";
                }
                else if ((!this.specBox.Checked && this.bonusBox.Checked))
                {
                    sOC1 = "M";
                    sOC2 = "B";
                    sOC3 = "B";
                    sOC4 = "B";
                }
                else
                {
                    sOC1 = "M";
                    sOC2 = "B";
                    sOC3 = "S";
                    sOC4 = "S";
                }
            }
            else if (rblCycle.SelectedIndex == 1)
            {
                if ((!this.specBox.Checked && !this.bonusBox.Checked))
                {
                    sOC1 = "E";
                    sOC2 = "E";
                    sOC3 = "E";
                    sOC4 = "E";
                }
                else if ((!this.specBox.Checked && this.bonusBox.Checked))
                {
                    sOC1 = "E";
                    sOC2 = "B";
                    sOC3 = "B";
                    sOC4 = "B";
                }
                else if ((this.specBox.Checked && !this.bonusBox.Checked))
                {
                    sOC1 = "E";
                    sOC2 = "S";
                    sOC3 = "S";
                    sOC4 = "S";
                }
                else if ((this.specBox.Checked && this.bonusBox.Checked))
                {
                    sOC1 = "E";
                    sOC2 = "B";
                    sOC3 = "S";
                    sOC4 = "S";
                }
            }
            else if (rblCycle.SelectedIndex == 2)
            {
                sOC1 = "S";
                sOC2 = "S";
                // Index 2 always yields S in the third slot. Only bonusBox changes the list,
                // putting B last.
                sOC3 = ((this.specBox.Checked) ? "S" : "S");
                sOC4 = ((this.bonusBox.Checked) ? "B" : "S");
            }
            else if (rblCycle.SelectedIndex == 3)
            {
                sOC1 = "B";
                sOC2 = "B";
                sOC3 = ((this.specBox.Checked) ? "S" : "B");
                // Index 3: specBox turns the third slot to S, and the fourth slot is B either way.
                sOC4 = ((this.bonusBox.Checked) ? "B" : "B");
            }
            else if (rblCycle.SelectedIndex == 4)
            {
                // Index 4 ignores both boxes and always lists E, M, B, S.
                sOC1 = "E";
                sOC2 = "M";
                sOC3 = "B";
                sOC4 = "S";
            }
            else if (rblCycle.SelectedIndex == 5)
            {
                // Index 5 starts as E, M, E, M, and each ticked box replaces one slot: S in the
                // third, B in the fourth.
                sOC1 = "E";
                sOC2 = "M";
                sOC3 = "E";
                sOC4 = "M";

                if (this.specBox.Checked)
                {
                    sOC3 = "S";
                }

                if (this.bonusBox.Checked)
                {
                    sOC4 = "B";
                }
            }
            else if (rblCycle.SelectedIndex == 6)
            {
                // Indexes 6 to 10 ignore both boxes and repeat one numeric code, 1 to 5, four
                // times.
                sOC1 = "1";
                sOC2 = "1";
                sOC3 = "1";
                sOC4 = "1";
            }
            else if (rblCycle.SelectedIndex == 7)
            {
                sOC1 = "2";
                sOC2 = "2";
                sOC3 = "2";
                sOC4 = "2";
            }
            else if (rblCycle.SelectedIndex == 8)
            {
                sOC1 = "3";
                sOC2 = "3";
                sOC3 = "3";
                sOC4 = "3";
            }
            else if (rblCycle.SelectedIndex == 9)
            {
                sOC1 = "4";
                sOC2 = "4";
                sOC3 = "4";
                sOC4 = "4";
            }
            else if (rblCycle.SelectedIndex == 10)
            {
                sOC1 = "5";
                sOC2 = "5";
                sOC3 = "5";
                sOC4 = "5";
            }

            // With no selection (index -1) or an index above 10, all four codes stay empty and
            // sList[sList.Length - 1] below throws. Callers therefore need a selection in 0 to 10.
            sList = (sOC1 + sOC2 + sOC3 + sOC4);

            // Every code except the last is followed by a closing quote, comma and opening quote,
            // and the last by a closing quote and parenthesis, so four codes give four quoted
            // items.
            for (int i = 0; i < sList.Length - 1; i++)
            {
                sWhere += sList[i].ToString() + "', '";
            }

            sWhere += sList[sList.Length - 1].ToString() + "')";

            return sWhere;
        }
        #endregion
    }
}
