/*
 * Restores the payslip report page's saved print options into its checkboxes and drop-down lists.
 * retrieveCookie first asks the page-field-default service for a JSON record stored under the
 * current access token and page name. When one exists, each option is read from it, with a fixed
 * default for any absent key. Only when the service returns no row does it fall back to the
 * PayslipCookiesNew request cookie; if that cookie is also absent, every control keeps its current
 * state. Both sources use the same key names, so a key renamed in one branch must be renamed in
 * the other.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll;
using System.IO.Compression;
using Lorrerex.Web.Misc;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.PageFieldDefaultService;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_MY : EPayrollBasePage
    {
        /// <summary>
        /// Copies stored settings into the page controls and returns nothing. It throws if the
        /// service result has no table or a stored value cannot be converted. A server-side record
        /// always takes precedence, since the cookie branch runs only when the query yields zero
        /// rows.
        /// </summary>
        private void retrieveCookie()
        {
            PageFieldDefaultBALClient objbal = new PageFieldDefaultBALClient();

            // The lookup is keyed by the access token and the page name, so settings are read per
            // employee and per page.
            DataSet dsLoad = objbal.LoadByEmployeeAndPage(accesstoken, PageName);
            // Only the first table of the returned set is examined, and an empty DataSet would
            // make this index throw.
            DataTable dtResult = dsLoad.Tables[0];

            // Zero rows means nothing is saved on the server for this page, which is the only case
            // in which the cookie is consulted.
            if (dtResult.Rows.Count > 0)
            {
                // Only the first row's JSON_FIELD_VALUE is used and any further rows are ignored;
                // Trim removes surrounding whitespace before parsing.
                string confCode = dtResult.Rows[0]["JSON_FIELD_VALUE"].ToString().Trim();
                // Deserialising into an ExpandoObject yields a key/value dictionary, so each key
                // can be tested with ContainsKey before the dynamic member access. Reading a
                // missing member off an ExpandoObject throws a binder exception rather than
                // returning null.
                dynamic data = JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(confCode);

                // Every checkbox below follows this pattern: a present key is converted with
                // Convert.ToBoolean, which accepts a JSON boolean or a "true"/"false" string in
                // any letter case, and an absent key gives false. For example,
                // {"filter_printannual":true} checks chkAnnu, while JSON lacking that key leaves
                // it unchecked.
                chkAnnu.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printannual") ? Convert.ToBoolean(data.filter_printannual) : false);
                chkSick.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printsick") ? Convert.ToBoolean(data.filter_printsick) : false);
                chkOcu.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printocu") ? Convert.ToBoolean(data.filter_printocu) : false);
                chkCat.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printcat") ? Convert.ToBoolean(data.filter_printcat) : false);
                chkPrintDepartment.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printdept") ? Convert.ToBoolean(data.filter_printdept) : false);
                chkBankAMt.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printbank") ? Convert.ToBoolean(data.filter_printbank) : false);
                chkAddress.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printempadd") ? Convert.ToBoolean(data.filter_printempadd) : false);
                chkYTD.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printytd") ? Convert.ToBoolean(data.filter_printytd) : false);
                chkBenefit.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_benefit") ? Convert.ToBoolean(data.filter_benefit) : false);
                chkCPFTYPE.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_cpftype") ? Convert.ToBoolean(data.filter_cpftype) : false);
                chkCertify.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printcertifytruecopy") ? Convert.ToBoolean(data.filter_printcertifytruecopy) : false);
                chkZeroPay.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printzeropayemployee") ? Convert.ToBoolean(data.filter_printzeropayemployee) : false);
                chkNRIC.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printNRIC") ? Convert.ToBoolean(data.filter_printNRIC) : false);
                chkMonthlyWorkDay.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_PrintWorkDay") ? Convert.ToBoolean(data.filter_PrintWorkDay) : false);
                chkPrintStatuNum.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_PrintStatuNum") ? Convert.ToBoolean(data.filter_PrintStatuNum) : false);
                chkRate.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printRate") ? Convert.ToBoolean(data.filter_printRate) : false);
                // A missing paper-size key selects "A4"; a present value is assigned as stored,
                // with no conversion.
                ddlSize.SelectedValue = ((IDictionary<string, object>)data).ContainsKey("filter_PaperSize") ? data.filter_PaperSize : "A4";
                // This list defaults to "0" when its key is absent.
                ddlMVC.SelectedValue = ((IDictionary<string, object>)data).ContainsKey("filter_mvcoption") ? data.filter_mvcoption : "0";
                chkSumAllow.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_sumAllow") ? Convert.ToBoolean(data.filter_sumAllow) : false);
                chkROC.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printROC") ? Convert.ToBoolean(data.filter_printROC) : false);
                // Logo position defaults to "L" when its key is absent.
                ddlLogoPos.SelectedValue = ((IDictionary<string, object>)data).ContainsKey("filter_logooption") ? data.filter_logooption : "L";
                chkPayDate.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_PayDate") ? Convert.ToBoolean(data.filter_PayDate) : false);
                chkHRD.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_printhrd") ? Convert.ToBoolean(data.filter_printhrd) : false);
                chkPHoliday.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_PHoliday") ? Convert.ToBoolean(data.filter_PHoliday) : false);
                chkBMelayu.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_BMelayu") ? Convert.ToBoolean(data.filter_BMelayu) : false);
                // The last setting read from the JSON record; any key in the record not named
                // above is ignored.
                chkEmployerVoluntary.Checked = Convert.ToBoolean(((IDictionary<string, object>)data).ContainsKey("filter_EmployerVoluntary") ? Convert.ToBoolean(data.filter_EmployerVoluntary) : false);
            }
            else
            {
                // The null check comes first because indexing Values on a missing cookie would
                // throw; with no cookie, the controls are left untouched.
                if (Request.Cookies["PayslipCookiesNew"] != null)
                {
                    // A missing sub-key returns null, and Convert.ToBoolean of a null string gives
                    // false, so an absent entry unchecks the box. Any text other than "True" or
                    // "False" (in any letter case) throws FormatException and stops the remaining
                    // assignments.
                    chkAnnu.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printannual"]);
                    chkSick.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printsick"]);
                    chkOcu.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printocu"]);
                    chkCat.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printcat"]);
                    chkPrintDepartment.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printdept"]);
                    chkBankAMt.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printbank"]);
                    chkAddress.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printempadd"]);
                    chkYTD.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printytd"]);
                    chkBenefit.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_benefit"]);
                    chkCPFTYPE.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_cpftype"]);
                    chkCertify.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printcertifytruecopy"]);
                    chkZeroPay.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printzeropayemployee"]);
                    chkNRIC.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printNRIC"]);
                    chkMonthlyWorkDay.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_PrintWorkDay"]);
                    chkPrintStatuNum.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_PrintStatuNum"]);
                    chkRate.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printRate"]);
                    // Unlike the JSON branch, the drop-downs get no default here, so a missing
                    // sub-key passes null straight to SelectedValue.
                    ddlSize.SelectedValue = Request.Cookies["PayslipCookiesNew"].Values["filter_PaperSize"];
                    ddlMVC.SelectedValue = Request.Cookies["PayslipCookiesNew"].Values["filter_mvcoption"];
                    chkSumAllow.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_sumAllow"]);
                    chkROC.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printROC"]);
                    ddlLogoPos.SelectedValue = Request.Cookies["PayslipCookiesNew"].Values["filter_logooption"];
                    chkPayDate.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_PayDate"]);
                    chkHRD.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_printhrd"]);
                    chkPHoliday.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_PHoliday"]);
                    chkBMelayu.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_BMelayu"]);
                    chkEmployerVoluntary.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookiesNew"].Values["filter_EmployerVoluntary"]);
                }
            }
        }
    }
}
