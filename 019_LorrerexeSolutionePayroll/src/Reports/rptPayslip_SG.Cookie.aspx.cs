/*
 * Restores the saved print options of the payslip report into its checkboxes and dropdowns. It
 * asks the page-field default service for the settings stored under the current access token and a
 * key chosen by the page mode. When the service returns a row, that row's JSON drives every
 * control, with a built-in default for each missing key. When it returns no rows, the same values
 * are read from a request cookie with the same name. Some controls are filled only when the
 * session's country, company customization or leave flag calls for them.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.PageFieldDefaultService;
using EO = Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_SG : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Loads the saved options into the controls. When the service has no row and the request
        /// has no cookie of that name, no control is touched and each keeps the state it already
        /// had.
        /// </summary>
        private void retrieveCookie()
        {
            // The key names both the service record and the fallback cookie, so one page mode
            // never reads the other mode's settings; a currentPage of 0 uses this key and any
            // other value, such as 1, switches to the checking-report key.
            string name = "PayslipCookiesNew";
            if (currentPage != 0)
                name = "PayslipCheckingReportCookies";

            PageFieldDefaultBALClient brwf = new Lorrerex.eSolution.ePayroll.PageFieldDefaultService.PageFieldDefaultBALClient();
            // Settings are looked up per access token and key, so each caller gets their own saved
            // record.
            DataSet pagesetting = brwf.LoadByEmployeeAndPage(accesstoken, name);
            // This reads the first table without checking that the DataSet has one, so the service
            // must always return at least one table, even when it is empty.
            DataTable pagetable = pagesetting.Tables[0];

            if (pagetable.Rows.Count > 0)
            {
                // Only the first row is used, so if a token and key have duplicate records, the
                // extra rows are ignored.
                String str_values = pagetable.Rows[0]["JSON_FIELD_VALUE"].ToString().Trim();
                // Deserializing into an ExpandoObject lets the code test for each key through its
                // dictionary view before reading it through dynamic member access. JSON booleans
                // come back as bool and JSON strings as string.
                dynamic PageSetting = JsonConvert.DeserializeObject<ExpandoObject>(str_values);

                // Every checkbox follows the same pattern: an absent key gives false, and a
                // present value goes through Convert.ToBoolean. That call takes a real bool as
                // well as the strings "true" or "false" in any letter case, so
                // {"filter_printannual":"True"} ticks the box.
                chkAnnu.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printannual") ? Convert.ToBoolean(PageSetting.filter_printannual) : false;
                chkSick.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printsick") ? Convert.ToBoolean(PageSetting.filter_printsick) : false;
                chkOcu.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printocu") ? Convert.ToBoolean(PageSetting.filter_printocu) : false;
                chkCat.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printcat") ? Convert.ToBoolean(PageSetting.filter_printcat) : false;
                chkBankAMt.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printbank") ? Convert.ToBoolean(PageSetting.filter_printbank) : false;
                chkAddress.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printempadd") ? Convert.ToBoolean(PageSetting.filter_printempadd) : false;
                chkYTD.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printytd") ? Convert.ToBoolean(PageSetting.filter_printytd) : false;
                chkBenefit.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_benefit") ? Convert.ToBoolean(PageSetting.filter_benefit) : false;
                chkCertify.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printcertifytruecopy") ? Convert.ToBoolean(PageSetting.filter_printcertifytruecopy) : false;
                chkZeroPay.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printzeropayemployee") ? Convert.ToBoolean(PageSetting.filter_printzeropayemployee) : false;
                chkNRIC.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printNRIC") ? Convert.ToBoolean(PageSetting.filter_printNRIC) : false;
                chkSDF.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printSDF") ? Convert.ToBoolean(PageSetting.filter_printSDF) : false;
                chkFWL.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printFWL") ? Convert.ToBoolean(PageSetting.filter_printFWL) : false;
                chkRate.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printRate") ? Convert.ToBoolean(PageSetting.filter_printRate) : false;
                chkHideOT.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printHideOT") ? Convert.ToBoolean(PageSetting.filter_printHideOT) : false;
                chkCurS.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printCurS") ? Convert.ToBoolean(PageSetting.filter_printCurS) : false;
                // Dropdown values are assigned straight from the dynamic value, so the stored
                // value must be a JSON string matching an item value; an absent key falls back to
                // "A4" here and "0" for the next dropdown.
                ddlSize.SelectedValue = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_PaperSize") ? PageSetting.filter_PaperSize : "A4";
                ddlMVC.SelectedValue = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_mvcoption") ? PageSetting.filter_mvcoption : "0";
                chkSumAllow.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_sumAllow") ? Convert.ToBoolean(PageSetting.filter_sumAllow) : false;
                chkItemLine.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printItemLine") ? Convert.ToBoolean(PageSetting.filter_printItemLine) : false;
                chkCostCenter.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printCostCenter") ? Convert.ToBoolean(PageSetting.filter_printCostCenter) : false;
                chkNewPage.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printNewPage") ? Convert.ToBoolean(PageSetting.filter_printNewPage) : false;
                chkEmpDep.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printEmpDep") ? Convert.ToBoolean(PageSetting.filter_printEmpDep) : false;
                chkEmpNo.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printEmpNo") ? Convert.ToBoolean(PageSetting.filter_printEmpNo) : false;
                chkMonthlyWorkDay.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printMonthlyWorkDay") ? Convert.ToBoolean(PageSetting.filter_printMonthlyWorkDay) : false;

                // The three sort levels default to department, then category, then employee number
                // when their keys are absent.
                ddlSortBy1.SelectedValue = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_sortBy1") ? PageSetting.filter_sortBy1 : "EMPLOYEE.DEPARTMENT_CODE";
                ddlSortBy2.SelectedValue = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_sortBy2") ? PageSetting.filter_sortBy2 : "EMPLOYEE.CATEGORY_CODE";
                ddlSortBy3.SelectedValue = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_sortBy3") ? PageSetting.filter_sortBy3 : "EMPLOYEE.EMP_NO";

                // These controls are filled only for a Singapore session; in any other country
                // they keep their markup state even if the JSON holds their keys. The CPF option
                // defaults to "PRINT_EE_ER".
                if (EPayrollSession.Country == eCountry.SINGAPORE.ToString())
                {
                    chkCPFTYPE.Checked = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_cpftype")) ? Convert.ToBoolean(PageSetting.filter_cpftype) : false;
                    chkMSO.Checked = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_printMSO")) ? Convert.ToBoolean(PageSetting.filter_printMSO) : false;
                    chkMaskNRIC.Checked = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_maskedNRIC")) ? Convert.ToBoolean(PageSetting.filter_maskedNRIC) : false;
                    chkPrintSortBy.Checked = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_printSortBy")) ? Convert.ToBoolean(PageSetting.filter_printSortBy) : false;
                    ddlCpfOption.SelectedValue = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_cpfOption")) ? PageSetting.filter_cpfOption : "PRINT_EE_ER";
                    chkPrintSection.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printSection") ? Convert.ToBoolean(PageSetting.filter_printSection) : false;
                }

                // The claim year-to-date option is read only for one customized company.
                if (EPayrollSession.Customize_Company == eCompany.QUABEZA.ToString())
                {
                    chkPrintClaimYtd.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printClaimYtd") ? Convert.ToBoolean(PageSetting.filter_printClaimYtd) : false;
                }

                // The address setting is read a second time here to drive layout, not a checkbox:
                // when it is false or absent, both address elements get display:none, so they
                // start hidden in step with the unticked address box.
                bool ie = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_printempadd")) ? Convert.ToBoolean(PageSetting.filter_printempadd) : false;
                if (!ie)
                {
                    PayslipAddress1.Style.Add("display", "none");
                    PayslipAddress2.Style.Add("display", "none");
                }
                // The child-care leave option is read only when the session flag is exactly the
                // string "1".
                if (EPayrollSession.payslip_ffleave == "1")
                {
                    chkChildLeave.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printChildCare") ? Convert.ToBoolean(PageSetting.filter_printChildCare) : false;
                }
                // This condition and the next are opposites, so exactly one of the two mid-month
                // checkboxes is restored: mid-month info for the one customized company, and
                // mid-month advance for every other company.
                if (EPayrollSession.Customize_Company == eCompany.ZENREMEX.ToString())
                {
                    chkmidMthInfo.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printmidMth") ? Convert.ToBoolean(PageSetting.filter_printmidMth) : false;
                }
                if (EPayrollSession.Customize_Company != eCompany.ZENREMEX.ToString())
                {
                    chkMidMth_Adv.Checked = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_printmidMthAdv") ? Convert.ToBoolean(PageSetting.filter_printmidMthAdv) : false;
                }
                // The logo position defaults to "L" when the key is absent.
                ddlLogoPos.SelectedValue = (((IDictionary<string, object>)PageSetting).ContainsKey("filter_logooption")) ? PageSetting.filter_logooption : "L";

                // The language dropdown is restored only when both the company customization and
                // the Indonesia country check match, with "I" as the default.
                if (EPayrollSession.Customize_Company == eCompany.PPS.ToString() && EPayrollSession.Country == eCountry.INDONESIA.ToString())
                {
                    ddlLanguage.SelectedValue = ((IDictionary<string, object>)PageSetting).ContainsKey("filter_language") ? PageSetting.filter_language : "I";
                }

            }
            else
            {
                // The cookie fallback is used only when the service returned no rows; with a row
                // present the cookie is never consulted.
                if (Request.Cookies[name] != null)
                {
                    // A subkey absent from the cookie yields null, and Convert.ToBoolean turns
                    // null into false. A subkey holding any text other than "true" or "false"
                    // makes Convert.ToBoolean throw a FormatException, which would stop the method
                    // part-way through.
                    chkAnnu.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printannual"]);
                    chkSick.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printsick"]);
                    chkOcu.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printocu"]);
                    chkCat.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printcat"]);
                    chkBankAMt.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printbank"]);
                    chkAddress.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printempadd"]);
                    chkYTD.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printytd"]);
                    chkBenefit.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_benefit"]);
                    chkCertify.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printcertifytruecopy"]);
                    chkZeroPay.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printzeropayemployee"]);
                    chkNRIC.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printNRIC"]);
                    chkSDF.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printSDF"]);
                    chkFWL.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printFWL"]);
                    chkRate.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printRate"]);
                    chkHideOT.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printHideOT"]);
                    chkCurS.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printCurS"]);
                    // Unlike the JSON branch, the cookie branch has no fallback for dropdowns, so
                    // an absent subkey assigns null instead of "A4" or "0".
                    ddlSize.SelectedValue = Request.Cookies[name].Values["filter_PaperSize"];
                    ddlMVC.SelectedValue = Request.Cookies[name].Values["filter_mvcoption"];
                    chkSumAllow.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_sumAllow"]);
                    chkItemLine.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printItemLine"]);
                    chkCostCenter.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printCostCenter"]);
                    chkNewPage.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printNewPage"]);
                    chkEmpDep.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printEmpDep"]);
                    chkEmpNo.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printEmpNo"]);
                    chkMonthlyWorkDay.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printMonthlyWorkDay"]);

                    // The sort dropdowns get no department, category and employee-number defaults
                    // here; they take whatever the cookie holds.
                    ddlSortBy1.SelectedValue = Request.Cookies[name].Values["filter_sortBy1"];
                    ddlSortBy2.SelectedValue = Request.Cookies[name].Values["filter_sortBy2"];
                    ddlSortBy3.SelectedValue = Request.Cookies[name].Values["filter_sortBy3"];

                    // The country and company conditions in this branch match those in the JSON
                    // branch, so both sources restore the same set of controls.
                    if (EPayrollSession.Country == eCountry.SINGAPORE.ToString())
                    {
                        chkCPFTYPE.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_cpftype"]);
                        chkMSO.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printMSO"]);
                        chkMaskNRIC.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_maskedNRIC"]);
                        chkPrintSortBy.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printSortBy"]);
                        ddlCpfOption.SelectedValue = Request.Cookies[name].Values["filter_cpfOption"];
                        chkPrintSection.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printSection"]);
                    }

                    if (EPayrollSession.Customize_Company == eCompany.QUABEZA.ToString())
                    {
                        chkPrintClaimYtd.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printClaimYtd"]);
                    }

                    // The address setting is converted again for layout: an absent or false subkey
                    // hides both address elements, just as in the JSON branch.
                    if (!Convert.ToBoolean(Request.Cookies[name].Values["filter_printempadd"]))
                    {
                        PayslipAddress1.Style.Add("display", "none");
                        PayslipAddress2.Style.Add("display", "none");
                    }
                    if (EPayrollSession.payslip_ffleave == "1")
                    {
                        chkChildLeave.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printChildCare"]);
                    }
                    if (EPayrollSession.Customize_Company == eCompany.ZENREMEX.ToString())
                    {
                        chkmidMthInfo.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printmidMth"]);
                    }
                    // As in the JSON branch, exactly one of the two mid-month checkboxes is
                    // restored, depending on whether the company check matches.
                    if (EPayrollSession.Customize_Company != eCompany.ZENREMEX.ToString())
                    {
                        chkMidMth_Adv.Checked = System.Convert.ToBoolean(Request.Cookies[name].Values["filter_printmidMthAdv"]);
                    }
                    // The logo position has no "L" fallback here; an absent subkey assigns null.
                    ddlLogoPos.SelectedValue = Request.Cookies[name].Values["filter_logooption"];

                    // This if has no braces, so only the language assignment on the next line
                    // depends on the combined company and Indonesia check.
                    if (EPayrollSession.Customize_Company == eCompany.PPS.ToString() && EPayrollSession.Country == eCountry.INDONESIA.ToString())
                        ddlLanguage.SelectedValue = Request.Cookies[name].Values["filter_language"];
                }
            }
        }
    }
}
