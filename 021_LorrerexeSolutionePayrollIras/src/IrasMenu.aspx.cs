/*
 * Renders the IRAS menu HTML and sets up the assessment-year, company and employee-count context
 * for the IRAS start page. On the initial request, Page_Load reads an MCO setting when needed and
 * fills the menu literals through BuildMenu. After that, PageLoad runs on every request. It either
 * opens a selection dialog, or fills labels and the shared CommonClass filter from the session
 * tokens, checks the IR8A parameters and, on the first request only, counts employees through
 * loadAll. The same employee-count logic appears in loadAll and both button handlers. It counts
 * either one company, or all companies under the current registration number with repeated EMP_NO
 * rows dropped. Every database step runs between OpenDB and CloseDB on the shared DbConn.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Globalization;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Shared;

namespace Lorrerex.eSolution.ePayroll.Iras
{
    public partial class IrasMenu : EPayrollBasePage
    {
        /// <summary>
        /// Filter values for the adapter calls: year, date range, periods, company code and query
        /// strings. PageLoad fills it on every request. The all-companies loops overwrite
        /// sCompanyCode once per company.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Used only to supply item.sUquery through EmsGlobalQuery.
        /// </summary>
        EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Set from Session["PayrollToken"] in PageLoad. The button handlers only reload labels
        /// from it when PageLoad has already set it earlier in the same request.
        /// </summary>
        private PayrollToken ePayrollToken;
        private LoginToken loginToken;
        /// <summary>
        /// Receives the success flag of the adapter checks. A false value means DbConn.ErrMsg holds
        /// the message to show.
        /// </summary>
        private bool bResult = false;
        /// <summary>
        /// Filled by reference by the IR8A parameter checks. When true, the IRAS settings still
        /// need completing, so PageLoad warns and stops before loading employees.
        /// </summary>
        private bool bIsInsert = false;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The menu literals and the MCO flag are built only on the initial request, not on
            // postbacks.
            if (!IsPostBack)
            {
                if (PayrollSession.IsMcoVersion == "1")
                {
                    OpenDB();
                    
                    
                    // Gives client script "1" when the MCO setting's sub-category is API and "0"
                    // otherwise.
                    hfIsMcoAll.Value = IsMcoAllEnabled("mco", "epayroll");

                    CloseDB();
                }
                // The argument selects which menu set GetMenuPayroll returns. Set "4" is rendered
                // only when processed data is in use.
                litSetting.Text = BuildMenu("1");
                litMenu.Text = BuildMenu("2");
                litMenuReport.Text = BuildMenu("3");
                if (PayrollSession.IsUseProcessedData == "1") litProcess.Text = BuildMenu("4");

            }

            // Runs on postbacks too, so the tokens, labels and item are filled again before any
            // click handler reads them.
            PageLoad();

        }


        /// <summary>
        /// Looks up SUB_CATEGORY in E_SETUP0, matching PARAM and CATEGORY after trimming and
        /// upper-casing both arguments, with single quotes doubled. Returns "1" only when the
        /// trimmed, upper-cased value is API; a missing row gives an empty value and so "0".
        /// Example: a stored value of " api " becomes "API" and returns "1". A failed query, or any
        /// exception inside the try, is rethrown as a new exception carrying DbConn.ErrMsg.
        /// </summary>
        public string IsMcoAllEnabled(string sParam, string sCategory)
        {

            string sRes = string.Empty;
            try
            {
                string sql = "SELECT SUB_CATEGORY FROM E_SETUP0 WHERE UPPER([PARAM]) = '" + sParam.ToUpper().Trim().Replace("'", "''") + "' AND UPPER(CATEGORY) = '" + sCategory.ToUpper().Trim().Replace("'", "''") + "' ";
                if (!DbConn.ExecuteScalar(sql, false, ref sRes))
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // A null or empty result is normalised to an empty string so the comparison below
                // never sees null.
                sRes = !string.IsNullOrEmpty(sRes) ? sRes.Trim().ToUpper() : "";

            }
            catch
            {
                // Also catches the exception thrown just above, so callers always receive
                // DbConn.ErrMsg as the message.
                throw new Exception(DbConn.ErrMsg);
            }

            if (sRes == "API") return "1";
            else return "0";

        }

        /// <summary>
        /// Has two outcomes. Without an assessment year in session it opens a selection dialog and
        /// does nothing else. With a year, it fills the labels and item from the session tokens,
        /// flags proxy use, runs the IR8A parameter check that fits the version and year, and then
        /// counts employees on the first request.
        /// </summary>
        private void PageLoad()
        {

            // Makes sure the key exists as an empty string so later readers never see null.
            if (Session["IRAS.EMP_NO"] == null)
                Session["IRAS.EMP_NO"] = string.Empty;

            if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == string.Empty)
            {
                // Non-MCO versions pick a company; MCO versions go straight to the
                // registration-number setup page.
                if (PayrollSession.IsMcoVersion != "1")
                {
                    JQueryDialogAppendIFrame("", "Company", 490, 190, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "UserControls/ucDefaultSelection.aspx?param=iras");
                }
                else
                {
                    JQueryDialogAppendIFrame("", "Company Registration Number", 500, 600, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "IrasUI/IRAS_UENSetup.aspx");
                }
            }
            else
            {
                if (Session["LoginToken"] != null)
                {
                    loginToken = Session["LoginToken"] as LoginToken;
                    // The IRAS label shows the year after the login year, for example 2023 gives
                    // "2024 ". Convert.ToInt16 requires the year to parse as a 16-bit integer.
                    lblIrasYear.Text = (Convert.ToInt16(loginToken.Year) + 1).ToString() + " ";
                    lblAssementYear.Text = " " + loginToken.Year + " ";
                    item.sYear = loginToken.Year;
                    // Both dates are parsed with the current culture. The "31/12/" string needs a
                    // day-first date format to parse.
                    item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                    item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                    // Periods use year followed by month, for example 2023 gives 202301 to 202312.
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                }
                if (Session["PayrollToken"] != null)
                {
                    ePayrollToken = Session["PayrollToken"] as PayrollToken;
                }

                if (ePayrollToken != null)
                {
                    if (PayrollSession.IsMcoVersion == "1")
                    {
                        // MCO before 2017 works per company code; from 2017 on it works per
                        // company registration number. In each case, an unselected company or
                        // registration number opens the dialog and stops PageLoad. Otherwise the
                        // dialog is attached to the element id
                        // nav-menu-item_epayAssessment_Year_Selection, which matches the anchor
                        // ids BuildMenu produces from menu tags, and processing goes on.
                        if (Convert.ToInt32(WebUtil.LoginSession.Year) < 2017) 
                        {
                            if (item.sCompanyCode.ToUpper() == "ALL")
                            {
                                JQueryDialogAppendIFrame("", "Company", 490, 190, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "UserControls/ucDefaultSelection.aspx?param=iras");
                                return;
                            }
                            else
                            {
                                JQueryDialogAppendIFrame("nav-menu-item_epayAssessment_Year_Selection", "Company", 490, 190, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "UserControls/ucDefaultSelection.aspx?param=iras");
                            }
                        }
                        else
                        {
                            if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                            {
                                JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "IrasUI/IRAS_UENSetup.aspx");
                                return;
                            }
                            else
                            {
                                JQueryDialogAppendIFrame("nav-menu-item_epayAssessment_Year_Selection", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "IrasUI/IRAS_UENSetup.aspx");
                            }
                        }
                        
                    }
                    else
                    {
                        // Non-MCO takes the company code from the token before the ALL check, so
                        // "ALL" forces the company dialog and an early return.
                        item.sCompanyCode = ePayrollToken.SCompanyCode.ToString().Trim();
                        if (item.sCompanyCode.ToUpper() == "ALL")
                        {
                            JQueryDialogAppendIFrame("", "Company", 490, 190, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "UserControls/ucDefaultSelection.aspx?param=iras");
                            return;
                        }
                        else
                        {
                            JQueryDialogAppendIFrame("nav-menu-item_epayAssessment_Year_Selection", "Company", 490, 190, false, true, JQueryUIEffectShow.None, JQueryUIEffectHide.None, "UserControls/ucDefaultSelection.aspx?param=iras");
                        }
                    }
                    
                }


                item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

                Session["add_new_emp_no"] = null;
                if (ePayrollToken != null)
                {
                    // Reads the token again from session before filling the user, company and
                    // query labels.
                    ePayrollToken = Session["PayrollToken"] as PayrollToken;

                    lblUserID.Text = ePayrollToken.SUserId;
                    if (PayrollSession.IsMcoVersion == "1")
                    {
                        lblRcbNo.Text = PayrollSession.CompanyRegistrationNumber;
                    }
                    else
                    {
                        lblRcbNo.Visible = false;
                        lblRcb.Visible = false;
                    }


                    lblCompany.Text = ePayrollToken.SCompanyCode;
                    lblCompanyName.Text = ePayrollToken.CountryCode;

                    // An empty query code is shown as "All".
                    if (ePayrollToken.QueryCode == string.Empty)
                    {
                        lblQuerySelection.Text = "All";
                    }
                    else
                    {
                        lblQuerySelection.Text = ePayrollToken.QueryCode;
                    }
                    item.sXquery = ePayrollToken.XQuery;
                    item.sCompanyCode = ePayrollToken.SCompanyCode;


                }

                item.sUquery = adtEG.EmsGlobalQuery();

                CommonAdapter objComm = new CommonAdapter();
                OpenDB();

                // Defaults to "F", so a missing parameter table or a missing or blank PROXY_URL
                // row leaves it "F". Only a non-blank PROXY_URL parameter sets it to "T".
                txtProxyisUse.Text = "F";
                DataTable dt1 = objComm.GetCorpPassParameter(ref DbConn);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    DataRow[] dr = dt1.Select("CODE='PROXY_URL'");
                    if (dr != null && dr.Length > 0)
                    {
                        if (dr[0]["PARAMETER"].ToString().Trim() != string.Empty)
                        {
                            txtProxyisUse.Text = "T";
                        }
                    }
                }
                dt1 = null;


                // Three variants of the IR8A check: MCO before 2017 checks by company code, MCO
                // from 2017 checks by registration number, and non-MCO checks by year only.
                if (PayrollSession.IsMcoVersion == "1")
                {
                    if (Convert.ToInt32(WebUtil.LoginSession.Year) < 2017)
                    {

                        bResult = objComm.CheckIR8AParamByCompanyCode (ref DbConn, false, WebUtil.LoginSession.Year, PayrollSession.sCompanyCode, ref bIsInsert);
                    }
                    else
                    {
                        bResult = objComm.CheckIR8AParam(ref DbConn, false, WebUtil.LoginSession.Year, PayrollSession.CompanyRegistrationNumber, ref bIsInsert);
                    }
                }
                else
                {
                    bResult = objComm.CheckIR8AParam(ref DbConn, false, WebUtil.LoginSession.Year, ref bIsInsert);
                }
                // On failure the error is shown and the connection closed before returning, so no
                // employee count is loaded.
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Settings still need completing. The warning names the company code or
                // registration number that was checked, and PageLoad stops without counting
                // employees.
                if (bIsInsert)
                {
                    if (PayrollSession.IsMcoVersion == "1")
                    {
                        if (Convert.ToInt32(WebUtil.LoginSession.Year) < 2017)
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for company : " + PayrollSession.sCompanyCode, 500, true);
                        else
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting for Company Registration Number : " + PayrollSession.CompanyRegistrationNumber, 500, true);
                    }
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please complete the IRAS Setting.", 400, true);

                    CloseDB();
                    return;
                }


                CloseDB();
                // Employees are counted only on the first request. Later counts come from the
                // button handlers.
                if (!IsPostBack)
                {
                    loadAll();
                }

                // loadAll clears this key, so on the initial request it is already null here. The
                // warning can only appear on a postback.
                if (Session["hidInvalid"] != null)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, (string)Session["hidInvalid"]);
                }

                Session["startcount-formindex"] = null;
            }
        }

        /// <summary>
        /// Resets the IRAS session keys, then checks the allowance-deduction tax-line mapping. If
        /// any invalid lines are found, it shows them and stops without counting. Otherwise it
        /// fills lblEmpCount with the employee count for the current company, or with the merged
        /// count across companies.
        /// </summary>
        protected void loadAll()
        {
            CommonAdapter objComm = new CommonAdapter();
            OpenDB();

            Session["success_year_off_assessment"] = null;
            Session["IRAS.EDIT_EMP_NO"] = string.Empty;
            Session["hidInvalid"] = null;
            Session["appendix_type"] = null;
            Session["ir8a_adjustment_type"] = null;


            DataTable dt = new DataTable();
            // Fills dt with the allowance rows whose tax-line mapping is invalid. An empty result
            // means the mapping is valid.
            bResult = objComm.CheckValidAllowanceTextLine(ref DbConn, false, item, ref dt);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            Session["hidInvalid"] = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                string strTaxLineTest = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strTaxLineTest = strTaxLineTest + dt.Rows[i]["IS_TAX"].ToString().Trim() + ", ";
                }
                // Trims the final separator. Example: "A, B, " trims to "A, B," (length 5), and
                // Substring(0, 4) gives "A, B".
                strTaxLineTest = strTaxLineTest.Substring(0, strTaxLineTest.Trim().Length - 1);

                string msg1 = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + strTaxLineTest;

                // Stores the same message in a hidden field so client script can read it.
                this.hidIsValid.Value = "Invalid Tax Line mapping found in Allowance-Deduction Table. Tax Line:" + strTaxLineTest;
                MsgBoxPayroll(this.Page, MessageIcon.Warning, msg1);
                CloseDB();

            }
            else
            {

                // MCO with company ALL merges the employee lists of every company under the
                // current registration number. Otherwise a single GetAllEmployee call uses the
                // company code already in item.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    dt = new DataTable();
                    DataTable dtComp = new DataTable();
                    item.sBatchIndicator = "O";
                    if (!objComm.LoadCompanyByUEN(ref DbConn, false, ref dtComp, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // One list is reused for every company and cleared at the start of each pass.
                    List<DataRow> drColumnNameToRemove = new List<DataRow>();

                    if (dtComp != null && dtComp.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtComp.Rows.Count; i++)
                        {
                            DataTable dt1 = new DataTable();

                            // Points item at this company for GetAllEmployee. After the loop, item
                            // keeps the last company's code.
                            item.sCompanyCode = dtComp.Rows[i]["CODE"].ToString().Trim();

                            if (!objComm.GetAllEmployee(ref DbConn, false, item, ref dt1))
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }

                            // The first company's result schema is cloned into the empty
                            // accumulator, so that Select and Merge below have an EMP_NO column to
                            // work with.
                            if (dt == null || dt.Columns.Count == 0)
                            {
                                dt = dt1.Clone();
                            }

                            //remove the duplicated record on MCO Partition

                            drColumnNameToRemove.Clear();

                            if (dt1 != null && dt1.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dt1.Rows)
                                {
                                    // A row is dropped when its EMP_NO is already in the
                                    // accumulated table. Rows are collected first and removed
                                    // afterwards because removing from dt1.Rows inside this
                                    // foreach would break the enumeration. Example: company A has
                                    // E1 and E2, company B has E2 and E3, so B's E2 is dropped and
                                    // the count is 3. Repeats within a single company's own result
                                    // are not compared against each other.
                                    DataRow[] rows = dt.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                    if (rows.Length > 0)
                                    {
                                        drColumnNameToRemove.Add(dr);

                                    }
                                }

                                if (drColumnNameToRemove.Count > 0)
                                {
                                    foreach (DataRow dr in drColumnNameToRemove)
                                    {
                                        dt1.Rows.Remove(dr);
                                    }
                                }
                                // Commits the removals before the remaining rows are merged.
                                dt1.AcceptChanges();
                            }

                            if (dt1 != null && dt1.Rows.Count > 0)
                                dt.Merge(dt1);
                        }
                    }
                }
                else
                {
                    bResult = objComm.GetAllEmployee(ref DbConn, false, item, ref dt);
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }




                // The label shows the number of distinct merged rows, or 0 when nothing was
                // returned.
                if (dt != null && dt.Rows.Count > 0)
                {
                    lblEmpCount.Text = dt.Rows.Count.ToString();
                }
                else
                {
                    lblEmpCount.Text = "0";
                }

                CloseDB();


            }
        }
        /// <summary>
        /// Reruns the full loadAll, including the session reset and the tax-line validation.
        /// </summary>
        protected void btnShowEmpCount_Click(object sender, EventArgs e)
        {
            loadAll();

        }
        /// <summary>
        /// Recounts employees like loadAll does, but without the session reset or tax-line
        /// validation. Unlike PageLoad, it shows the company code in lblCompanyName.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {

            // ePayrollToken is only non-null here if PageLoad set it earlier in this request.
            if (ePayrollToken != null)
            {
                ePayrollToken = Session["PayrollToken"] as PayrollToken;

                lblUserID.Text = ePayrollToken.SUserId;
                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.SCompanyCode;

                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }
                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;


            }

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            CommonAdapter objComm = new CommonAdapter();
            DataTable dt = new DataTable();
            OpenDB();
            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                // In MCO all-companies mode there is nothing to count without a registration
                // number, so the handler returns and the label keeps its value.
                if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                {
                    return;
                }

                DataTable dt2 = new DataTable();
                if (!objComm.LoadCompanyByUEN(ref DbConn, false, ref dt2, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dt2 != null && dt2.Rows.Count > 0)
                {


                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {

                        // A new removal list is created for each company; removal otherwise
                        // follows loadAll's rule of dropping EMP_NO values already accumulated.
                        List<DataRow> drColumnNameToRemove = new List<DataRow>();
                        DataTable dt1 = new DataTable();

                        item.sCompanyCode = dt2.Rows[i]["CODE"].ToString().Trim();

                        if (!objComm.GetAllEmployee(ref DbConn, false, item, ref dt1))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        if (dt == null || dt.Columns.Count == 0)
                        {
                            dt = dt1.Clone();
                        }

                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt1.Rows)
                            {
                                DataRow[] rows = dt.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                if (rows.Length > 0)
                                {
                                    drColumnNameToRemove.Add(dr);

                                }
                            }

                            if (drColumnNameToRemove.Count > 0)
                            {
                                foreach (DataRow dr in drColumnNameToRemove)
                                {
                                    dt1.Rows.Remove(dr);
                                }
                            }
                            dt1.AcceptChanges();
                        }

                        if (dt1 != null && dt1.Rows.Count > 0)
                            dt.Merge(dt1);
                    }
                }
            }
            else
            {
                bResult = objComm.GetAllEmployee(ref DbConn, false, item, ref dt);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            CloseDB();

            if (dt != null && dt.Rows.Count > 0)
            {
                lblEmpCount.Text = dt.Rows.Count.ToString();
            }
            else
            {
                lblEmpCount.Text = "0";
            }


        }

        /// <summary>
        /// Runs after the selection dialog closes and does nothing until an assessment year is in
        /// session. It refreshes the labels and recounts employees the same way as loadAll. For a
        /// non-MCO specific company it runs the IR8A check again and reloads the page when
        /// bIsInsert comes back true. Finally it shows the period change notice.
        /// </summary>
        protected void btnCloseSelection_Click(object sender, EventArgs e)
        {

            if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == "")
                return;


            if (ePayrollToken != null)
            {
                ePayrollToken = Session["PayrollToken"] as PayrollToken;

                lblUserID.Text = ePayrollToken.SUserId;

                lblCompany.Text = ePayrollToken.SCompanyCode;
                lblCompanyName.Text = ePayrollToken.CountryCode;

                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }
                item.sXquery = ePayrollToken.XQuery;
                item.sCompanyCode = ePayrollToken.SCompanyCode;
            }

            if (PayrollSession.IsMcoVersion == "1")
            {
                // MCO stops here when no company label has been filled.
                if (lblCompany.Text == string.Empty)
                {
                    return;
                }
            }
            else
            {
                lblRcb.Visible = false;
                lblRcbNo.Visible = false;
            }

            lblCompany.Text = ePayrollToken.SCompanyCode;

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            CommonAdapter objComm = new CommonAdapter();
            // This local shadows the field of the same name, so the IR8A check below sets only the
            // local.
            bool bResult = false;
            DataTable dt = new DataTable();
            OpenDB();

            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                {
                    return;
                }

                DataTable dt2 = new DataTable();
                if (!objComm.LoadCompanyByUEN(ref DbConn, false, ref dt2, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {

                        List<DataRow> drColumnNameToRemove = new List<DataRow>();
                        DataTable dt1 = new DataTable();

                        item.sCompanyCode = dt2.Rows[i]["CODE"].ToString().Trim();

                        if (!objComm.GetAllEmployee(ref DbConn, false, item, ref dt1))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        if (dt == null || dt.Columns.Count == 0)
                        {
                            dt = dt1.Clone();
                        }


                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt1.Rows)
                            {
                                DataRow[] rows = dt.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                if (rows.Length > 0)
                                {
                                    drColumnNameToRemove.Add(dr);

                                }
                            }

                            if (drColumnNameToRemove.Count > 0)
                            {
                                foreach (DataRow dr in drColumnNameToRemove)
                                {
                                    dt1.Rows.Remove(dr);
                                }
                            }
                            dt1.AcceptChanges();
                        }

                        if (dt1 != null && dt1.Rows.Count > 0)
                            dt.Merge(dt1);
                    }
                }
            }
            else
            {
                bResult = objComm.GetAllEmployee(ref DbConn, false, item, ref dt);
                if (!bResult)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                lblEmpCount.Text = dt.Rows.Count.ToString();
            }
            else
            {
                lblEmpCount.Text = "0";
            }


            // Only non-MCO with a specific company (not ALL and not empty) checks the IR8A
            // parameters again here.
            if (!item.IsMcoVersion)
            {
                if (ePayrollToken.SCompanyCode != "ALL" && ePayrollToken.SCompanyCode != "")
                {
                    bResult = objComm.CheckIR8AParam(ref DbConn, false, WebUtil.LoginSession.Year, ref bIsInsert);
                    CloseDB();
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    if (bIsInsert)
                    {
                        // Redirects to the same URL as a new request, which ends this response and
                        // runs PageLoad again from the start.
                        Response.Redirect(Request.RawUrl);
                    }

                }
            }

            CloseDB();

            // After a successful assessment-year change, the user is told the period now follows
            // Session["PERIOD"].
            if (Session["success_year_off_assessment"] != null && Session["success_year_off_assessment"].ToString() == "T")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Note: Period will automatically change to " + Session["PERIOD"].ToString() + ".", 420);
            }


        }

        #region Menu Module
        /// <summary>
        /// Builds a single-row module table with code Iras. SORT_NO and CUSTOM_KEY are left null,
        /// and BuildMenu fills in the blank SORT_NO. Because there is one row, BuildMenu's module
        /// loop runs once.
        /// </summary>
        public DataTable GetModules()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("CODE", typeof(System.String)));
            dt.Columns.Add(new DataColumn("MODULE", typeof(System.String)));
            dt.Columns.Add(new DataColumn("VALUE1", typeof(System.String)));
            dt.Columns.Add(new DataColumn("VALUE3", typeof(System.String)));
            dt.Columns.Add(new DataColumn("SORT_NO", typeof(System.String)));
            dt.Columns.Add(new DataColumn("CUSTOM_KEY", typeof(System.String)));

            //Add default row.
            DataRow drdefault = dt.NewRow();
            drdefault["CODE"] = "Iras";
            drdefault["MODULE"] = "Module";
            drdefault["VALUE1"] = "T";
            drdefault["VALUE3"] = "Epayroll";

            dt.Rows.InsertAt(drdefault, 0);
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Returns the HTML for one menu set. For each module row, it fetches header rows (table 0)
        /// and item rows (table 1) through GetMenuPayroll for the given Menu value. It writes a
        /// megamenu div whose left column holds one heading and list per shown header, then an
        /// empty right column, then an empty script element.
        /// </summary>
        public string BuildMenu(string Menu)
        {
            StringBuilder jsScript = new StringBuilder("<script type=\"text/javascript\">");
            StringBuilder sb = new StringBuilder();
            // One Guid per call, embedded as sid in every encrypted item URL this call produces.
            Guid sId = Guid.NewGuid();

            DataTable dtModules = GetModules();

            if (dtModules != null)//Loop Module
            {
                foreach (DataRow dr in dtModules.Rows)
                {
                    // A blank SORT_NO becomes "0" so that sorting has a value. The column is a
                    // string, so sorting is textual.
                    if (dr["SORT_NO"] == DBNull.Value || dr["SORT_NO"].ToString().Trim().Length == 0)
                        dr["SORT_NO"] = "0";
                }
                dtModules.AcceptChanges();

                // Leaves out any eEmployee module row; the Iras row is kept.
                DataView dv = new DataView(dtModules)
                {
                    RowFilter = "CODE <> 'eEmployee'",
                    Sort = "SORT_NO asc"
                };
                dtModules = dv.ToTable();

                // Numbers the megamenu div ids from 1. Each call starts again at 1.
                int i = 1;

                for (int iRow = 0; iRow < dtModules.Rows.Count; iRow++)
                {
                    string cCode = dtModules.Rows[iRow]["CODE"].ToString().Trim();
                    string sCustomKey = dtModules.Rows[iRow]["CUSTOM_KEY"].ToString().Trim();

                    string cAnchor = "megaanchor_" + i.ToString(CultureInfo.InvariantCulture);
                    string cMenu = "megamenu_" + i.ToString(CultureInfo.InvariantCulture);

                    DataSet dsMenu = new DataSet();
                    DataTable dtSystemMenu = new DataTable();
                    DataTable dtUserMenu = new DataTable();

                    IrasMenuAdapter hrsys = new IrasMenuAdapter();
                    dsMenu = hrsys.GetMenuPayroll(Menu);

                    // Works on copies so that adding the Reload column does not change the
                    // adapter's tables.
                    dtSystemMenu = dsMenu.Tables[0].Copy();
                    dtUserMenu = dsMenu.Tables[1].Copy();

                    // Adds the column when the item table lacks it, so that reading Reload below
                    // does not throw; the values are then empty.
                    if (!dtUserMenu.Columns.Contains("Reload"))//Backward compatible
                        dtUserMenu.Columns.Add("Reload");

                    sb.Append("<div id=\"" + cMenu + "\" class=\"megamenu megamenu-border\"><div class=\"megamenu-content\">");

                    //left column
                    sb.Append("\r\t\t");
                    sb.Append("<div class='column-left'>");
                    foreach (DataRow drHG in dtSystemMenu.Rows) //Child
                    {
                        string sHeader = drHG["TEXT"].ToString().Trim();

                        string sVisible = drHG["VISIBLE"].ToString().Trim();
                        // Headers marked N or H, matched case-insensitively, are never rendered.
                        if (sVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }

                        if (sVisible.Equals("H", StringComparison.CurrentCultureIgnoreCase))// For role not match
                        {
                            continue;
                        }

                        // The header appears only if its Role_Id has at least one item with
                        // VISIBLE Y or null. Items with null VISIBLE count toward showing the
                        // header but are skipped below, so such a header can render an empty list.
                        var filterRow = dtUserMenu.Select("Role_Id='" + drHG["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                        if (filterRow.Length == 0)
                        {
                            continue;
                        }

                        //item width
                        if (sHeader == "API Submission")
                            sb.Append("<div class=\"column\" style=\"width: 280px !important;\">");
                        else
                            sb.Append("<div class=\"column\">");

                        sb.Append("\r\t\t");
                        sb.Append("<h3>" + sHeader + "</h3>");
                        sb.Append("\r\t\t");
                        sb.Append("<ul>");
                        sb.Append("\r\t\t\t");

                        foreach (DataRow dr in filterRow) //Detail
                        {
                            if (dr["VISIBLE"].ToString().Trim() != "Y")
                            {
                                continue;
                            }

                            string sItemName = dr["ItemName"].ToString().Trim();
                            string sItemUrl = dr["ItemUrl"].ToString().Trim();

                            string sImgUrl = dr["ImgUrl"].ToString().Trim();
                            string sTag = dr["Tag"].ToString().Trim();
                            string sReload = dr["Reload"].ToString().Trim();

                            //Encrypt QueryString
                            string[] cUrlSplit = sItemUrl.Split('?');
                            // Splits at '?'. When a query string exists, it builds
                            // rawurl=<path>&sid=<guid>&<query> and AES-encrypts it. Example:
                            // Report.aspx?type=A becomes Report.aspx? followed by the encrypted
                            // form of rawurl=Report.aspx&sid=<guid>&type=A. Only the text between
                            // the first and second '?' is carried over.
                            string rawUrl = cUrlSplit[0];
                            if (cUrlSplit.Count() > 1)
                            {
                                string rawQueryString = string.Format("rawurl={0}&sid={1}&{2}"
                                                                        , rawUrl
                                                                        , sId
                                                                        , cUrlSplit[1]);
                                rawQueryString = EncryptUtil.AesEncrypt(rawQueryString);

                                rawUrl = string.Format("{0}?{1}"
                                                        , rawUrl
                                                        , rawQueryString);

                            }

                            // An item named * renders as a horizontal separator instead of a link.
                            if (sItemName == "*") //Separator
                                sb.Append("<li><hr /></li>");
                            else
                                sb.Append("<li " + "style=\"background: url(" + sImgUrl + ") no-repeat;\"" + ">" + "<a" + " id=\"nav-menu-item_" + sTag.Replace(" ", "_").Replace("(", "").Replace(")", "").Replace(".", "_") + "\"" + " ref=\"#\" href=\"" + rawUrl + "\"" + " reload=\"" + sReload + "\">" + sItemName + "</a>" + "</li>");
                            sb.Append("\r\t\t\t");
                        }
                        sb.Append("\r\t\t");
                        sb.Append("</ul>");
                        sb.Append("\n\r\t");
                        sb.Append("</div>");
                        sb.Append("\n");
                    }
                    sb.Append("</div>\n\r");

                    //right column
                    sb.Append("<div class=\"column-right\">");

                    sb.Append("</div>");

                    sb.Append("<div style=\"clear: left;\"></div></div></div>");
                    sb.Append("\n");

                    i++;
                }
            }

            // The script element is closed with no content and appended after the menu HTML.
            jsScript.Append("</script>");

            return sb.AppendLine(jsScript.ToString()).ToString();
        }

        #endregion
    }
}
