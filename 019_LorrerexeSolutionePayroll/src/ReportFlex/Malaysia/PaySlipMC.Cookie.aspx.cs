/*
 * Restores the payslip print options on this page from a saved per-employee JSON record, and falls
 * back to the "PayslipCookies_MC" browser cookie when no record exists. retrieveCookie fetches a
 * DataSet from the page-field-default service using the access token and PageName. It reads the
 * first row's JSON_FIELD_VALUE and sets each checkbox and the logo-position dropdown from matching
 * keys. Once the address checkbox is set, the address change handler runs so its dependent
 * controls follow the restored value. The two Singapore-only options are restored only when the
 * session country is "SINGAPORE".
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Render;
using FlexCel.Report;
using System.Data;
using FlexCel.Core;
using System.Drawing.Imaging;
using Lorrerex.eSolution.ePayroll.Report;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PaySlipMc : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// The saved record takes priority, and the cookie is read only when the lookup returns
        /// zero rows. If there is neither a record nor a cookie, the method leaves every control as
        /// it already was.
        /// </summary>
        private void retrieveCookie()
        {

            DataSet ds;

            // The access token and this page's name scope the lookup, so each employee gets their
            // own saved options for this page.
            BO.AccessToken webAT = GetAccessToken();
            PageFieldDefaultService.PageFieldDefaultBALClient PageFieldDefaultBAL = new PageFieldDefaultService.PageFieldDefaultBALClient();

            //Load record by employee
            ds = PageFieldDefaultBAL.LoadByEmployeeAndPage(webAT, this.PageName);
            // Only the first table and, below, its first row are used. Any further rows are
            // ignored.
            DataTable dt = ds.Tables[0];

            if (dt.Rows.Count > 0)
            {
                // The JSON is deserialized into an ExpandoObject so keys can be tested by name
                // through its IDictionary view and values read as dynamic members.
                string data = dt.Rows[0]["JSON_FIELD_VALUE"].ToString().Trim();
                dynamic getDataApi = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(data);
                
                // Every option follows the same rule: if the key is present, its value goes
                // through Convert.ToBoolean, and if it is absent the box is unchecked. For
                // example, {"filter_printannual": true} checks chkAnnual, while a record without
                // that key clears it rather than keeping the earlier state.
                chkAnnual.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printannual") ? Convert.ToBoolean(getDataApi.filter_printannual) : false;
                chkSick.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printsick") ? Convert.ToBoolean(getDataApi.filter_printsick) : false;
                chkOccupation.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printocu") ? Convert.ToBoolean(getDataApi.filter_printocu) : false;
                chkCategory.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printcat") ? Convert.ToBoolean(getDataApi.filter_printcat) : false;
                chkBankAMt.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printbank") ? Convert.ToBoolean(getDataApi.filter_printbank) : false;
                chkAddress.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printempadd") ? Convert.ToBoolean(getDataApi.filter_printempadd) : false;
                // This runs after chkAddress is set, with a null sender, so the handler sees the
                // restored value. Calling it before the assignment above would make it act on the
                // old checkbox state.
                this.showAddress_SelectedIndexChanged(null, EventArgs.Empty);
                chkYTD.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printytd") ? Convert.ToBoolean(getDataApi.filter_printytd) : false;
                chkNonPayrollItem.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_benefit") ? Convert.ToBoolean(getDataApi.filter_benefit) : false;
                chkCertify.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printcertifytruecopy") ? Convert.ToBoolean(getDataApi.filter_printcertifytruecopy) : false;
                chkZeroPay.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printzeropayemployee") ? Convert.ToBoolean(getDataApi.filter_printzeropayemployee) : false;
                chkNRIC.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printNRIC") ? Convert.ToBoolean(getDataApi.filter_printNRIC) : false;
                chkSDFHRD.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printSDF") ? Convert.ToBoolean(getDataApi.filter_printSDF) : false;
                chkFWL.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printFWL") ? Convert.ToBoolean(getDataApi.filter_printFWL) : false;
                chkRate.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printRate") ? Convert.ToBoolean(getDataApi.filter_printRate) : false;
                chkHideOT.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printHideOT") ? Convert.ToBoolean(getDataApi.filter_printHideOT) : false;
                chkSalaryInfo.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printCurS") ? Convert.ToBoolean(getDataApi.filter_printCurS) : false;
                chkSumAllow.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_sumAllow") ? Convert.ToBoolean(getDataApi.filter_sumAllow) : false;
                chkItemLine.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printItemLine") ? Convert.ToBoolean(getDataApi.filter_printItemLine) : false;
                chkCostCenter.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printCostCenter") ? Convert.ToBoolean(getDataApi.filter_printCostCenter) : false;
                chkEmpDep.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printEmpDep") ? Convert.ToBoolean(getDataApi.filter_printEmpDep) : false;
                chkEmpNo.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printEmpNo") ? Convert.ToBoolean(getDataApi.filter_printEmpNo) : false;
                chkMonthlyWorkDay.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printMonthlyWorkDay") ? Convert.ToBoolean(getDataApi.filter_printMonthlyWorkDay) : false;
                chkMaskNRIC.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_maskedNRIC") ? Convert.ToBoolean(getDataApi.filter_maskedNRIC) : false;
                // For other countries chkCPFTYPE and chkMSO are not touched here, so they keep
                // their current state.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    chkCPFTYPE.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_cpftype") ? Convert.ToBoolean(getDataApi.filter_cpftype) : false;
                    chkMSO.Checked = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_printMSO") ? Convert.ToBoolean(getDataApi.filter_printMSO) : false;
                }
                // When the key is missing the logo position falls back to "L". Any stored value
                // must match an item in ddlLogoPos for the selection to apply.
                ddlLogoPos.SelectedValue = ((IDictionary<string, object>)getDataApi).ContainsKey($"filter_logooption") ? getDataApi.filter_logooption : "L";
            }
            else 
            {
                #region Old - COOKIEs
                // This is the older storage path, reached only when no saved record was found. It
                // reads subkeys of a single multi-value cookie.
                if (Request.Cookies["PayslipCookies_MC"] != null)
                {
                    // Convert.ToBoolean on a string returns false for null, so a missing subkey
                    // unchecks the box. Text other than "True" or "False" (case-insensitive,
                    // surrounding whitespace allowed) throws FormatException.
                    chkAnnual.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printannual"]);
                    chkSick.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printsick"]);
                    chkOccupation.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printocu"]);
                    chkCategory.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printcat"]);
                    chkBankAMt.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printbank"]);
                    chkAddress.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printempadd"]);
                    // This mirrors the JSON path: the address handler runs right after chkAddress
                    // is restored so dependent controls match it.
                    this.showAddress_SelectedIndexChanged(null, EventArgs.Empty);
                    chkYTD.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printytd"]);
                    chkNonPayrollItem.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_benefit"]);
                    chkCertify.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printcertifytruecopy"]);
                    chkZeroPay.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printzeropayemployee"]);
                    chkNRIC.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printNRIC"]);
                    chkSDFHRD.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printSDF"]);
                    chkFWL.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printFWL"]);
                    chkRate.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printRate"]);
                    chkHideOT.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printHideOT"]);
                    chkSalaryInfo.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printCurS"]);
                    chkSumAllow.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_sumAllow"]);
                    chkItemLine.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printItemLine"]);
                    chkCostCenter.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printCostCenter"]);
                    chkEmpDep.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printEmpDep"]);
                    chkEmpNo.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printEmpNo"]);
                    chkMonthlyWorkDay.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printMonthlyWorkDay"]);
                    chkMaskNRIC.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_maskedNRIC"]);
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        // The same country gate as the JSON path applies, so cookie values for
                        // these keys are ignored outside Singapore.
                        chkCPFTYPE.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_cpftype"]);
                        chkMSO.Checked = Convert.ToBoolean(Request.Cookies["PayslipCookies_MC"].Values["filter_printMSO"]);
                    }
                    // Unlike the JSON path there is no "L" default here. The raw cookie subkey
                    // value is assigned directly, including when it is null.
                    ddlLogoPos.SelectedValue = Request.Cookies["PayslipCookies_MC"].Values["filter_logooption"];
                }
                #endregion
            }
        }

    }
}
