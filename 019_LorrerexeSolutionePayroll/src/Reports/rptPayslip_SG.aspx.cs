/*
 * Sets up the options form for producing payslips, or a payslip checking report, for a range of
 * employees, periods and pay cycles. On every request Page_Load reads setup parameters and decides
 * which of the two modes the page is in. It then builds the shared query, period and company
 * objects and hands over to Page_Load_Payslip or Page_Load_Checking_Report, which show, hide,
 * enable and preset the controls. Defaults are applied only on the first load. Visibility rules
 * run again on every postback so they follow the posted paper size and options. Some controls are
 * hidden in the browser by registered jQuery scripts rather than by the server-side Visible
 * property.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil.Interface;
using Lorrerex.WebUtil;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class rptPayslip_SG : EPayrollBasePage
    {
        #region Declare global variables

        private HttpCookie mycookie;

        private AccessToken accesstoken;
        private AccessTokenDB accesstokenDB;

        private EPayrollToken ePayrollToken;
        /// <summary>
        /// Built in Page_Load from the login period. Page_Load_Payslip reads its Year to fill the
        /// period lists and its Value to preselect the end period.
        /// </summary>
        private Period periodObj;
        private Cycle cycleObj;
        /// <summary>
        /// Holds only the session company code; it is used to look up the name shown in lblCompany.
        /// </summary>
        private Company companyObj;

        private ReportUtility reportUtil;

        private CompanyBALClient companyBAL;
        private EmpServBALClient empServBAL;
        private ReportBALClient reportBAL;
        /// <summary>
        /// Filter object built fresh on every request in Page_Load: the session XQuery with
        /// ReportEngine.HideWage appended, a UQuery from the employee-to-service company column
        /// mapping, and the login period.
        /// </summary>
        private Query query;

        private CrystalDecisions.CrystalReports.Engine.ReportDocument rpt;

        public static int rawKind = 0;

        private List<string> FormatList = new List<string>();

        private FlexCel.Core.ExcelFile xls;
                
        #endregion Declare global variables

        #region Controls

        /// <summary>
        /// Protected fields whose names match server control IDs in the page markup; the page
        /// framework assigns them before Page_Load runs.
        /// </summary>
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected Label lblTitle;
        protected Label Label3;
        protected Label lblCompany;
        protected Label Label1;
        protected CustomDropDown.ePayrollDropDown ddlFromEmployee;
        protected Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlToEmployee;
        protected HtmlTableRow trPayDate;
        protected Label lblPayDate;
        protected TextBox txtPayDate;
        protected Button btnPayDate;
        protected Label lblPaymentFrom;
        protected TextBox txtPaymentFrom;
        protected Button btnPaymentFrom;
        protected HtmlTableRow trPayViewDate;
        protected Label Label5;
        protected TextBox txtPayViewDate;
        protected Button btnPayViewDate;
        protected Label lblPaymentTo;
        protected TextBox txtPaymentTo;
        protected Button btnPaymentTo;
        protected HtmlTableRow trFromPeriod;
        protected Label lblFromPeriod;
        protected DropDownList ddlFromPeriod;
        protected HtmlTableRow trToPeriod;
        protected Label lbltoPeriod;
        protected DropDownList ddlToPeriod;
        protected RadioButtonList rdoCycle;
        protected CheckBoxList chkWeekly;
        protected CheckBoxList chkBonusSpecial;
        protected RadioButtonList rdoMessage;
        protected Label Label7;
        protected DropDownList ddlSortBy1;
        protected Label Label8;
        protected DropDownList ddlSortBy2;
        protected Label Label9;
        protected DropDownList ddlSortBy3;
        protected Label Label6;
        protected Label lblempCount;
        protected Label Label12;
        protected Label lblXQuery;
        protected HtmlTable tablePrintOption;
        protected Label Label10;
        protected DropDownList ddlMVC;
        protected Label Label11;
        protected DropDownList ddlSize;
        protected HtmlTableRow tdPayment;
        protected Label lblPayFrom;
        protected TextBox txtPayFrom;
        protected Button btnPayFrom;
        protected Label lblPayTo;
        protected TextBox txtPayTo;
        protected Button btnPayTo;
        protected HtmlGenericControl divLogoPos;
        protected Label lblLogoPos;
        protected DropDownList ddlLogoPos;
        protected HtmlGenericControl trCpfOption;
        protected Label lblCpfOption;
        protected DropDownList ddlCpfOption;
        protected Label Label4;
        protected DropDownList ddlLanguage;
        protected CheckBox chkHideOT;
        protected CheckBox chkSDF;
        protected CheckBox chkAnnu;
        protected CheckBox chkBankAMt;
        protected HtmlGenericControl PayslipAddress1;
        protected CheckBox chkEmpNo;
        protected CheckBox chkOcu;
        protected CheckBox chkPrintSection;
        protected CheckBox chkSumAllow;
        protected CheckBox chkCertify;
        protected CheckBox chkYTD;
        protected CheckBox chkItemLine;
        protected CheckBox chkNRIC;
        protected HtmlGenericControl tdMaskNRIC;
        protected CheckBox chkMaskNRIC;
        protected CheckBox chkApprovedReceivedBy;
        protected CheckBox chkMultiplePeriod;
        protected CheckBox chkChildLeave;
        protected HtmlGenericControl custom_field1;
        protected CheckBox chkmidMthInfo;
        protected CheckBox chkNewPage;
        protected CheckBox chkPrintPw;
        protected CheckBox chkShowOTGARVOVAN;
        protected CheckBox chkPrintClaimYtd;
        protected CheckBox chkRate;
        protected CheckBox chkFWL;
        protected CheckBox chkSick;
        protected CheckBox chkAddress;
        protected HtmlGenericControl PayslipAddress2;
        protected CheckBox chkEmpDep;
        protected CheckBox chkCostCenter;
        protected CheckBox chkCat;
        protected CheckBox chkCurS;
        protected CheckBox chkBenefit;
        protected CheckBox chkZeroPay;
        protected CheckBox chkMonthlyWorkDay;
        protected HtmlGenericControl tdMSO;
        protected CheckBox chkMSO;
        protected HtmlGenericControl tdCPFTYPE;
        protected CheckBox chkCPFTYPE;
        protected HtmlGenericControl custom_field2;
        protected CheckBox chkMidMth_Adv;
        protected CheckBox chkFixedRate;
        protected CheckBox chkPrintPeriod;
        protected CheckBox chkPrintSortBy;
        protected Button btnExtractLogo;
        protected Button btnExportToPDF;
        protected Button btnExportToPDFSLIP;
        protected Button btnPrintPayslip;
        protected Button btnPayslipXML;
        protected Button btnExportToPDFSLIPDOR;
        protected Button btnExportToPDFSLIPFLEX;
        protected Button btnPopupCALREREL;
        protected HtmlGenericControl Epayslip;
        protected Button btnPayslipPass;
        protected Button btnGeneratePayslip;
        protected Button btnPopupApiStatus;
        protected Button btnEmpPopup;
        protected Button btnClear;
        protected HtmlInputHidden TokenValue;
        protected HtmlInputHidden hfIsDarwinAPICalled;
        protected Label Label21;
        protected Label Label22;
        protected Label Label23;
        protected Label Label24;
        protected Label Label25;
        protected GridView gvApiStatus;
        protected HiddenField hfQueryString;

        #endregion Controls

        #region Page_Load

        /// <summary>
        /// Runs on every request. The mode is decided first because the first-load block and the
        /// final dispatch both depend on currentPage. The mode-specific handler runs after the
        /// first-load defaults, so it can override them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup parameters compared with "1" to switch features on. They are read on every
            // request so postbacks see current settings.
            isSaveToAzure = Base_Obj.LoadSetupParam("save_files_to_azure", "ePayroll");
            isAutoDeleteFiles = Base_Obj.LoadSetupParam("del_180d_files_on_login", "ePayroll");
            isPayslipApi = Base_Obj.LoadSetupParam("payslip_api", "ePayroll").ToString().Trim();

            if (isSaveToAzure == "1") //if customer enable uploading payslip files in azure cloud storage
            {
                // Azure credentials must be loaded before the first-load block calls
                // CreateContainerIfNotExist on the same adapter.
                AccessToken token = GetAccessToken();
                azureStorageAdapter.LoadAzureCredentials(token);
            }

            // Checks only the first URL-decoded character of the Report parameter. For example,
            // Report=1 selects the checking report, while Report=0 or no parameter falls through
            // to the looser test on RequestQueryString.
            if (Request.QueryString["Report"] != null && Server.UrlDecode(Request.QueryString["Report"].ToString().Substring(0, 1)) == "1")
                currentPage = CurrentPage.PayslipCheckingReport;
            else
                currentPage = (RequestQueryString().StartsWith("1") || RequestQueryString().ToLower().Contains("checking")) ? CurrentPage.PayslipCheckingReport : CurrentPage.Payslip;

            if (currentPage == CurrentPage.PayslipCheckingReport)
            {
                // A force_payslip setting of "1" sends every checking-report request back to the
                // normal payslip page, whichever way the mode was chosen above.
                if (Base_Obj.LoadSetupParam("force_payslip", "ePayroll") == "1")
                    currentPage = CurrentPage.Payslip;
            }
                        
            // For the casual labour system, only the first row of the casual allowance data is
            // read. BORNED_BY_EMP equal to "T" sets borned_Er to "1" and any other value sets "0".
            // With no rows, borned_Er keeps its previous value. Page_Load_Checking_Report reads
            // this flag.
            if (EPayrollSession.CasualLabourSystem.ToString().Trim() == "1")
            {
                CasualAllowanceDAL dalchkEr = new CasualAllowanceDAL();

                // The connection is opened just for this load and closed straight after, before
                // the service-client calls below.
                OpenDB();
                DataTable da = dalchkEr.LoadData(DbConn);
                CloseDB();

                if (da != null && da.Rows.Count > 0)
                {
                    borned_Er = da.Rows[0]["BORNED_BY_EMP"].ToString() == "T" ? "1" : "0";
                }
                
            }

            accesstoken = GetAccessToken();

            accesstokenDB = GetAccessTokenDB();

            periodObj = new Period();
            periodObj.Value = LoginSession.Period;

            query = new Query();
            // HideWage is appended to the session filter, so the extra condition applies on top of
            // whatever the user's query selects.
            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string> {
                {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"}
            });
            query.Period = LoginSession.Period;

            // The token comes from session state. Its QueryCode and QueryDescr feed the filter
            // label below.
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            companyBAL = new CompanyBALClient();
            companyObj = new Company();
            companyObj.Code = EPayrollSession.sCompanyCode;
            string name = companyBAL.LoadNamebyCode(companyObj, accesstoken);
            // An empty or null company name is shown as ": ALL".
            lblCompany.Text = string.IsNullOrEmpty(name) ? ": ALL" : ": " + name;

            // Shows ": ALL" when the query code is empty or contains "ALL". Otherwise it shows the
            // description, or the code when the description is empty.
            lblXQuery.Text = !string.IsNullOrEmpty(ePayrollToken.QueryCode) && !ePayrollToken.QueryCode.Contains("ALL") ? ": " + (string.IsNullOrEmpty(ePayrollToken.QueryDescr) ? ePayrollToken.QueryCode : ePayrollToken.QueryDescr) : ": ALL";

            // One customisation code relabels the Medisave checkbox. This runs on every request,
            // not only on the first load.
            if (EPayrollSession.Customize_Company == "STE")
            {
                chkMSO.Text = "Print TAL Medisave?";
            }

            // First-load defaults. On postbacks these controls keep their posted state.
            if (!IsPostBack)
            {
                
                if (isSaveToAzure == "1") //if customer enable uploading payslip files in azure cloud storage
                {
                    // The storage container is created on first load only. Any error message the
                    // adapter reports is shown to the user, and loading continues.
                    azureStorageAdapter.CreateContainerIfNotExist();

                    if (azureStorageAdapter.ErrorMessage != "")
                    {
                        MsgBox.ErrPrompt(Page, azureStorageAdapter.ErrorMessage);
                    }
                }//END                

                BindEmployee();

                if (isPayslipApi == "1")
                {
                    // The API status grid is bound only when the payslip_api setting is "1".
                    // Surrounding whitespace is trimmed, but letter case is not changed.
                    BindApiStatus();                    
                }
                                

                validateChkWeekly();
                retrieveCookie();

                // Set after retrieveCookie, so the login cycle decides the selected cycle on first
                // load. Page_Load_Payslip later reads this value to preset the mid-month advance
                // option.
                rdoCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
                // The same two checkboxes get Indonesian labels when the session country is
                // INDONESIA.
                chkSDF.Text = EPayrollSession.Country == "INDONESIA" ? "Print JST?" : "Print SDF?";
                chkFWL.Text = EPayrollSession.Country == "INDONESIA" ? "Print FUNCTION?" : "Print FWL?";
                chkFixedRate.Checked = EPayrollSession.Customize_Company == "LORREVEX";

            }



            // The mode handler runs after the first-load block, so its visibility rules see the
            // defaults just set.
            switch (currentPage)
            {
                case CurrentPage.Payslip:
                    Page_Load_Payslip();
                    break;
                case CurrentPage.PayslipCheckingReport:
                    Page_Load_Checking_Report();
                    break;
            }

            // The popup button is shown only for one customisation code. For that code the hidden
            // field receives an encrypted "Page=P" string.
            if (EPayrollSession.Customize_Company != "CALREREL")
            {
                btnPopupCALREREL.Visible = false;
            }
            else
            {
                // Picks the encryptor: AES from EncryptUtil when the session is a Times solution
                // and the MergeLorrerexSolution app setting is not "1", otherwise CryptorEngine.
                if (EPayrollSession.IsTimesSolution && System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"] != "1")
                    hfQueryString.Value = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("Page=P");
                else
                    hfQueryString.Value = Lorrerex.WebUtil.CryptorEngine.Encrypt("Page=P", true);
            }

            JqueryConfirmDialog(85);
            

           

        }

        /// <summary>
        /// Applies payslip-mode rules. The part inside the not-postback check sets starting values.
        /// The rest runs on every request so that control states follow the posted paper size,
        /// session settings and customisation code. Several later steps override earlier ones, so
        /// their order matters.
        /// </summary>
        private void Page_Load_Payslip()
        {
            Lorrerex.eSolution.ePayroll.Core.BaseAdapter baseAdapter = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();

            // Exactly one PDF split button can show: the generic one when split_pdf is "1" and
            // none of three customisation codes applies, or one of two variants tied to those
            // codes.
            btnExportToPDFSLIP.Visible = baseAdapter.LoadSetupParam("split_pdf", "ePayroll") == "1" && EPayrollSession.Customize_Company != "BM" && EPayrollSession.Customize_Company != "FLEX" && EPayrollSession.Customize_Company != "VALLE";

            btnExportToPDFSLIPDOR.Visible = EPayrollSession.Customize_Company == "BM";
            btnExportToPDFSLIPFLEX.Visible = EPayrollSession.Customize_Company == "FLEX" || EPayrollSession.Customize_Company == "VALLE";

            if (!IsPostBack)
            {

                if (EPayrollSession.Customize_Company == "PPS" && EPayrollSession.Country == "INDONESIA")
                {
                    chkAnnu.Checked = true;
                    chkBankAMt.Checked = true;
                }

                // A selected cycle of E','M or F presets the mid-month advance option to checked,
                // except for one customisation code. Any other cycle leaves it unchecked.
                if (rdoCycle.SelectedValue == "E','M" || rdoCycle.SelectedValue == "F")
                    chkMidMth_Adv.Checked = EPayrollSession.Customize_Company != "CBM" ? true : false;
                else
                    chkMidMth_Adv.Checked = false;

                // One customisation code starts with most statutory and identity fields off and
                // overtime hidden. The user can still change them later, except for NRIC masking
                // when IsMaskNricByUserId forces it on at the end of this method.
                if (EPayrollSession.Customize_Company == "MELRETRA_G3SOCGENSG")
                {
                    chkSDF.Checked = false;
                    chkFWL.Checked = false;
                    chkCostCenter.Checked = false;
                    chkCat.Checked = false;
                    chkNRIC.Checked = false;
                    chkMaskNRIC.Checked = false;
                    chkMSO.Checked = false;
                    chkHideOT.Checked = true;
                }

                if (EPayrollSession.Customize_Company == "QUABEZA")
                {
                    chkPrintClaimYtd.Visible = true;
                }

                // Casual labour installations show the payment from/to fields. The setting is
                // trimmed and lower-cased before the comparison.
                if (baseAdapter.LoadSetupParam("casual_labour_system", "ePayroll").ToString().Trim().ToLower() == "1")
                {
                    lblPaymentFrom.Visible = true;
                    lblPaymentTo.Visible = true;

                    txtPaymentFrom.Visible = true;
                    txtPaymentTo.Visible = true;
                }

                // The multiple-period option and period lists are offered only when PayslipVersion
                // is "flexcel". The option always starts unchecked.
                if (baseAdapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
                {
                    chkMultiplePeriod.Visible = true;
                    chkMultiplePeriod.Checked = false;

                    // Adds twelve items per list: the period year followed by a two-digit month.
                    // For a year Y the items are Y01 through Y12.
                    for (int i = 1; i <= 12; i++)
                    {
                        ddlFromPeriod.Items.Add(periodObj.Year + i.ToString().PadLeft(2, '0'));
                        ddlToPeriod.Items.Add(periodObj.Year + i.ToString().PadLeft(2, '0'));
                    }

                    // Preselects the current login period as the end of the range. periodObj.Value
                    // must equal one of the twelve items just added.
                    ddlToPeriod.SelectedValue = periodObj.Value;
                }
                else
                {
                    chkMultiplePeriod.Visible = false;
                    chkMultiplePeriod.Checked = false;
                }

                ChangePayDateStyling();

                // One customisation code adds a SUPERVISOR sort key and switches its own options
                // on. Its tdPayment setting is overridden later by the manual_input_payperiod
                // rule, which runs after this block.
                if (EPayrollSession.Customize_Company == "GARVOVAN")
                {
                    ddlSortBy1.Items.Add(new ListItem { Text = "SUPERVISOR", Value = "SUPERVISOR" });
                    ddlSortBy2.Items.Add(new ListItem { Text = "SUPERVISOR", Value = "SUPERVISOR" });
                    tdPayment.Visible = false;
                    chkShowOTGARVOVAN.Visible = true;
                    chkPrintPw.Visible = true;
                    chkShowOTGARVOVAN.Checked = true;
                    chkPrintPw.Checked = false;
                    chkAnnu.Checked = true;
                    chkMaskNRIC.Checked = true;
                }

            }

            // Direct printing is offered only when the session allows it, and is disabled for A4
            // paper.
            if (!EPayrollSession.IsDirectPrint)
                btnPrintPayslip.Visible = false;
            else
            {
                if (ddlSize.SelectedValue == "A4")
                    btnPrintPayslip.Enabled = false;
                else
                    btnPrintPayslip.Enabled = true;
            }

            if (ddlSize.SelectedValue == "A4")
            {
                chkCurS.Enabled = true;

                // When the address is printed, the logo position is locked to "R".
                ddlLogoPos.Enabled = chkAddress.Checked ? false : true;

                if (!ddlLogoPos.Enabled)
                    ddlLogoPos.SelectedValue = "R";

                // Without FlexCel, the "B" logo position is removed. Only the first matching item
                // is removed, and the loop stops there.
                if (baseAdapter.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() != "flexcel")
                {
                    for (int i = 0; i < ddlLogoPos.Items.Count; i++)
                    {
                        if (ddlLogoPos.Items[i].Value == "B")
                        {
                            ddlLogoPos.Items.RemoveAt(i);
                            break;
                        }
                    }
                }

                chkApprovedReceivedBy.Visible = true;
                chkPrintSection.Visible = false;
                chkPrintSortBy.Text = "Print Sort By 1st & 2nd";
            }
            else
            {
                chkApprovedReceivedBy.Visible = false;
                chkPrintSection.Visible = true;
                chkPrintSortBy.Text = "Print Sort By 1st";

                // __EVENTTARGET is null when no form was posted, as on a first GET, and "ddlSize"
                // when the size list caused the postback. Only in those cases are the sick-leave,
                // currency and logo options reset. Other postbacks on a non-A4 size keep the
                // user's choices.
                string __EVENTTARGET = Page.Request.Params.Get("__EVENTTARGET");
                if (__EVENTTARGET == "ddlSize" || __EVENTTARGET == null)
                {
                    chkSick.Checked = false;
                    chkCurS.Enabled = false;
                    ddlLogoPos.Enabled = false;
                }
            }


            // For one customisation code, sick leave can be chosen only on A4. This runs after the
            // size branches, so it decides the checkbox's enabled state.
            if (EPayrollSession.Customize_Company == "WH")
            {
                if (ddlSize.SelectedValue == "A4")
                    chkSick.Enabled = true;
                else
                    chkSick.Enabled = false;
            }


            // The e-payslip section is shown or hidden with an inline style, so it stays in the
            // rendered page either way.
            if (EPayrollSession.TPayslip == "1")
                Epayslip.Attributes.Add("Style", "display:block");
            else
                Epayslip.Attributes.Add("Style", "display:none");

            UserAccess();

            string pagesetting = "../Utility/N_PaySlipPasswordSetting.aspx";
            // Attaches iframe dialogs to the password and e-payslip listing buttons. The two calls
            // differ in size, page and one boolean flag.
            JQueryDialogAppendIFrame(btnPayslipPass.ID, "PAYSLIP PASSWORD", 700, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, pagesetting);


            string empslip = "../Reports/ViewEpayslip.aspx";
            JQueryDialogAppendIFrame(btnEmpPopup.ID, "E-PAYSLIP LISTING", 750, 400, false, false, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, empslip);

            if (ConfigurationManager.AppSettings["CompanyLogoPayslip"] == "1")
                btnExtractLogo.Visible = true;
            else
                btnExtractLogo.Visible = false;


            // CPF type, NRIC masking, Medisave and CPF option are Singapore items. For INDONESIA
            // they are hidden both server-side and by inline style on their containers. Otherwise
            // both are restored.
            if (EPayrollSession.Country == "INDONESIA")
            {
                chkCPFTYPE.Visible = false;
                tdCPFTYPE.Attributes.Add("style", "display:none");

                chkMaskNRIC.Visible = false;
                tdMaskNRIC.Attributes.Add("style", "display:none");

                chkMSO.Visible = false;
                tdMSO.Attributes.Add("style", "display:none");

                ddlCpfOption.Visible = false;
                trCpfOption.Attributes.Add("style", "display:none");
            }
            else
            {
                chkCPFTYPE.Visible = true;
                tdCPFTYPE.Attributes.Remove("style");

                chkMaskNRIC.Visible = true;
                tdMaskNRIC.Attributes.Remove("style");

                chkMSO.Visible = true;
                tdMSO.Attributes.Remove("style");

                ddlCpfOption.Visible = true;
                trCpfOption.Attributes.Remove("style");
            }

            if (EPayrollSession.Customize_Company == "LORREVEX")
                LORREVEXShowHide();

            // Must run before the payslip_ffleave check below, which reads chkMidMth_Adv.Visible
            // to decide whether the custom field containers are shown.
            if (EPayrollSession.Customize_Company == "CBM")
                chkMidMth_Adv.Visible = false;

            if (EPayrollSession.payslip_ffleave == "1")
            {

                // Both custom field containers are hidden only when neither mid-month checkbox is
                // visible.
                if (!chkmidMthInfo.Visible && !chkMidMth_Adv.Visible)
                {
                    custom_field1.Attributes.Add("style", "display:none");
                    custom_field2.Attributes.Add("style", "display:none");
                }
                else
                {
                    custom_field1.Attributes.Remove("style");
                    custom_field2.Attributes.Remove("style");
                }


                chkChildLeave.Visible = true;
            }
            else
                chkChildLeave.Checked = false;


            // Decides tdPayment for every customisation code because it runs after the first-load
            // block, which may have hidden it.
            if (EPayrollSession.manual_input_payperiod == "1")
                tdPayment.Visible = true;
            else
                tdPayment.Visible = false;

            if (EPayrollSession.Customize_Company == "MELRETRA")
            {
                Lorrerex.eSolution.ePayroll.UserService.UserBALClient BAL = new Lorrerex.eSolution.ePayroll.UserService.UserBALClient();

                // The XML export button depends on the IS_ENABLE_PAYSLIP_XML column of the first
                // row of the current user's profile data. At least one row is expected.
                DataSet ds = BAL.LoadUserData(EPayrollSession.sProfileID, EPayrollSession.sUserId, accesstokenDB);

                DataRow rows = ds.Tables[0].Rows[0];

                if (rows["IS_ENABLE_PAYSLIP_XML"].ToString().Trim() == "Y")
                    btnPayslipXML.Visible = true;
                else
                    btnPayslipXML.Visible = false;
            }


            // For one customisation code in INDONESIA, the currency and sign-off options are
            // turned off. A script hides every element with class PPS and shows PPSLanguage once
            // the document is ready.
            if (EPayrollSession.Customize_Company == "PPS" && EPayrollSession.Country == "INDONESIA")
            {
                chkCurS.Checked = false;
                chkApprovedReceivedBy.Visible = false;

                StringBuilder script = new StringBuilder();
                script.Append(" $(document).ready(function () { ");
                script.Append(" $('.PPS').hide(); ");
                script.Append(" $('#PPSLanguage').show(); ");
                script.Append(" }); ");
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "PPS", script.ToString(), true);

            }

            // One customisation code hides the logo position and fixes it to "R".
            if (EPayrollSession.Customize_Company == "LORVEBEX")
            {
                lblLogoPos.Visible = false;
                ddlLogoPos.Visible = false;
                ddlLogoPos.SelectedValue = "R";
            }

            // When e-payslips are off or the payslip module is not "T", the pay view date is
            // hidden. Casual labour installations hide only its label, box and button. Otherwise
            // the whole trPayViewDate row is hidden.
            if (EPayrollSession.TPayslip != "1" || getPayslipModule() != "T")
            {
                if (baseAdapter.LoadSetupParam("casual_labour_system", "ePayroll").ToString().Trim().ToLower() == "1")
                {
                    Label5.Visible = false;
                    txtPayViewDate.Visible = false;
                    btnPayViewDate.Visible = false;
                }
                else
                {
                    trPayViewDate.Visible = false;
                }

            }

            // GARVOVAN is fixed to A4. The earlier A4 and non-A4 branches already ran on the
            // posted size, so their control states reflect the size before this override.
            if (EPayrollSession.Customize_Company == "GARVOVAN")
            {
                ddlSize.SelectedValue = "A4";

                StringBuilder script = new StringBuilder();
                script.Append(" $(document).ready(function () { ");
                // Only the GARVOVAN options are shown, and the second GARVOVAN element is moved
                // before the first to reorder them.
                script.Append(" $('.PayslipCheckboxOption > :not(.GARVOVAN)').hide(); $('.PayslipCheckboxOption > .GARVOVAN').show(); $('.PayslipCheckboxOption')[0].insertBefore($('.GARVOVAN')[1],$('.GARVOVAN')[0]); ");
                script.Append(" }); ");
                // The script key is unique per page type, so the block is registered once per
                // request even if this code runs again.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "GARVOVAN", script.ToString(), true);

            }


            // Both handlers end with "return false", so the button never posts back directly. The
            // client function chosen by payslip_api decides what happens next.
            if (baseAdapter.LoadSetupParam("payslip_api", "ePayroll").ToString().Trim().ToLower() == "1")
            {
                btnGeneratePayslip.Attributes.Add("onclick", "ConfirmSendAPI();return false");
            }
            else
            {
                btnGeneratePayslip.Attributes.Add("onclick", "ConfirmGenerate();return false");
            }

            // Runs last in the method, so a per-user masking rule wins over every earlier default
            // or posted value, and the user cannot untick it.
            if (EPayrollSession.IsMaskNricByUserId)
            {
                chkMaskNRIC.Checked = true;
                chkMaskNRIC.Enabled = false;
            }
        }

        /// <summary>
        /// Turns the form into the checking report. It hides the period rows, payment fields, logo
        /// and address options. It disables most print options and hides the pay dates, paper size
        /// and generate/print buttons. Because it runs on every request, these states cannot be
        /// changed by posted values.
        /// </summary>
        private void Page_Load_Checking_Report()
        {
            lblTitle.Text = "PAYSLIP CHECKING REPORT";
            chkApprovedReceivedBy.Text = "Print Prepared Approved by?";

            trFromPeriod.Attributes.Add("style", "display:none");
            trToPeriod.Attributes.Add("style", "display:none");
            // The chained assignment sets both tdPayment and divLogoPos to false.
            tdPayment.Visible =
            divLogoPos.Visible = false;

            PayslipAddress1.Style.Add("display", "none");
            PayslipAddress2.Style.Add("display", "none");

            // When the casual allowance data says the employee bears the cost, the first-row flag
            // computed in Page_Load presets ddlMVC to "3".
            if (borned_Er == "1")
            {
                ddlMVC.SelectedValue = "3";
            }

            // Medisave and CPF type are made visible here, but the chain below disables them, so
            // the client script then hides them too.
            chkMSO.Visible = true;
            tdMSO.Attributes.Remove("style");

            chkCPFTYPE.Visible = true;
            tdCPFTYPE.Attributes.Remove("style");

            // Every control in this chain is disabled. Disabled checkboxes are rendered with a
            // disabled attribute, which the script below uses to find them.
            rdoMessage.Enabled =
            chkHideOT.Enabled =
            chkAnnu.Enabled =
            chkSick.Enabled =
            chkYTD.Enabled =
            chkBankAMt.Enabled =
            chkItemLine.Enabled =
            chkAddress.Enabled =
            chkSumAllow.Enabled =
            chkCat.Enabled =
            chkNRIC.Enabled =
            chkMaskNRIC.Enabled =
            chkMultiplePeriod.Enabled =
            chkCurS.Enabled =
            chkCostCenter.Enabled =
            chkCertify.Enabled =
            chkMSO.Enabled =
            chkFWL.Enabled =
            chkSDF.Enabled =
            chkPrintSection.Enabled = false;

            // Every control in this chain is hidden server-side, so none of them is rendered.
            btnGeneratePayslip.Visible =
            btnExportToPDFSLIP.Visible =
            btnPrintPayslip.Visible =
            Label5.Visible =
            txtPayViewDate.Visible =
            btnPayViewDate.Visible =
            txtPayDate.Visible =
            btnPayDate.Visible =
            lblPayDate.Visible =
            Label11.Visible =
            ddlSize.Visible = false;

            btnPopupApiStatus.Visible = false;

            chkNewPage.Visible = true;

            // Allowances are summed on every request in this mode, and the chkSumAllow option is
            // disabled above so it cannot be changed.
            chkSumAllow.Checked = true;

            StringBuilder script = new StringBuilder();
            script.Append(" $(document).ready(function () { ");
            // After the document loads, the element two levels above each disabled checkbox is
            // hidden. This removes the options the checking report does not use from view,
            // together with their surrounding layout.
            script.Append(" $('input[disabled=\"disabled\"][type=\"checkbox\"]').parent().parent().hide(); ");
            script.Append(" }); ");
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "PayslipChecking", script.ToString(), true);
        }

        #endregion Page_Load

    }
}
