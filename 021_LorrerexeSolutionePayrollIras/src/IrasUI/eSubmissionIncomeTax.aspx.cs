/*
 * Prepares the IRAS income-tax file generation screen. Each request reads the file format from the
 * "param" query string and fills the shared item request object from the session login and payroll
 * tokens: year, periods, company, user and country. It then checks whether a supplementary
 * submission exists, which decides whether the IR8A supplement option is offered. On the first
 * load only, it checks the address country mapping, clears the per-form session totals, ticks the
 * default checkboxes and builds default file names with DefaultFileName. When processed data is in
 * use, CheckDirtyPayrollData calls GetEmpList to fill item's employee lists and disables
 * generation if any listed employee has changed or unprocessed data.
 */
#region

using System;
using System.Data;
using System.Web.Services;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.UserService;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Taken from Session in Page_Load and read there for the year, employee number, cycle and
        /// period copied into item.
        /// </summary>
        private LoginToken loginToken;
        /// <summary>
        /// Taken from Session in Page_Load and read for the query, user id, company, country and
        /// the wage-hide flag.
        /// </summary>
        private PayrollToken ePayrollToken;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager scriptmanger1;
        protected System.Web.UI.WebControls.Button btnGetTotalCount;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.CheckBox chkIR8A;
        protected System.Web.UI.WebControls.TextBox txtIR8A;
        protected System.Web.UI.WebControls.Label lblTotalIR8AEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkIR8S;
        protected System.Web.UI.WebControls.TextBox txtIR8S;
        protected System.Web.UI.WebControls.Label lblTotalIR8SEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkA8A;
        protected System.Web.UI.WebControls.TextBox txtAppendix8A;
        protected System.Web.UI.WebControls.Label lblTotalAP8AEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkA8B;
        protected System.Web.UI.WebControls.TextBox txtAppendix8B;
        protected System.Web.UI.WebControls.Label lblTotalA8BEmpCount;
        protected System.Web.UI.WebControls.CheckBox chkIR8ASupplement;
        protected System.Web.UI.WebControls.TextBox txtIR8ASupplement;
        protected System.Web.UI.WebControls.Label lblTotalIR8ASupp;
        protected System.Web.UI.WebControls.CheckBox chkGeneratePayZero;
        protected System.Web.UI.WebControls.CheckBox chkExclude21;
        protected System.Web.UI.WebControls.DropDownList ddlBatchIndi;
        protected System.Web.UI.WebControls.CheckBox chkIsNegative;
        protected System.Web.UI.WebControls.DropDownList ddlNameofCpf;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdDate;
        protected System.Web.UI.WebControls.TextBox txtPrintDate;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button btnGenerate;
        protected System.Web.UI.WebControls.Button btnXML;

        /// <summary>
        /// Runs on every request, postbacks included, so item is refilled each time while the
        /// first-load steps sit behind IsPostBack. The early returns after a redirect prompt or the
        /// registration-number dialog skip everything below them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;

            // A missing param gives null, which is not string.Empty, so the ?? falls back to
            // RequestQueryString(). An empty param skips the assignment and sFormat keeps the
            // value it already had.
            if (Request.QueryString["param"] != string.Empty)
            {
                sFormat = Request.QueryString["param"] ?? RequestQueryString();
            }
            // Upper-casing lets "eincometax" match. An unknown format only disables btnGenerate,
            // and the rest of the load still runs.
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                lblTitle.Text = "IRAS Generator - Income Tax Format";
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                lblTitle.Text = "IRAS Generator - Crimson Logic Format";
            }
            else
            {
                MsgBox.ErrPrompt(Page, "File format not found.");
                btnGenerate.Enabled = false;
            }

            // Used as the file-name prefix in DefaultFileName unless the registration number
            // replaces it.
            sCompnayCode = PayrollSession.sCompanyCode.ToUpper().Trim();

            itemIR8.YEAR = ((LoginToken)Session["LoginToken"]).Year;
            itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            itemIR8.LOGIN_COUNTRY = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();
            item.IsUseProcessedData = PayrollSession.IsUseProcessedData;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            if (!IsPostBack)
            {
                if (PayrollSession.Iras_negative_amend == "1")
                {
                    chkIsNegative.Visible = true;
                }
                else
                {
                    chkIsNegative.Visible = false;
                    chkIsNegative.Checked = false;
                }

                // The connection is closed straight after the lookup because the loop below reads
                // only the loaded table.
                OpenDB();

                var iaClient = new IRASAdapter();
                var dtIrasAddressCountryCode = new DataTable();

                var bIrasAddressCountryCode = iaClient.GetIrasAddressCountryMapping(ref DbConn, ref dtIrasAddressCountryCode);

                CloseDB();

                // Any mapping row with an empty IrasCountry sends the user to the mapping page and
                // stops the load. An empty table passes the check.
                foreach (DataRow irasAddress in dtIrasAddressCountryCode.Rows)
                {
                    if (irasAddress["IrasCountry"].ToString() == "")
                    {
                        MsgBox.PromptAndRedirectToParent(this.Page, "Please complete Address Country Code mapping", "AddressCountryCodeMapping.aspx");
                        return;
                    }
                }

            }

            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1") ? true : false;
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = PayrollSession.sCompanyProfileCode;

            // For the MCO version from year 2017 on, the company registration number identifies
            // the submitter, and a blank one opens the setup dialog and stops the load. In every
            // other case the company code "ALL" is refused, because a single company must be
            // selected.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

                    if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.clip, JQueryUIEffectHide.clip, "IRAS_UENSetup.aspx");

                        return;
                    }
                }
                else
                {
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                }
            }
            else
            {
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
                    return;
                }
            }

            // Derives the assessment ranges from the login year. For example, "2023" gives
            // iIrasYear 2024, dates 01/01/2023 to 31/12/2023, periods "202301" to "202312", and
            // last-year periods "202201" to "202212". The day-first date strings are parsed with
            // the current culture.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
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
                // Falls back to the employee number when the token has no user id. This relies on
                // sEmpNo having been set in the block above.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                // Replaces the trimmed company code set earlier with the token value, which is not
                // trimmed.
                item.sCompanyCode = ePayrollToken.SCompanyCode;
                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = adtEG.EmsGlobalQuery();

            // This connection stays open through the supplementary check, the customised-company
            // user load and CheckDirtyPayrollData, and closes at the end of Page_Load.
            OpenDB();

            var oComClient = new CommonAdapter();

            // Check Supplementary
            if (item.IsMcoVersion)
            {
                bResult = oComClient.CheckSupplementaryByRCB(ref DbConn, true, item.sRCBNo, item.sYear, ref IsSupp);
            }
            else
            {
                bResult = oComClient.CheckSupplementary(ref DbConn, true, item.sYear, ref IsSupp);
            }

            // A failed check shows the connection's error message but does not stop the load.
            if (!bResult)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
            }

            oComClient = null;

            // On the first load, the session totals are cleared and IR8A, IR8S, Appendix 8A,
            // Appendix 8B and exclude-21 are ticked by default.
            if (!IsPostBack)
            {
                ZerorizeList = string.Empty;
                Session["total_ir8a"] = null;
                Session["total_a8a"] = null;
                Session["total_8s"] = null;
                Session["total_8asupp"] = null;
                Session["total_8b"] = null;
                Session["total_a8a_p"] = null;

                chkA8A.Checked = true;
                chkIR8A.Checked = true;
                chkIR8S.Checked = true;
                chkA8B.Checked = true;
                chkExclude21.Checked = true;

                // The supplement checkbox is ticked only when a supplementary exists; otherwise it
                // is unticked and locked. Trim lets a padded "T" still match.
                if (IsSupp.Trim() != "T")
                {
                    chkIR8ASupplement.Checked = false;
                    chkIR8ASupplement.Enabled = false;
                }
                else
                {
                    chkIR8ASupplement.Checked = true;
                }

                // Must come after item.IsMcoVersion, sRCBNo and sYear are set above, because the
                // file-name prefix depends on them.
                DefaultFileName();
            }

            DataSet dsMelretra = new DataSet();

            // For this customised company, the print-date cell is shown and the user's settings
            // decide whether the XML button appears; for every other company both are hidden.
            if (PayrollSession.Customize_Company == "MELRETRA")
            {
                // Add Print date - Melretra only & Check EIncome XML

                tdDate.Attributes.Add("style", "display:block");

                AccessTokenDB AccTokenDB = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.Iras.UserService.UserBALClient client = new Lorrerex.eSolution.ePayroll.Iras.UserService.UserBALClient();

                dsMelretra = client.LoadUserData(PayrollSession.sProfileID, PayrollSession.sUserId, AccTokenDB);

                // Reads the first row of the first table returned for the current profile and
                // user.
                var dr = dsMelretra.Tables[0].Rows[0];

                // The print date defaults to today on the first load only.
                if (!IsPostBack)
                    txtPrintDate.Text = DateTime.Now.ToShortDateString();

                // Shows the XML button only when the setting is "Y" after trimming.
                if (dr["IS_ENABLE_IRAS_XML"].ToString().Trim() == "Y")
                    btnXML.Visible = true;
                else
                    btnXML.Visible = false;
            }
            else
            {
                tdDate.Attributes.Add("style", "display:none");
                btnXML.Visible = false;
            }

            // The wage-hide flag disables generation with a warning, after the rest of the page
            // has been set up.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have access to view " +
                     "due to Hide Wage Query.");

                btnGenerate.Enabled = false;
            }

            JqueryConfirmDialog(85);

            // Runs only on the first load, when IR8A is ticked (it is by default) and processed
            // data is in use.
            if (!IsPostBack)
            {
                if (chkIR8A.Checked && PayrollSession.IsUseProcessedData == "1")
                    CheckDirtyPayrollData();
            }

            CloseDB();
        }

        /// <summary>
        /// Needs an open DbConn; Page_Load calls it between OpenDB and CloseDB. It first fills
        /// item's employee lists through GetEmpList, then runs the dirty-data check. The
        /// unprocessed-employee check runs only when no dirty rows are found, so at most one error
        /// is shown, and either one disables btnGenerate.
        /// </summary>
        protected void CheckDirtyPayrollData()
        {
            GetEmpList();

            var oComClient = new CommonAdapter();

            DataTable dt20231_A = new DataTable();

            dt20231_A = oComClient.GetIras2022DataByIsDirty(item, ref DbConn);
            if (dt20231_A != null && dt20231_A.Rows.Count > 0)
            {
                btnGenerate.Enabled = false;

                MsgBoxPayroll(Page, MessageIcon.Error, "Payroll data changes detected, Please kindly complete to Process Income Data.", 600, false);
            }
            else
            {
                dt20231_A = oComClient.GetUnprocessedEmployees(item, ref DbConn);
                if (dt20231_A != null && dt20231_A.Rows.Count > 0)
                {
                    btnGenerate.Enabled = false;

                    MsgBoxPayroll(Page, MessageIcon.Error, "Some of the selected employees haven't process yet.\r\n" +
                         "Please kindly complete to Process Income Data.", 500, false);
                }
            }

            item.sSubQuery = "";
        }

        /// <summary>
        /// Fills item's employee lists from the batch indicator. "A" and "J" use amendment queries,
        /// and the Appendix 8B and IR8S lists are fetched only for "A" with their box ticked. Any
        /// other value sets sPARAM to "O" and lists all employees.
        /// </summary>
        protected void GetEmpList()
        {
            CommonAdapter oCommClient = new CommonAdapter();
            DataTable dt = new DataTable();
            DataTable dtAppendix = new DataTable();

            string sEmpListStr = string.Empty;
            string sEmpList_SP_Str = string.Empty;
            bool bResult = false;
            DataTable dtShareOption = new DataTable();
            DataTable dtIr8S = new DataTable();

            if (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "J")
            {

                if (chkA8A.Checked)
                {
                    bResult = oCommClient.GetAmendmentEmployeeAppendix(ref DbConn, false, item, ref dtAppendix);
                }

                // The IR8A adjustment list is always fetched for "A" and "J", whatever the
                // checkboxes show; it becomes the main list.
                bResult = oCommClient.GetAmendmentEmployeeIr8AAdjustment(ref DbConn, false, item, ref dt);

                if (chkA8B.Checked && ddlBatchIndi.SelectedValue == "A")
                {
                    bResult = oCommClient.GetAppendix8BEmployees(ref DbConn, false, item, ref dtShareOption);
                }

                if (chkIR8S.Checked && ddlBatchIndi.SelectedValue == "A")
                {
                    bResult = oCommClient.GetIr8SEmployees(ref DbConn, false, item, ref dtIr8S);
                }
            }
            else
            {
                item.sPARAM = "O";
                bResult = oCommClient.GetAllEmployee(ref DbConn, false, item, ref dt);
            }



            // Builds two joins of the trimmed EMP_NO values, a quote-separated one and a
            // comma-separated one. For example, rows E1 and E2 give "E1','E2','", cut by three
            // characters to "E1','E2", and "E1,E2,", cut by one to "E1,E2". An empty table leaves
            // both empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sEmpListStr = sEmpListStr + dt.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    sEmpList_SP_Str = sEmpList_SP_Str + dt.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                }

                if (sEmpListStr != string.Empty)
                    sEmpListStr = sEmpListStr.Substring(0, sEmpListStr.Length - 3);

                if (sEmpList_SP_Str != string.Empty)
                    sEmpList_SP_Str = sEmpList_SP_Str.Substring(0, sEmpList_SP_Str.Length - 1);
            }

            item.sEmployeeList = sEmpListStr;
            item.sEmp2 = sEmpListStr;
            item.sEmpAll_SP = sEmpList_SP_Str;

            // For "O", the three form lists reuse the full list. For "J", they are not set here,
            // so item keeps whatever it held before.
            if (ddlBatchIndi.SelectedValue == "O")
            {
                item.AppendixEmployee = item.sEmployeeList;
                item.ShareOptionEmployee = item.sEmployeeList;
                item.Ir8sEmployee = item.sEmployeeList;
            }

            string sSpecialEmpList;
            sSpecialEmpList = "";
            // For "A", each ticked form gets its own list from its own query, joined and trimmed
            // as above. An empty result gives "", and an unticked form leaves its list unchanged.
            if (chkA8A.Checked && ddlBatchIndi.SelectedValue == "A")
            {

                if (dtAppendix != null && dtAppendix.Rows.Count > 0)
                {
                    for (int i = 0; i < dtAppendix.Rows.Count; i++)
                    {
                        sSpecialEmpList = sSpecialEmpList + dtAppendix.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    }

                    if (sSpecialEmpList != string.Empty)
                        sSpecialEmpList = sSpecialEmpList.Substring(0, sSpecialEmpList.Length - 3);
                }

                item.AppendixEmployee = sSpecialEmpList;
            }

            if (chkA8B.Checked && ddlBatchIndi.SelectedValue == "A")
            {
                sSpecialEmpList = "";
                if (dtShareOption != null && dtShareOption.Rows.Count > 0)
                {
                    for (int i = 0; i < dtShareOption.Rows.Count; i++)
                    {
                        sSpecialEmpList = sSpecialEmpList + dtShareOption.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    }

                    if (sSpecialEmpList != string.Empty)
                        sSpecialEmpList = sSpecialEmpList.Substring(0, sSpecialEmpList.Length - 3);
                }

                item.ShareOptionEmployee = sSpecialEmpList;
            }

            if (chkIR8S.Checked && ddlBatchIndi.SelectedValue == "A")
            {
                sSpecialEmpList = "";
                if (dtIr8S != null && dtIr8S.Rows.Count > 0)
                {
                    for (int i = 0; i < dtIr8S.Rows.Count; i++)
                    {
                        sSpecialEmpList = sSpecialEmpList + dtIr8S.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    }

                    if (sSpecialEmpList != string.Empty)
                        sSpecialEmpList = sSpecialEmpList.Substring(0, sSpecialEmpList.Length - 3);
                }

                item.Ir8sEmployee = sSpecialEmpList;
            }
        }

        /// <summary>
        /// Each name is built as prefix, form tag and a yyyyMMddHHmm timestamp plus ".txt". The
        /// prefix is sRCBNo for the MCO version from 2017 on and the company code otherwise; for
        /// example, company ABC in a non-MCO year gives "ABC_IRAS_IR8A_" plus the 12-digit
        /// timestamp. The Crimson Logic format uses "_CS_" in place of "_IRAS_".
        /// </summary>
        protected void DefaultFileName()
        {
            if (sFormat.ToUpper() == "EINCOMETAX")
            {
                txtIR8A.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_IRAS_IR8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8S.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_IRAS_IR8S_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8A.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_IRAS_App8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8ASupplement.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_IRAS_IR8ASUP_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8B.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_IRAS_APP8B_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            }
            else if (sFormat.ToUpper() == "EINCOMEPAT")
            {
                txtIR8A.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_CS_IR8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8S.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_CS_IR8S_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8A.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_CS_App8A_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtIR8ASupplement.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_CS_IR8ASUP_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
                txtAppendix8B.Text = ((item.IsMcoVersion && Convert.ToInt16(item.sYear) >= 2017) ? item.sRCBNo : sCompnayCode) + "_CS_APP8B_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt";
            }
            else
            {
                // An unknown format leaves the names empty and disables generation, matching the
                // check in Page_Load.
                MsgBox.ErrPrompt(Page, "File format not found.");
                btnGenerate.Enabled = false;
            }
        }
    }
}
