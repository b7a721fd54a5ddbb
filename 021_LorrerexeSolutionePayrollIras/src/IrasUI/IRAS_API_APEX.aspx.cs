/*
 * Sets up an IRAS API page on load, in one of two modes chosen by the "param" value: "V" and "C"
 * show the generate, validate and submit controls, and any other value shows only the submitted
 * records. Page_Load fills the shared item object from session data and tokens: company, user,
 * year and period range. On the first request it also does the one-off work: it fills the company
 * list, looks up the submitter ID, loads the API data, checks for supplementary records and clears
 * the session totals. A company code of "ALL" stops all of this with a redirect. Database calls
 * are always wrapped in OpenDB and CloseDB pairs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.WebUtil.DataGridUtil;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Both tokens are read again from session on each request, so they only hold values for
        /// the current request.
        /// </summary>
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;

        protected HtmlForm form1;
        protected ScriptManager scriptmanger1;
        protected UpdatePanel updatepanel1;
        protected HtmlInputHidden TokenValue;
        protected Label lblHeader;
        protected DropDownList ddlCompanyCodeByRcbNo;
        protected Label lblIdOfPerson;
        protected TextBox txtIR8A;
        protected TextBox txtIR8S;
        protected TextBox txtAppendix8A;
        protected TextBox txtAppendix8B;
        protected TextBox txtSupp;
        protected HtmlGenericControl tableSubmittedBatch;
        protected HtmlGenericControl fieldGenerate;
        protected HtmlTable tableBatch;
        protected CheckBox chkIsNegative;
        protected DropDownList ddlNameofCpf;
        protected LinkButton btnDetailMessage;
        protected HtmlTable table1;
        protected HtmlTable tableGenerate;
        protected Label lblCountExpired;
        protected Button btnLoadCallBack;

        /// <summary>
        /// Returns the stored company code, or string.Empty when the session entry is missing or
        /// empty, so it never returns null and callers compare it with string.Empty.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";
            Session["success_year_off_assessment"] = null;

            // A "param" value in the query string wins; otherwise RequestQueryString() supplies
            // it. Both item.sPARAM and ApiType always get the same value.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
                ApiType = Request.QueryString["param"];
            }
            else
            {
                item.sPARAM = RequestQueryString();
                ApiType = item.sPARAM;
            }
            string sUserIC = string.Empty;

            if (!IsPostBack)
            {
                // A null or unknown ApiType falls to the else branch and shows the
                // submitted-records view.
                if (ApiType == "V" || ApiType == "C")
                {
                     lblHeader.Text = "IRAS API - Generate,Validate & Submit";
                    fieldGenerate.Visible = true;
                    tableBatch.Visible = true;
                    tableGenerate.Visible = true;
                    lblTotalCount.Visible = true;
                    tableSubmittedBatch.Visible = false;
                    // "C" hides the person ID input and enables btnCorPass; "V" shows the ID input
                    // and disables btnCorPass.
                    if (ApiType == "C")
                    {
                        txtUserIC.Visible = false;
                        lblIdOfPerson.Visible = false;
                        btnCorPass.Enabled = true;
                    }
                    else
                    {
                        txtUserIC.Visible = true;
                        lblIdOfPerson.Visible = true;
                        btnCorPass.Enabled = false;
                    }
                    // The proxy fieldset stays visible only when hidProxyUrl holds exactly "T".
                    if (hidProxyUrl.Value != "T")
                        fieldProxy.Visible = false;
                    else
                        fieldProxy.Visible = true;
                }
                else
                {
                    lblHeader.Text = "IRAS API - Submitted Records";
                    fieldGenerate.Visible = false;
                    tableBatch.Visible = false;
                    tableGenerate.Visible = false;
                    lblTotalCount.Visible = false;
                    tableSubmittedBatch.Visible = true;
                    fieldProxy.Visible = false;
                    chkA8A.Enabled = false;
                    chkA8B.Enabled = false;
                    chkIR8S.Enabled = false;
                    chkIR8A.Enabled = false;
                    chkSupp.Enabled = false;
                }
            }

            // This is only a starting value; GetNricFromCompaniesForAPIsubmission may overwrite it
            // through its ref argument.
            if (Session["iras_api_submission_ic"] != null)
                sUserIC = Session["iras_api_submission_ic"].ToString().Trim();

            // The flag is true only when the session value is exactly "1".
            item.IsMcoVersion = (PayrollSession.IsMcoVersion == "1" ? true : false);

            if (!IsPostBack)
            {
                //Label Count Expire
                lblCountExpired.Text = "";
                CommonAdapter adt = new CommonAdapter();
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                item.sCompanyCode = PayrollSession.sCompanyCode;
                Session["CheckList"] = null;

                OpenDB();

                chkExclude21.Checked = true;

                // Companies sharing the registration number are loaded only in this mode with
                // "ALL" selected; otherwise the current company code becomes the list's single
                // item.
                if ( item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dt = new DataTable();

                    if (!adt.LoadCompanyByUEN(ref DbConn, false, ref dt, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // The computed column joins column 1 and column 0, so a row with
                            // "Alpha" and "A01" shows "Alpha [A01]". The sort takes effect because
                            // binding a DataTable goes through its DefaultView. Both are skipped
                            // when no rows come back.
                            DataColumn desc_code = dt.Columns.Add("DESC_CODE");
                            desc_code.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                            dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                        }
                    }


                    ddlCompanyCodeByRcbNo.DataSource = dt;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // A company chosen earlier is restored if it is still in the list; otherwise
                    // the first item is used. Either way, item.sCompanyCode follows the dropdown.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                        {
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        }
                        else
                        {
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
                else
                {
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                // On failure the error is shown, the connection is closed and Page_Load returns
                // early, so none of the token or period setup below runs.
                if (!adt.GetNricFromCompaniesForAPIsubmission(ref DbConn, false, item, ref sUserIC))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                CloseDB();

                GetApiData();


                // The code is upper-cased, trimmed and suffixed, so " abc" becomes "ABC_".
                sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";

                itemIR8.YEAR = ((LoginToken)Session["LoginToken"]).Year;
                itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                itemIR8.LOGIN_COUNTRY = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();

                txtUserIC.Text = sUserIC;
                // A "Y" param hides the person ID input again after the mode setup above.
                if (item.sPARAM == "Y")
                {
                    lblIdOfPerson.Visible = false;
                    txtUserIC.Visible = false;
                }
            }

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            if (!IsPostBack)
            {
                // The negative-amendment box appears only when the setting is "1"; otherwise it is
                // also unchecked, so it carries no checked state while hidden.
                if (PayrollSession.Iras_negative_amend == "1")
                {
                    chkIsNegative.Visible = true;
                }
                else
                {
                    chkIsNegative.Visible = false;
                    chkIsNegative.Checked = false;
                }
            }

            // From here the item fields are rebuilt on every request, postbacks included.
            item.sProfileCode = PayrollSession.sCompanyProfileCode;

            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one: for year Y, iIrasYear is Y+1.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The year's first and last days are built from the numeric year, independent of
                // the thread culture.
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), 1, 1);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), 12, 31);
                // Periods are year plus two-digit month, so year Y gives "Y01" to "Y12", and the
                // previous year gives the same range one year earlier.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;

                item.sUserID = ePayrollToken.SUserId;
                // The employee number is used as the user ID when the token has none.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                // In this mode the company is taken from the dropdown, so a user's new selection
                // on postback reaches item; otherwise the token's company is used.
                if (item.IsMcoVersion)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                }
                else
                    item.sCompanyCode = ePayrollToken.SCompanyCode;

                item.sCountryName = ePayrollToken.Country; 

                // Only "SINGAPORE" sets a currency code ("SGD"); any other country leaves
                // sCountryCode unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            // The check is case-insensitive. When it matches, the user is sent to the company
            // access page and the rest of the load is skipped.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                MsgBox.PromptAndRedirectToParent(this.Page, "Please select the company", "../../CompanySetup/CompanyAccessRight.aspx");
            }
            else
            {
                item.sUquery = adtEG.EmsGlobalQuery();

                if (!IsPostBack)
                {
                    // On the first request the zeroize list and every per-form total are cleared,
                    // so totals from an earlier visit are not reused.
                    ZerorizeList = string.Empty;
                    //Clear up session
                    Session["total_ir8a"] = null;
                    Session["total_a8a"] = null;
                    Session["total_8s"] = null;
                    Session["total_8asupp"] = null;
                    Session["total_8b"] = null;
                    Session["total_a8a_p"] = null;
                }

                if (!IsPostBack)
                {
                    OpenDB();
                    CommonAdapter adapter = new CommonAdapter();

                    if (item.IsMcoVersion)
                    {
                        // The supplementary check goes by registration number and year in this
                        // mode and by year alone otherwise; IsSupp is filled through ref.
                        bResult = adapter.CheckSupplementaryByRCB(ref DbConn, true, item.sRCBNo, item.sYear, ref IsSupp);

                    }
                    else
                    {
                        bResult = adapter.CheckSupplementary(ref DbConn, true, item.sYear, ref IsSupp);
                    }

                    // A failed check only raises a warning; loading goes on with whatever IsSupp
                    // holds.
                    if (!bResult)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
                    }

                    CloseDB();
                    adapter = null;

                    Session["is_supp"] = this.IsSupp;

                    // The supplementary box is checked and enabled only when IsSupp, trimmed, is
                    // "T"; any other value unchecks and locks it.
                    if (IsSupp.Trim() != "T")
                    {
                        chkSupp.Checked = false;
                        chkSupp.Enabled = false;
                    }
                    else
                    {
                        chkSupp.Checked = true;
                        chkSupp.Enabled = true;
                    }
                }

                // This runs on every request, so the three action buttons stay disabled on
                // postbacks while wages are hidden.
                if (ePayrollToken.SIsWageHIde == "Y")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.");
                    btnGenerate.Enabled = false;
                    btnValidate.Enabled = false;
                    btnSubmit.Enabled = false;
                }

                // The dialog scripts are registered again on every request, including postbacks.
                JqueryConfirmDialog(MessageIcon.Warning, 300);
                JqueryAlertBox(MessageIcon.Warning, "AlertUserToNotAllowed");
                JqueryAlertBox(MessageIcon.Info, "AlertCorpassInfo");

                if (hidIsProduction.Value == "P")
                {
                    if (!IsPostBack)
                    {
                        // Formatting and parsing back drops the time of day, so only dates are
                        // compared. For year Y the limit is 5 January of Y+1, and the day itself
                        // counts, so submit is disabled up to and including that day.
                        if (Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.iIrasYear.ToString() + "-01-05"))
                        {
                            btnSubmit.Enabled = false;
                        }
                    }
                }
            }
        }
    }
}
