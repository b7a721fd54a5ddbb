/*
 * Code-behind for a payslip print-options page, mostly for Malaysia. Page_Load runs on every
 * request. It builds the employee filter query and header labels, attaches the jQuery dialogs and
 * switches options on the "PayslipVersion" setup parameter. On the first, non-postback load it
 * also binds the employee and sort lists, calls retrieveCookie, and then shows or hides controls
 * by country and paper size. SetCookie saves the same 26 print options in two places: a one-year
 * browser cookie, and a JSON string sent to the page-field-default service under the page name.
 * SetCookie uses the access token that Page_Load stores, so Page_Load must run first in the same
 * request.
 */
using System;
using System.Collections.Generic;
using Crypto = System.Security.Cryptography;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Web;
using System.Web;
using System.Net.Mail;
using System.ServiceModel;
using System.Net.Mime;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PayslipService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.PageFieldDefaultService;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Web.UI.WebControls;
using System.Linq;
using System.Xml;
using Lorrerex.DbUtil;
using FlexCel.XlsAdapter;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class rptPayslip_MY : Core.EPayrollBasePage
    {
        #region Variable
        /// <summary>
        /// Set from GetAccessToken at the start of every Page_Load. SetCookie passes it to
        /// SavePageFieldDefault, so it is only valid after Page_Load has run in the same request.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        private Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokenDB;
        /// <summary>
        /// Read from Session with an "as" cast in Page_Load. If the "EPayrollToken" entry is
        /// missing or has another type, this is null and the QueryCode read for lblXQuery throws,
        /// so the page needs that session entry to exist.
        /// </summary>
        EPayrollToken ePayrollToken;
        /// <summary>
        /// Value comes from LoginSession.Period on every request. Its Year is used to build the
        /// twelve period choices when the FlexCel payslip version is active.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Period periodObj;
        private Lorrerex.eSolution.ePayroll.BO.Cycle cycleObj;
        private Lorrerex.eSolution.ePayroll.BO.Company companyObj;
        private Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil;
        private Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        private Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL;
        private Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient reportBAL;
        private Lorrerex.eSolution.ePayroll.CompanyMiscParameterService.CompanyMiscParameterBALClient comparaBAL;
        /// <summary>
        /// Rebuilt on every request: XQuery joins the session filter with ReportEngine.HideWage(),
        /// and UQuery comes from EMSGlobal.UserQuery().
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Query query;
        private CrystalDecisions.CrystalReports.Engine.ReportDocument rpt;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label lblCompany;
        protected System.Web.UI.WebControls.Label Label1;
        protected CustomDropDown.ePayrollDropDown ddlFromEmployee;
        protected System.Web.UI.WebControls.Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlToEmployee;
        protected System.Web.UI.HtmlControls.HtmlTableRow trPayDate;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox txtPayDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trPayViewDate;
        protected System.Web.UI.WebControls.Label Label13;
        protected System.Web.UI.WebControls.TextBox txtPayViewDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFromPeriod;
        protected System.Web.UI.WebControls.Label lblFromPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlFromPeriod;
        protected System.Web.UI.HtmlControls.HtmlTableRow trToPeriod;
        protected System.Web.UI.WebControls.Label lbltoPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlToPeriod;
        protected System.Web.UI.WebControls.RadioButtonList rdoCycle;
        protected System.Web.UI.WebControls.CheckBoxList chkBonusSpecial;
        protected System.Web.UI.WebControls.RadioButtonList rdoMessage;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy1;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy2;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy3;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label lblempCount;
        protected System.Web.UI.WebControls.Label Label12;
        protected System.Web.UI.WebControls.Label lblXQuery;
        protected System.Web.UI.WebControls.Label Label10; //20130905 Paging by Employee Option
        protected System.Web.UI.WebControls.DropDownList ddlMVC;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.WebControls.DropDownList ddlSize;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdLogoPos;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.DropDownList ddlLogoPos;
        protected System.Web.UI.WebControls.DropDownList ddlLogoPosAdrs;
        protected System.Web.UI.WebControls.CheckBox chkSDF;
        protected System.Web.UI.WebControls.CheckBox chkFWL;
        protected System.Web.UI.WebControls.CheckBox chkAnnu;
        protected System.Web.UI.WebControls.CheckBox chkSick;
        protected System.Web.UI.WebControls.CheckBox chkBankAMt;
        protected System.Web.UI.WebControls.CheckBox chkAddress;
        protected System.Web.UI.WebControls.CheckBox chkOcu;
        protected System.Web.UI.WebControls.CheckBox chkCat;
        protected System.Web.UI.WebControls.CheckBox chkRate;
        protected System.Web.UI.WebControls.CheckBox chkYTD;
        protected System.Web.UI.WebControls.CheckBox chkSumAllow;
        protected System.Web.UI.WebControls.CheckBox chkNRIC;
        protected System.Web.UI.WebControls.CheckBox chkCertify;
        protected System.Web.UI.WebControls.CheckBox chkBenefit;
        protected System.Web.UI.WebControls.CheckBox chkZeroPay;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdPayDate;
        protected System.Web.UI.WebControls.CheckBox chkPayDate;
        protected System.Web.UI.WebControls.CheckBox chkHRD;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdROC;
        protected System.Web.UI.WebControls.CheckBox chkROC;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdPHoliday;
        protected System.Web.UI.WebControls.CheckBox chkPHoliday;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdEmployerVoluntary;
        protected System.Web.UI.WebControls.CheckBox chkEmployerVoluntary;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdBahasaMelayu;
        protected System.Web.UI.WebControls.CheckBox chkBMelayu;
        protected System.Web.UI.WebControls.CheckBox chkMonthlyWorkDay;
        protected System.Web.UI.WebControls.CheckBox chkCPFTYPE;
        protected System.Web.UI.WebControls.CheckBox chkPrintLine;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdPrintStatutory;
        protected System.Web.UI.WebControls.CheckBox chkPrintStatuNum;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdPrintDepartment;
        protected System.Web.UI.WebControls.CheckBox chkPrintDepartment;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tdMultiplePeriod;
        protected System.Web.UI.WebControls.CheckBox chkMultiplePeriod;
        protected System.Web.UI.WebControls.Button btnExportToPDF;
        protected System.Web.UI.WebControls.Button btnPayslipPass;
        protected System.Web.UI.WebControls.Button btnGeneratePayslip;
        protected System.Web.UI.WebControls.Button btnEmpPopup;
        protected System.Web.UI.WebControls.Button btnClear;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdPayDate;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdInvDate;
        #endregion Variable

        #region Control Events

        /// <summary>
        /// Code outside the IsPostBack block runs on every request, so dialogs, button states and
        /// the multi-period notice are set again on each postback. The block itself only runs on
        /// the first GET, and view state keeps those control settings afterwards.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.accesstoken = GetAccessToken();
            this.accesstokenDB = GetAccessTokenDB();

            periodObj = new Lorrerex.eSolution.ePayroll.BO.Period();
            periodObj.Value = LoginSession.Period;

            query = new Query();
            // Plain string concatenation, so whatever HideWage returns is added directly after the
            // session XQuery with no separator.
            query.XQuery = EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // An empty session company code or "ALL" shows "ALL". Any other code shows the stored
            // company description, not the code.
            lblCompany.Text = ((string.IsNullOrEmpty(EPayrollSession.sCompanyCode)) || (EPayrollSession.sCompanyCode == "ALL")) ? "ALL" : EPayrollSession.sCompanyDesc;
            // Examples: QueryCode "ALL_STAFF" contains "ALL" and shows ": ALL". QueryCode "Q7"
            // with an empty QueryDescr shows ": Q7". If QueryDescr is set, it is shown instead of
            // the code.
            lblXQuery.Text = (string.IsNullOrEmpty(ePayrollToken.QueryCode) || ePayrollToken.QueryCode.Contains("ALL")) ? ": ALL" : ": " + (string.IsNullOrEmpty(ePayrollToken.QueryDescr) ? ePayrollToken.QueryCode : ePayrollToken.QueryDescr);
            chkCPFTYPE.Text = EPayrollSession.Country == "MALAYSIA" ? "Print EPF Type?" : "Print CPF Type?";

            // Country on the query is only set here for Malaysia. For other countries it keeps
            // whatever value a new Query starts with.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                query.Country = "MALAYSIA";
            }
            if (!Page.IsPostBack)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    this.chkFWL.Visible = false;
                    this.chkSDF.Visible = false;
                }
                // The employee and sort lists are bound before retrieveCookie. Everything below in
                // this block reads ddlSize and chkAddress after those calls, so any values they
                // set feed into the logo and ROC decisions.
                BindEmployee();
                BindSortBy();
                retrieveCookie();

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    // Runs after retrieveCookie, so in Malaysia every first load starts at A4_V2
                    // whatever paper size was restored. Setting SelectedValue needs an "A4_V2"
                    // item in ddlSize, or ASP.NET throws.
                    ddlSize.SelectedValue = "A4_V2"; //set default to A4_V2 for Malaysia
                }

                // Control Logo Position Display
                if (((ListControl)ddlSize).Items.FindByValue("A4_V2").Selected)
                {
                    // Only A4_V2 offers a logo position. Printing the employee address shows
                    // ddlLogoPosAdrs instead of ddlLogoPos, so exactly one of the two dropdowns is
                    // displayed.
                    if (chkAddress.Checked)
                    {
                        ddlLogoPosAdrs.Style.Add("display", "");
                        ddlLogoPos.Style.Add("display", "none");
                    }
                    else
                    {
                        ddlLogoPos.Style.Add("display", "");
                        ddlLogoPosAdrs.Style.Add("display", "none");
                    }
                }
                else
                {
                    // Other paper sizes hide the whole logo-position cell, so neither logo
                    // dropdown is shown.
                    tdLogoPos.Style.Add("display", "none");
                }

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (ddlSize.SelectedValue.ToString() == "A4_V2")  // Hide Nature of Payment in Layout V1
                    {
                        tdROC.Style.Add("display", "");
                    }
                    else
                    {
                        tdROC.Style.Add("display", "none");
                    }



                    Label10.Style.Add("display", "none");   //20130905 paging by Employee Option            
                    ddlMVC.Style.Add("display", "none");    //20130905 paging by Employee Option       
                    chkPayDate.Style.Add("display", "");
                }
                else
                {

                    // Removed only after the logo check above. That check calls
                    // FindByValue("A4_V2").Selected, which needs the item to still be in the list
                    // when it runs.
                    ddlSize.Items.Remove(ddlSize.Items.FindByValue("A4_V2"));
                    Label10.Style.Add("display", ""); //20130905 paging by Employee Option 
                    ddlMVC.Style.Add("display", "");  //20130905 paging by Employee Option 
                    // Outside Malaysia, pay-date printing is forced on and its checkbox hidden, so
                    // the user cannot turn it off. The public-holiday, Bahasa Melayu and
                    // employer-voluntary options are forced off and hidden.
                    chkPayDate.Checked = true;
                    chkPayDate.Style.Add("display", "none");
                    tdPHoliday.Style.Add("display", "none");
                    chkPHoliday.Checked = false;
                    chkBMelayu.Checked = false;
                    tdEmployerVoluntary.Visible = false;
                    chkEmployerVoluntary.Checked = false;
                    chkEmployerVoluntary.Visible = false;
                }
            }

            //To Set Password
            string c = "../Utility/N_PaySlipPasswordSetting.aspx";
            // Attaches an iframe dialog to the password button, so clicking it opens the password
            // settings page instead of posting back.
            JQueryDialogAppendIFrame(btnPayslipPass.ID, "PAYSLIP PASSWORD", 700, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, c, false);

            string d = "../Reports/ViewEpayslip.aspx";
            int width = 750;
            // Malaysia uses the wider 900 px dialog and its own e-payslip listing page. Every
            // other country keeps 750 px and the generic page.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                width = 900;
                d = "../Reports/ViewEpayslipMY.aspx";
            }

            JQueryDialogAppendIFrame(btnEmpPopup.ID, "E-PAYSLIP LISTING", width, 400, false, false, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, d, false);

            JqueryConfirmDialog(85);

            this.UserAccess();

            // The view-date row stays visible only when both conditions hold: TPayslip is "1" and
            // getPayslipModule() returns "T". Failing either one hides it.
            if (EPayrollSession.TPayslip != "1" || getPayslipModule() != "T")
            {
                trPayViewDate.Visible = false;
            }

            //cater for multiple periods print payslip
            Core.BaseAdapter objBaseAdaptor = new Core.BaseAdapter();
            // The setup value is trimmed and lower-cased before the comparison, so "FlexCel " also
            // matches. Any other value, including empty, takes the else branch.
            if (objBaseAdaptor.LoadSetupParam("PayslipVersion", "ePayroll").ToString().Trim().ToLower() == "flexcel")
            {
                chkPrintLine.Visible = true;
                chkMultiplePeriod.Visible = true;
                // Filled only when empty, so after the first load the view-state items are kept
                // and not added again. Example: a period year of 2024 gives "202401" through
                // "202412" in both lists.
                if (ddlFromPeriod.Items.Count == 0)
                {
                    for (int i = 1; i <= 12; i++)
                    {
                        ddlFromPeriod.Items.Add(periodObj.Year + i.ToString().PadLeft(2, '0'));
                        ddlToPeriod.Items.Add(periodObj.Year + i.ToString().PadLeft(2, '0'));
                    }
                    // Defaults the upper bound to the login period. The setter needs
                    // LoginSession.Period to match one of the twelve generated values, which means
                    // the same year and the yyyyMM form.
                    ddlToPeriod.SelectedValue = LoginSession.Period;
                }
            }
            else
            {
                // Outside FlexCel mode the checkbox is forced unchecked, so the button lines below
                // always enable every button and the multi-period notice never shows.
                chkMultiplePeriod.Visible = false;
                chkMultiplePeriod.Checked = false;
                chkPrintLine.Visible = false;
            }

            // Uses the posted checkbox state on each request. While multiple periods are selected,
            // the password, generate, listing and clear buttons are all disabled, leaving the PDF
            // export.
            btnPayslipPass.Enabled = !chkMultiplePeriod.Checked;
            btnGeneratePayslip.Enabled = !chkMultiplePeriod.Checked;
            btnEmpPopup.Enabled = !chkMultiplePeriod.Checked;
            btnClear.Enabled = !chkMultiplePeriod.Checked;
            ChangePayDateStyling();

            // Shown again on every postback for as long as the box stays checked, not just when it
            // is first ticked.
            if (chkMultiplePeriod.Checked)
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info
                    , "Please be aware that you can export multiple period payslips only as PDFs. The generated payslips will not include the pay date printed."
                    , false, null);

            // The HRD option only appears for the "MSELMY" customisation. Everywhere else it is
            // hidden, though its checked state is still saved by SetCookie.
            if (EPayrollSession.Customize_Company == "MSELMY")
                chkHRD.Visible = true;
            else
                chkHRD.Visible = false;
        }
        #endregion Control Events

        /// <summary>
        /// Every option is saved twice under matching names: with a "filter_" prefix in mycookie
        /// and a "pfd_" prefix in the JSON. The cookie and the server-side default hold the same 26
        /// values, so a new option must be added to both lists to persist everywhere.
        /// </summary>
        private void SetCookie()
        {
            // Convert.ToString on a bool gives "True" or "False", which matches the
            // bool.ToString() strings used for the server-side copy.
            mycookie.Values["filter_printannual"] = Convert.ToString(chkAnnu.Checked);
            mycookie.Values["filter_printsick"] = Convert.ToString(chkSick.Checked);
            mycookie.Values["filter_printocu"] = Convert.ToString(chkOcu.Checked);
            mycookie.Values["filter_printcat"] = Convert.ToString(chkCat.Checked);
            mycookie.Values["filter_printdept"] = Convert.ToString(chkPrintDepartment.Checked);
            mycookie.Values["filter_printbank"] = Convert.ToString(chkBankAMt.Checked);
            mycookie.Values["filter_printempadd"] = Convert.ToString(chkAddress.Checked);
            mycookie.Values["filter_printytd"] = Convert.ToString(chkYTD.Checked);
            mycookie.Values["filter_benefit"] = Convert.ToString(chkBenefit.Checked);
            mycookie.Values["filter_cpftype"] = Convert.ToString(chkCPFTYPE.Checked);
            mycookie.Values["filter_printcertifytruecopy"] = Convert.ToString(chkCertify.Checked);
            mycookie.Values["filter_printzeropayemployee"] = Convert.ToString(chkZeroPay.Checked);
            mycookie.Values["filter_PayDate"] = Convert.ToString(chkPayDate.Checked);
            mycookie.Values["filter_printROC"] = Convert.ToString(chkROC.Checked);
            mycookie.Values["filter_printNRIC"] = Convert.ToString(chkNRIC.Checked);
            mycookie.Values["filter_PrintWorkDay"] = Convert.ToString(chkMonthlyWorkDay.Checked);
            mycookie.Values["filter_PrintStatuNum"] = Convert.ToString(chkPrintStatuNum.Checked);
            mycookie.Values["filter_printRate"] = Convert.ToString(chkRate.Checked);
            // Dropdowns store SelectedValue, so the saved paper size and page-break option are
            // item values such as "A4_V2", not display text.
            mycookie.Values["filter_PaperSize"] = Convert.ToString(ddlSize.SelectedValue);
            mycookie.Values["filter_mvcoption"] = Convert.ToString(ddlMVC.SelectedValue);
            mycookie.Values["filter_sumAllow"] = Convert.ToString(chkSumAllow.Checked);
            mycookie.Values["filter_logooption"] = Convert.ToString(ddlLogoPos.SelectedValue  );
            mycookie.Values["filter_printhrd"] = Convert.ToString(chkHRD.Checked);
            mycookie.Values["filter_PHoliday"] = Convert.ToString(chkPHoliday.Checked);
            mycookie.Values["filter_BMelayu"] = Convert.ToString(chkBMelayu.Checked);
            mycookie.Values["filter_EmployerVoluntary"] = Convert.ToString(chkEmployerVoluntary.Checked);

            // The expiry makes the cookie persistent for one year from the server's local time.
            // Without it the browser would drop the saved options when the session ends.
            mycookie.Expires = DateTime.Now.AddYears(1);
            // The Secure flag is set only when forms authentication requires SSL and the current
            // request is HTTPS. Otherwise the cookie is sent without it.
            if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }

            // AppendCookie adds mycookie to this response, so the browser only stores the new
            // values once the response completes.
            Response.AppendCookie(mycookie);

            var objPFD = new PageFieldDefaultBALClient();
            // The anonymous type's property names become the JSON keys, in declaration order.
            // Renaming a property changes the key the service stores.
            var object1 = new
            {
                pfd_printannual = chkAnnu.Checked.ToString(),
                pfd_printsick = chkSick.Checked.ToString(),
                pfd_printocu = chkOcu.Checked.ToString(),
                pfd_printcat = chkCat.Checked.ToString(),
                pfd_printdept = chkPrintDepartment.Checked.ToString(),
                pfd_printbank = chkBankAMt.Checked.ToString(),
                pfd_printempadd = chkAddress.Checked.ToString(),
                pfd_printytd = chkYTD.Checked.ToString(),
                pfd_benefit = chkBenefit.Checked.ToString(),
                pfd_cpftype = chkCPFTYPE.Checked.ToString(),
                pfd_printcertifytruecopy = chkCertify.Checked.ToString(),
                pfd_printzeropayemployee = chkZeroPay.Checked.ToString(),
                pfd_PayDate = chkPayDate.Checked.ToString(),
                pfd_printROC = chkROC.Checked.ToString(),
                pfd_printNRIC = chkNRIC.Checked.ToString(),
                pfd_PrintWorkDay = chkMonthlyWorkDay.Checked.ToString(),
                pfd_PrintStatuNum = chkPrintStatuNum.Checked.ToString(),
                pfd_printRate = chkRate.Checked.ToString(),
                pfd_PaperSize = ddlSize.SelectedValue,
                pfd_mvcoption = ddlMVC.SelectedValue,
                pfd_sumAllow = chkSumAllow.Checked.ToString(),
                pfd_logooption = ddlLogoPos.SelectedValue,
                pfd_printhrd = chkHRD.Checked.ToString(),
                pfd_PHoliday = chkPHoliday.Checked.ToString(),
                pfd_BMelayu = chkBMelayu.Checked.ToString(),
                pfd_EmployerVoluntary = chkEmployerVoluntary.Checked.ToString()
            };
            // Serialised without indentation, giving one line such as
            // {"pfd_printannual":"True","pfd_printsick":"False",...}.
            string json1 = JsonConvert.SerializeObject(object1, Newtonsoft.Json.Formatting.None);
            // Stored under this page's PageName together with the access token set in Page_Load,
            // which separates these defaults from those of other pages.
            objPFD.SavePageFieldDefault(this.accesstoken, this.PageName, json1);
        }
    }
}
