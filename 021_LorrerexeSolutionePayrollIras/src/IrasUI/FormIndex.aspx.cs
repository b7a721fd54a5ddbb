/*
 * Lists user-defined records for one record type (A8A, A8B, ADJ or IRREFUND), batch indicator,
 * revision and company, fifteen rows at a time, and sends the user to the matching add or edit
 * page. Page_Load rebuilds the shared CommonClass field item from login and payroll session values
 * on every request, reads the query string to set up the controls, and on first load fills the
 * company and revision dropdowns and binds the grid. Each event handler first calls RefreshItem to
 * copy the dropdown selections into item, then opens the connection and calls BindEmployee.
 * BindEmployee fetches rows, filters them, numbers them and binds one page. Paging state is kept
 * in Session["startcount-formindex"] and in ViewState "rowcount" and "pcount", and GetPage turns
 * that state into the row range to show. Other handlers delete checked rows and write audit
 * entries, create records for employees found in original API submissions, and stream template or
 * log files to the browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Text;
using System.Security.AccessControl;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class FormIndex :IrasBasePage
    {
        /// <summary>
        /// Returns Session["IRAS.BATCH"] as a string, or string.Empty when the key is missing or
        /// holds an empty value, so a caller only needs to compare against string.Empty.
        /// </summary>
        string SESSION_BATCH { get { if (Session["IRAS.BATCH"] != null) { if (Session["IRAS.BATCH"].ToString() != string.Empty) return Session["IRAS.BATCH"].ToString(); } return String.Empty; } }

        /// <summary>
        /// Same pattern for the company code that RefreshItem stores on every request; Page_Load
        /// reads it on first load to restore the earlier dropdown selection.
        /// </summary>
        string SESSION_SelectedCompanyCode { get { if (Session["IRAS.SelectedCompanyCode"] != null) { if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) return Session["IRAS.SelectedCompanyCode"].ToString(); } return String.Empty; } }

        /// <summary>
        /// Total row count after filtering. GetPage reads it back from ViewState["rowcount"], which
        /// BindEmployee writes just before calling GetPage.
        /// </summary>
        int rowcount = 0;
        /// <summary>
        /// Rows per page. MoveRecord and ddlNextPageNo_SelectedIndexChanged set it back to 15
        /// before recomputing the page range.
        /// </summary>
        int psize = 15;  //paging page size
        /// <summary>
        /// pstart and pend are the inclusive, 1-based INCOL bounds of the current page; for
        /// example, startcount 2 with psize 15 gives 16 to 30.
        /// </summary>
        int pstart = 0;
        int pend = 0;
        /// <summary>
        /// Number of pages, rounded up. It is stored in ViewState["pcount"] so that navigation on
        /// the next postback can check its bounds.
        /// </summary>
        int pcount = 0;
        /// <summary>
        /// 1-based current page number, kept across requests in Session["startcount-formindex"].
        /// </summary>
        int startcount = 1;   //paging page start
        /// <summary>
        /// Zero-based copy of startcount, used by MoveRecord to test the "prev" and "next" bounds.
        /// </summary>
        int intCurIndex = 0; //curindex for next/pervious paging
        /// <summary>
        /// Shared parameter object passed to every adapter call. A new page instance is built for
        /// each request, so this object starts empty and must be filled again by Page_Load and
        /// RefreshItem before any handler uses it.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Page_Load runs before the postback event handlers, so every handler sees item already
        /// filled and the dropdowns already restored from posted values.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Temp fix for Year off assessment
            Session["success_year_off_assessment"] = null;
            item.sYear = LoginSession.Year;
            // The year shown and used as iIrasYear is one more than the login year: login year Y
            // gives Y+1.
            item.iIrasYear = Convert.ToInt16(LoginSession.Year) + 1;
            item.sEmpNo = LoginSession.EmpNo;
            item.sCycle = LoginSession.Cycle;
            item.sPeriod = LoginSession.Period;
            // Both strings are parsed with the current culture's date order. The first parses the
            // same either way because day and month are both 1; the second only parses where the
            // day comes before the month.
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            // Period codes are the year followed by a two-digit month: year Y gives "Y01" to
            // "Y12". The next two lines build the same range for year Y-1.
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
            item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            item.sXquery = PayrollSession.XQuery;
            item.sUquery = EMSGlobal.UserQuery();
            item.sUserID = PayrollSession.sUserId;
            lblUserID.Text = PayrollSession.sUserId;
            lblCompany.Text = PayrollSession.sCompanyCode;
            item.sCountryName = PayrollSession.Country;
            // The multi-company mode is on only when the session flag is exactly "1".
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // The registration labels are hidden by default and shown only in the multi-company
            // "ALL" case. In every other case the company dropdown is hidden instead, although it
            // is still filled with one item on first load so that its SelectedValue stays usable.
            lblCompReg.Visible = false;
            lblCompanyRegistration.Visible = false;

            if (item.IsMcoVersion && item.sCompanyCode == "ALL")
            {
                lblCompReg.Visible = true;
                lblCompanyRegistration.Visible = true;
                lblCompanyRegistration.Text = PayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                lblCompanyCode.Visible = false;
                ddlCompanyCodeByRcbNo.Visible = false;
            }


            // An empty query code is shown as "All".
            if (PayrollSession.QueryCode == string.Empty)
            {
                lblQuerySelection.Text = "All";
            }
            else
            {
                lblQuerySelection.Text = PayrollSession.QueryCode;
            }

            lblIrasYear.Text = (Convert.ToInt16(WebUtil.LoginSession.Year) + 1).ToString() + " ";

            lblAssementYear.Text = " " + WebUtil.LoginSession.Year + " ";

            Session["add_new_emp_no"] = null;

            // These appendix and adjustment type keys are changed from null to an empty string.
            // Values that are already set are kept.
            if (Session["appendix_type"] == null) Session["appendix_type"] = string.Empty;
            if (Session["ir8a_adjustment_type"] == null) Session["ir8a_adjustment_type"] = string.Empty;
            if (Session["appendix8B_type"] == null) Session["appendix8B_type"] = string.Empty;

            string sbikmain = "";
            string sir8amain = string.Empty;
            string sParam = string.Empty;

            String[] querydecoded = null;
            if (Request.QueryString["bikmain"] != null) sbikmain = Request.QueryString["bikmain"].ToString();
            if (Request.QueryString["Ir8aMain"] != null) sir8amain = Request.QueryString["Ir8aMain"].ToString();
            if (Request.QueryString["param"] != null) sParam = Request.QueryString["param"].ToString();

            // Values come from Request.QueryString first. Only when all three are empty does the
            // code fall back to the raw "name=value" entries returned by the base page. Each entry
            // is split on '=' and the part after the first '=' is taken, so any text after a
            // second '=' is dropped.
            if (sbikmain == string.Empty && sir8amain == string.Empty && sParam == string.Empty)
            {
                querydecoded = base.RequestQueryStringRaw();
                if (!(querydecoded == null) && querydecoded.Length > 0)
                {
                    for (int intCntQ = 0; intCntQ < querydecoded.Length; intCntQ++)
                    {
                        if (querydecoded[intCntQ].Split('=')[0] == "bikmain")
                            sbikmain = querydecoded[intCntQ].Split('=')[1].ToString();
                        if (querydecoded[intCntQ].Split('=')[0] == "Ir8aMain")
                            sir8amain = querydecoded[intCntQ].Split('=')[1].ToString();
                        if (querydecoded[intCntQ].Split('=')[0] == "param") 
                                sParam = querydecoded[intCntQ].Split('=')[1].ToString();
                    }
                }
            }

            // A value of "Y" clears the matching type key, so the next editor starts without a
            // type left over from earlier.
            if (sbikmain == "Y")
                Session["appendix_type"] = string.Empty;

            if (sir8amain == "Y")
                Session["ir8a_adjustment_type"] = string.Empty;

            // When a param is given, the download controls and the control-type dropdown are
            // hidden first. Each recognised param then turns back on only what it needs; IRREFUND
            // keeps the download hidden and also hides the batch-ID query.
            if (sParam != string.Empty)
            {
                btnDownload.Visible = false;
                lblDownloadGuide.Visible = false;
                ddlControlType.Visible = false;

                if (sParam == "A8A")
                {
                    btnDownload.Visible = true;
                    lblDownloadGuide.Visible = true;
                    legnedEntry.InnerText = "Value In Kind - Appendix 8A";
                    Session["ir8a_adjustment_type"] = string.Empty;
                }

                if (sParam == "ADJ")
                {
                    legnedEntry.InnerText = "IR8A";
                    Session["appendix_type"] = string.Empty;
                    btnDownload.Visible = true;
                    lblDownloadGuide.Visible = true;
                    btnDownload.ToolTip = "Download IR8A Adjustment Template.";
                }

                if (sParam == "A8B") {
                    legnedEntry.InnerText = "Share Option - Appendix 8B";
                    Session["appendix8B_type"] = string.Empty;
                    Session["ir8a_adjustment_type"] = string.Empty;
                    btnDownload.Visible = true;
                    lblDownloadGuide.Visible = true;
                    btnDownload.ToolTip = "Download share option Template.";
                }

                if (sParam == "IRREFUND") {
                    legnedEntry.InnerText = "Refund Info";
                    btnQueryByBatchID.Visible = false;
                    txtBatchID.Visible = false;
                }

                // The param must match an item in ddlControlType. ListControl throws
                // ArgumentOutOfRangeException when SelectedValue is set to a value that is not in
                // its list.
                ddlControlType.SelectedValue = sParam;
                Session["IRAS.EDIT_EMP_NO"] = null;
            }

            // A warning is shown and Add New is disabled on every request while the wage-hide flag
            // is "Y".
            if (PayrollSession.sIsWageHIde == "Y")
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "You do not have access to view due to Hide Wage Query.");
                btnAddNew.Enabled = false;
            }

            // All first-load database work runs inside one OpenDB/CloseDB pair. The company-load
            // failure path closes the connection itself before it returns.
            if (!Page.IsPostBack)
            {
                base.OpenDB();

                // For A8B in multi-company mode, GetCompanyInfo stores the company's registration
                // number in ViewState, and BindEmployee then uses that value for sRCBNo.
                if (sParam == "A8B" && item.IsMcoVersion)
                {
                    GetCompanyInfo();
                }

                // The record type defaults to A8A when no param is given. RefreshItem below then
                // sets it again from ddlControlType.
                item.UDRecordType = sParam == string.Empty ? "A8A" : sParam;
                // The revision picker is only meaningful for the A and R batch indicators.
                // RefreshFilter applies the same rule when the batch indicator changes.
                ddlRevision.Visible = (ddlBatchIndicator.SelectedValue == "A" || ddlBatchIndicator.SelectedValue == "R");                
                lblRevision.Visible = (ddlBatchIndicator.SelectedValue == "A" || ddlBatchIndicator.SelectedValue == "R");

              
                // Bind Company Code
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dt = new DataTable();

                    CommonAdapter _comAdp = new CommonAdapter();
                    // Loads every company that shares the session's registration number. A failed
                    // load shows the connection error and stops loading the page.
                    bool blnRes = _comAdp.LoadCompanyByUEN(ref this.DbConn, false, ref dt, PayrollSession.CompanyRegistrationNumber);

                    if (!blnRes)  {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    if (dt.Rows.Count > 0) {
                        DataColumn dcAdd = dt.Columns.Add("DESC_CODE");
                        // Adds a computed column that shows the second column followed by the
                        // first in brackets; for example, values "X" and "C1" give "X [C1]". A
                        // DataTable bound as a data source is read through its DefaultView, so the
                        // sort also applies to the dropdown.
                        dcAdd.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                        dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dt;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // Restores the company chosen on an earlier visit if it is still in the list,
                    // and otherwise picks the first item. In both branches item takes whatever is
                    // now selected.
                    if (SESSION_SelectedCompanyCode != string.Empty) {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null) {
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;                            
                        }
                        else {
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
                else {
                    // In single-company mode the hidden dropdown holds only the session company,
                    // so code that reads SelectedValue still gets that code.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                // BindRevision must run before RefreshItem, because RefreshItem converts
                // ddlRevision.SelectedValue to a number. BindRevision guarantees that at least "1"
                // is present and selected.
                BindRevision(item);

                //Bind Employee
                RefreshItem();

                // refresh is false here, so the check that an original record exists is skipped on
                // first load.
                BindEmployee(item);
                base.CloseDB();
            }

            base.JqueryConfirmDialog(85);
            // Runs on every request so that the postback handlers that follow see the current
            // selections in item.
            RefreshItem();
        }

        /// <summary>
        /// Looks up the company name and registration number by company code and country. On
        /// success it caches both in ViewState so that later postbacks keep them, sets item, and
        /// returns true. On failure it shows the connection error and returns false.
        /// </summary>
        private bool GetCompanyInfo() {
            ShareOptionAdapter _adpAppd8B = new ShareOptionAdapter();

            string sTmpCmpName = string.Empty;
            string sTmpRocNo = string.Empty;

            bool blnRes = _adpAppd8B.GetCompanyNameAndROCNoByCode(ref DbConn, false, item.sCompanyCode, item.sCountryName, ref sTmpCmpName, ref sTmpRocNo);

            if (!blnRes) {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }
            else {
                ViewState["companyname"] = sTmpCmpName;
                ViewState["rocno"] = sTmpRocNo;
                item.sCompanyName = sTmpCmpName;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

                return true;
            }
        }

        /// <summary>
        /// Fetches the record list and the rows to lock through FormsAdapter.GetUserDefineRecord.
        /// It then filters by name, numbers the rows in INCOL, binds the slice for the current
        /// page, and disables rows whose employee appears in dtAM. Search filters by name when it
        /// is not empty. refresh turns on the original-record check for the A and R batches. Any
        /// adapter failure is thrown with the connection's message instead of being shown in a
        /// message box.
        /// </summary>
        protected void BindEmployee(CommonClass item, string Search = null, bool refresh = false)
        {
            // A registration number cached by GetCompanyInfo takes priority over the session
            // value.
            if( ViewState["rocno"] != null ) item.sRCBNo = ViewState["rocno"].ToString();

            if (item.IsMcoVersion)
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = PayrollSession.sCompanyCode;

            FormsAdapter _adpDT = new FormsAdapter();
            DataTable dt = new DataTable();
            DataTable dtAM = new DataTable();

            // For an A or R batch, the code first queries the original batch ("O", revision 1) and
            // then restores the caller's batch and revision. If that query finds nothing in dtAM,
            // Add New is disabled, an explanation is shown, and the method returns before the grid
            // is rebound.
            if ((item.sBatchIndicator == "A" || item.sBatchIndicator == "R") && refresh)
            {
                string sOldBatch = item.sBatchIndicator;
                int iOldRevision = item.iRevision;
                item.sBatchIndicator = "O";
                item.iRevision = 1;

                bool blnRes = _adpDT.GetUserDefineRecord(ref DbConn, false, item, ref dt, ref dtAM);

                if (!blnRes)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                item.sBatchIndicator = sOldBatch;
                item.iRevision = iOldRevision;

                if (dtAM == null || dtAM.Rows.Count == 0)
                {
                    btnAddNew.Enabled = false;
                    if (sOldBatch == "A")
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Amendment records can only be made after the original has been submitted.\r\nPlease create an Original record.");
                    else if (sOldBatch == "R")
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Revision records can only be made after the original has been submitted.\r\nPlease create an Original record.");

                    return;
                }
            } 

            // The main query runs with the caller's own batch and revision.
            bool blnRes1 = _adpDT.GetUserDefineRecord(ref DbConn, false, item, ref dt, ref dtAM);

            if (!blnRes1)
            {
                throw new Exception(DbConn.ErrMsg);
            }

            // The ADJ grid also keys rows on ID, because btnDelete_Click reads the ID key to build
            // its delete list for ADJ.
            if (item.UDRecordType == "ADJ")
                gvMain.DataKeyNames = new string[] { "EMP_NO", "ID" };

            // Single quotes in the search text are doubled inside the LIKE filter. The match count
            // is checked first because CopyToDataTable throws on an empty sequence, so no match
            // clears the table instead.
            if (Search != null && Search.ToString() != string.Empty)
            {
                if (dt.Select("EMP_NAME LIKE '%" + Search.Replace("'", "''") + "%'").Count() > 0)
                    dt = dt.Select("EMP_NAME LIKE '%" + Search.Replace("'", "''") + "%'").CopyToDataTable();
                else
                    dt.Clear(); 
            }

            //To display the record sequence by using this INCOL column
            DataColumn dc = new DataColumn("INCOL", typeof(int));
            // INCOL numbers the rows 1 to n in their order after filtering, so the page slices
            // follow the filtered order; for example, 20 rows get INCOL 1 to 20.
            dt.Columns.Add(dc);

            int index = 0;
            foreach (DataRow r in dt.Rows)
            {
                index++;
                r["INCOL"] = index;
            }
            
            // Paging
            this.ViewState["rowcount"] = dt.Rows.Count;
            // The row count must be stored in ViewState before GetPage runs, because GetPage reads
            // it from there to compute pcount, pstart and pend.
            GetPage();
            // Paging

            DataRow[] drs = dt.Select("INCOL >=" + pstart.ToString() + " AND INCOL<=" + pend.ToString());

            // With 20 rows on page 2 the slice is INCOL 16 to 20. An empty slice binds null,
            // because CopyToDataTable cannot take an empty array.
            if (drs != null && drs.Length > 0)
            {
                gvMain.DataSource = drs.CopyToDataTable();
                gvMain.DataBind();
            }
            else
            {
                gvMain.DataSource = null;
                gvMain.DataBind();
            }

            // Rows whose EMP_NO key matches an EMPCODE in dtAM get their checkbox and Edit button
            // disabled and their first two cells greyed. Check-all is disabled as soon as one row
            // matches. btnEdit_Click later reads the checkbox's Enabled state as the IsEnable
            // flag.
            if (dtAM != null && dtAM.Rows.Count > 0)
            {
                for (int i = 0; i < gvMain.Rows.Count; i++)
                {
                    string sEmpNo = gvMain.DataKeys[i].Values["EMP_NO"].ToString().Trim();
                    DataRow[] draArr = dtAM.Select("EMPCODE='" + sEmpNo + "'");
                    if (draArr != null && draArr.Length > 0)
                    {
                        ((CheckBox)gvMain.Rows[i].FindControl("chkSelectMain")).Enabled = false;
                        ((Button)gvMain.Rows[i].FindControl("btnEdit")).Enabled = false;

                        gvMain.Rows[i].Cells[0].BackColor = System.Drawing.Color.LightGray;
                        gvMain.Rows[i].Cells[1].BackColor = System.Drawing.Color.LightGray;
                        chkCheckAll.Enabled = false;
                    }
                }
            }
            // Any bind that reaches this point turns Add New back on.
            btnAddNew.Enabled = true;
        }

        /// <summary>
        /// Fills the revision dropdown with 1 to highest+1 so that the next new revision can be
        /// picked; for example, a highest revision of 2 gives "1", "2" and "3". A result of 0
        /// leaves only "1". The method appends items without clearing the list, and it is called
        /// only on first load.
        /// </summary>
        protected void BindRevision(CommonClass item) {

            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            FormsAdapter _adpDT = new FormsAdapter();
            int iCnt = 0;
            DataTable dt = new DataTable();

            bool blnRes = _adpDT.GetHighestRevision(ref this.DbConn, false, item, ref iCnt);

            if (!blnRes) {
                throw new Exception(DbConn.ErrMsg);
            }

            if (iCnt != 0) {
                for (int r = 1; r <= iCnt + 1; r++) {
                    string rev = r.ToString();
                    ddlRevision.Items.Add(new ListItem(rev, rev));
                }
            }

            if (ddlRevision.Items.Count == 0) {
                ddlRevision.Items.Add(new ListItem("1", "1"));
            }

            ddlRevision.SelectedValue = "1";
        }

        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e) {
            
        }

        protected void gvMain_PreRender(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Finds the clicked row through the button's NamingContainer and reads that row's EMP_NO
        /// key. It then sets the session keys for the selected control type and redirects. The URL
        /// carries the data key, while Session["IRAS.EMP_NO"] takes the button's text. A control
        /// type other than the four listed leaves the user on this page.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Session["appendix_type"] = null;
            Session["ir8a_adjustment_type"] = null;

            Button btn = sender as Button;
            GridViewRow grv = (GridViewRow)btn.NamingContainer;
            string sEmpNo = gvMain.DataKeys[grv.RowIndex].Values["EMP_NO"].ToString();
            // "0" when the row was locked by BindEmployee because its employee is in dtAM, and "1"
            // otherwise. Only the A8A editor receives this flag.
            string sbIsEnableToView = ((CheckBox)gvMain.Rows[grv.RowIndex].FindControl("chkSelectMain")).Enabled == true ? "1" : "0";

            if (ddlControlType.SelectedValue == "A8A") 
            {
                Session["appendix_type"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.REVISION"] = ddlRevision.SelectedValue;

                Response.Redirect(string.Format("IRAS_AdditionalRec.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}&IsEnable={3}&revision={4}", Server.UrlEncode(sEmpNo), Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), sbIsEnableToView, Server.UrlEncode(ddlRevision.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "A8B")
            {
                Session["appendix8B_type"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.EMP_NO"] = btn.Text.Trim();

                Response.Redirect(string.Format("IRAS_ShareOption.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}&revision={3}", Server.UrlEncode(sEmpNo), Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "ADJ")
            {
                Session["ir8a_adjustment_type"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.REVISION"] = ddlRevision.SelectedValue;

                Response.Redirect(string.Format("IRAS_IR8AAdjustment_2026.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}&revision={3}", Server.UrlEncode(sEmpNo), Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "IRREFUND")
            {
                Session["IRAS.EMP_NO"] = btn.Text.Trim();
                Session["IRAS.BATCH"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.REVISION"] = ddlRevision.SelectedValue;

                Response.Redirect(string.Format("IRAS_RefundInfo.aspx?batch={0}&ComCode={1}&revision={2}", Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
        }

        /// <summary>
        /// Clears the employee and type keys so that the editor opens empty, then redirects with
        /// the current batch, company and revision. The A8A and ADJ URLs add link=main; A8B omits
        /// it. IRREFUND also stores the batch and revision in Session.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            Session["IRAS.IsEnableToEdit"] = null;
            Session["appendix_type"] = null;
            Session["IRAS.EMP_NO"] = null;
            Session["ir8a_adjustment_type"] = null;

            if (ddlControlType.SelectedValue == "A8A")
            {
                Session["appendix_type"] = ddlBatchIndicator.SelectedValue;
                Response.Redirect(string.Format("IRAS_AdditionalRec.aspx?link={0}&batch={1}&ComCode={2}&revision={3}", Server.UrlEncode("main"), Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "A8B")
            {
                Session["appendix8B_type"] = ddlBatchIndicator.SelectedValue;
                Response.Redirect(string.Format("IRAS_ShareOption.aspx?ComCode={0}&batch={1}&revision={2}", Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "ADJ")
            {
                Session["ir8a_adjustment_type"] = ddlBatchIndicator.SelectedValue;
                Response.Redirect(string.Format("IRAS_IR8AAdjustment_2026.aspx?link={0}&batch={1}&ComCode={2}&revision={3}", Server.UrlEncode("main"), Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "IRREFUND")
            {
                Session["IRAS.BATCH"] = ddlBatchIndicator.SelectedValue;
                Session["IRAS.REVISION"] = ddlRevision.SelectedValue;

                Response.Redirect(string.Format("IRAS_RefundInfo.aspx?batch={0}&ComCode={1}&revision={2}", Server.UrlEncode(ddlBatchIndicator.SelectedValue), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), Server.UrlEncode(ddlRevision.SelectedValue)));
            }
        }

        /// <summary>
        /// Clearing the stored page number makes the rebind after deletion start at page 1.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Session["startcount-formindex"] = null;

            string sIDDeleteList = string.Empty;

            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                CheckBox chk = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                if (chk.Checked)
                {
                    // ADJ rows are identified by their ID data key, and the other types by the
                    // text of the lblCode label.
                    if(item.UDRecordType == "ADJ")
                    {
                        string sID = gvMain.DataKeys[i].Values["ID"].ToString();
                        sIDDeleteList = sIDDeleteList + sID + "','";
                    }
                    else 
                    {
                        Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                        sIDDeleteList = sIDDeleteList + lblCode.Text.Trim() + "','";
                    }
                }
            }

            // Each ID is followed by "','", and the trailing three characters are removed; for
            // example, "A','B','" becomes "A','B". With nothing checked the list stays empty.
            if (sIDDeleteList != string.Empty) sIDDeleteList = sIDDeleteList.Substring(0, sIDDeleteList.Length - 3);

            FormsAdapter _adpForm = new FormsAdapter();
            AuditAdapter _AuditAdop = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, item.sEmpNo);

            if (item.IsMcoVersion)
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sBatchIndicator = ddlBatchIndicator.SelectedValue;

            // Maps the control type to the table name used for both the delete and the audit
            // entries.
            if (ddlControlType.SelectedValue == "A8B")
            {
                item.sTableName = "APPD8B";
            } 
            else if (ddlControlType.SelectedValue == "ADJ") {
                item.sTableName = "IR8A_ADJ"; 
            }
            else if (ddlControlType.SelectedValue == "A8A") {
                item.sTableName = "IRDX8A";
            }
            else if (ddlControlType.SelectedValue == "IRREFUND") {
                item.sTableName = "IRREFUND";
            }
           
            item.sEmployeeList = sIDDeleteList;
            // RefreshItem resets only the selection fields, so the table name and employee list
            // set above are kept.
            RefreshItem();
            base.OpenDB();

            var blnRes = _adpForm.DeleteRecord(ref this.DbConn, false, item);
            // One audit entry is written per ID before the delete result is checked. An empty list
            // splits into a single empty entry, which still produces one audit entry.
            string[] empList = sIDDeleteList.Split(new string[] { "','" }, StringSplitOptions.None); 

            foreach (string _item in empList)
            {
                //Audit Trail
                Audit _AuditData = new Audit();
                _AuditData.NewValue = "EMP_NO - " + _item;
                _AuditData.Description = item.sCompanyCode + " - YEAR : " + item.sYear;
                _AuditData.Operation = "DELETE";
                _AuditData.Otherdesciption = "Delete Form Index - " + ddlControlType.SelectedValue;
                _AuditData.TableName = item.sTableName;               

                InsertAuditTrail(_AuditData, _AuditAdop);
            }
            //Audit Trail

            if (!blnRes)
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                BindEmployee(item); //Refresh
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            }

            base.CloseDB();
        }

        /// <summary>
        /// Chooses the template file by control type, with the xlsx value-in-kind template as the
        /// default. DownloadAttachment writes the file and ends the response itself when the file
        /// exists; a missing file shows a warning instead.
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            string filename = "import_ValueInKind_Template.xlsx";

            if (ddlControlType.SelectedValue == "A8B") filename = "Import_Share_Template.xls";
            else if (ddlControlType.SelectedValue == "ADJ") filename = "Import_IR8AAdjustment_Template.xls";

            bool blnResult = DownloadAttachment(filename);

            if (blnResult)
            {
                Response.End();
            }
            else
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "File not found in Server.");
            }
        }

        /// <summary>
        /// Used when formatting grid dates. It returns an empty string for DBNull, blank text,
        /// DateTime's default value, or a value whose short date string equals "01/01/1900" in the
        /// current culture. Every other value is returned as the culture's short date.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDateTime(value) == default(DateTime) || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return Convert.ToDateTime(value).ToShortDateString();
        }

        /// <summary>
        /// Runs when a filter changes. It binds with refresh set to true, so the A and R batches
        /// are checked for an existing original record.
        /// </summary>
        protected void RefreshFilter(object sender, EventArgs e)
        {
            ddlRevision.Visible = (ddlBatchIndicator.SelectedValue == "A" || ddlBatchIndicator.SelectedValue == "R");
            lblRevision.Visible = (ddlBatchIndicator.SelectedValue == "A" || ddlBatchIndicator.SelectedValue == "R");
            RefreshItem();

            base.OpenDB();
            BindEmployee(item, null, true);
            base.CloseDB();
        }

        /// <summary>
        /// Restores the row count and the current page, then derives the page count and the INCOL
        /// range. It writes startcount back to Session and pcount to ViewState for the next
        /// postback.
        /// </summary>
        protected void GetPage()
        {
            if (this.ViewState["rowcount"] != null)
                rowcount = (int)this.ViewState["rowcount"];

            if (Session["startcount-formindex"] != null)
                startcount = (int)Session["startcount-formindex"];

            // rowcount / psize is already integer division, and one page is added for any
            // remainder; for example, 31 rows gives 2 + 1 = 3 pages. Zero rows gives 0 pages.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
                pcount++;

            // Page 3 gives pstart = 2 * 15 + 1 = 31 and pend = 45.
            pstart = ((startcount - 1) * psize) + 1;
            pend = pstart - 1 + psize;

            Session["startcount-formindex"] = startcount;
            this.ViewState["pcount"] = pcount;
        }

        /// <summary>
        /// Command handler for the navigation buttons. CommandArgument is compared in lower case.
        /// "prev" stops at page 1 and "next" stops at the page count saved by the last bind. Any
        /// other argument leaves the page unchanged. BindEmployee then recomputes the range with
        /// the fresh row count.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            psize = 15;

            if (this.ViewState["pcount"] != null)
                pcount = (int)this.ViewState["pcount"];

            if (Session["startcount-formindex"] != null)
                startcount = (int)Session["startcount-formindex"];

            intCurIndex = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (intCurIndex > 0)
                    {
                        startcount--;
                    }
                    break;
                case "next":
                    if (intCurIndex < pcount - 1)
                    {
                        startcount++;
                    }
                    break;
                case "last":
                    startcount = pcount;
                    break;
            }

            Session["startcount-formindex"] = startcount;
            GetPage();

            RefreshItem();
            base.OpenDB();
            BindEmployee(item);
            base.CloseDB();
        }

        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = 15;
            // The dropdown index is zero-based, so index 0 means page 1.
            startcount = ddlNextPageNo.SelectedIndex + 1;   //- match the index of items which start with zero index.
            Session["startcount-formindex"] = startcount;
            GetPage();

            RefreshItem();
            base.OpenDB();
            BindEmployee(item);
            base.CloseDB();
        }

        /// <summary>
        /// PageIndex records the current page only for the selection and button logic below; the
        /// grid itself holds just one slice. With no rows, all four navigation buttons are disabled
        /// and the page dropdown is left as it was.
        /// </summary>
        protected void gvMain_DataBound(object sender, EventArgs e)
        {
            gvMain.PageIndex = startcount - 1;
            if (gvMain.Rows.Count == 0)
            {   //no records found
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
                btnNextNPO.Enabled = false;
                btnLastNPO.Enabled = false;
            }
            else
            {
                ddlNextPageNo.Enabled = true;

                if (ddlNextPageNo != null)
                {
                    if (this.ViewState["pcount"] != null)
                        pcount = (int)this.ViewState["pcount"];

                    ddlNextPageNo.Items.Clear();

                    // The page list is rebuilt with the values 1 to pcount, and the current page
                    // is selected. Inside this loop the name item refers to the ListItem, not the
                    // shared CommonClass field.
                    for (int page = 0; page < pcount; page++)
                    {
                        int page_no = page + 1;
                        ListItem item = new ListItem(page_no.ToString(), page_no.ToString());
                        ddlNextPageNo.Items.Add(item);
                        if (page == gvMain.PageIndex)
                            item.Selected = true;
                    }
                }

                if (lblPageCount != null)
                    lblPageCount.Text = pcount.ToString();

                btnPreviousNPO.Enabled = true;
                btnFirstNPO.Enabled = true;
                btnNextNPO.Enabled = true;
                btnLastNPO.Enabled = true;

                // A single page disables all four navigation buttons. The first page disables
                // First and Previous, and the last page disables Next and Last.
                if (ddlNextPageNo.Items.Count == 1)
                {
                    btnPreviousNPO.Enabled = false;
                    btnFirstNPO.Enabled = false;
                    btnNextNPO.Enabled = false;
                    btnLastNPO.Enabled = false;
                }
                else
                {
                    if (gvMain.PageIndex == 0)
                    {
                        btnPreviousNPO.Enabled = false;
                        btnFirstNPO.Enabled = false;
                        btnLastNPO.Enabled = true;
                        btnNextNPO.Enabled = true;
                    }

                    if ((gvMain.PageIndex + 1) == pcount)
                    {
                        btnPreviousNPO.Enabled = true;
                        btnFirstNPO.Enabled = true;
                        btnLastNPO.Enabled = false;
                        btnNextNPO.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// A new search starts again from page 1 and filters the list by name.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            Session["startcount-formindex"] = null;
            string sSearch = txtSearch.Text.Trim();
            RefreshItem();

            base.OpenDB();
            BindEmployee(item, sSearch);
            base.CloseDB();
        }

        /// <summary>
        /// Copies the current dropdown selections into item. The revision must be a non-empty
        /// number, which BindRevision guarantees. The company code is saved to Session so that the
        /// next first load can restore it.
        /// </summary>
        private void RefreshItem()
        {
            item.UDRecordType = ddlControlType.SelectedValue;
            item.sBatchIndicator = ddlBatchIndicator.SelectedValue;
            item.iRevision = Convert.ToInt16(ddlRevision.SelectedValue);

            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
        }

        protected void btnQueryByBatchID_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            EMSGlobal _adp = new EMSGlobal();
            // Finds the distinct employees of the selected company that appear in detail rows
            // whose header has DOCUMENT_IND 'O'. Single quotes in the company code are doubled.
            string sqry = "SELECT DISTINCT EMPCODE FROM IRASAPI_DTL WHERE RECORDID IN (SELECT RECORDID FROM IRASAPI WHERE DOCUMENT_IND = 'O') AND EXISTS (SELECT 1 FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = IRASAPI_DTL.EMPCODE AND COMPANY_CODE = '" + ddlCompanyCodeByRcbNo.SelectedValue.Replace("'", "''") + "')";
            DataTable dt = new DataTable();

            StringBuilder _bldr = new StringBuilder();

            // item is assigned to basePageItem before the per-employee GenerateRevisedRecord calls
            // below.
            basePageItem = item;

            if (!DbConn.FillTable(sqry, false, ref dt))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
            }
            else {
                try {

                    if (dt == null || dt.Rows.Count == 0)
                    {
                        //No Employee Found
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "No Employee found.");
                        return;
                    }

                    // LsRemainCompanyNumber starts as a copy of all the codes. Each employee that
                    // already has records is removed from it, so only the rest get records
                    // created.
                    List<string> LsCompanyNumber = (from s in dt.AsEnumerable() select s["EMPCODE"].ToString().Trim()).ToList();
                    List<string> LsRemainCompanyNumber = new List<string>(LsCompanyNumber);

                    // Codes are joined with "','"; for example, E1 and E2 give "E1','E2".
                    string separatedValues = string.Join("','", LsCompanyNumber);

                    FormsAdapter _adpForm = new FormsAdapter();
                    dt = new DataTable();

                    DbConn.dbDataSet.Tables.Clear();

                    DataTable IrasApiTableCopy = new DataTable();

                    bool blnRes = _adpForm.CheckIfQueryRecordExists(ref this.DbConn, false, separatedValues, LoginSession.Year, ddlBatchIndicator.SelectedValue, Convert.ToInt16(ddlRevision.SelectedValue), ddlCompanyCodeByRcbNo.SelectedValue, ref dt);

                    if (!blnRes)
                    {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    }

                    if (dt.Rows.Count > 0)
                    {
                        _bldr.AppendLine("Not insert employee :");
                        _bldr.AppendLine("=====================");
                    }

                    // Each returned employee is logged with a tag for every flag equal to "1"; for
                    // example, only Appendix8a set gives "Employee (E1) have [Appendix8a]
                    // records".
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string sEmpNo = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        string sAppd8b = dt.Rows[i]["Appendix8b"].ToString() == "1" ? "[Appendix8b]" : "";
                        string sApp8a = dt.Rows[i]["Appendix8a"].ToString() == "1" ? "[Appendix8a]" : "";
                        string sIR8a = dt.Rows[i]["Ir8a"].ToString() == "1" ? "[Ir8a]" : "";

                        LsRemainCompanyNumber.Remove(sEmpNo);

                        _bldr.AppendLine("Employee (" + sEmpNo + ") have " + sApp8a + " " + sAppd8b + " " + sIR8a + " records");
                    }
                    if (LsRemainCompanyNumber.Count > 0)
                    {
                        _bldr.AppendLine("Generated employee record");
                        _bldr.AppendLine("=========================");
                    }

                    foreach (string _EmpNo in LsRemainCompanyNumber)
                    {
                        // A non-empty result from GenerateRevisedRecord is added to the log under
                        // the employee's code.
                        string sResult = GenerateRevisedRecord(_EmpNo, ddlCompanyCodeByRcbNo.SelectedValue, Convert.ToInt16(ddlRevision.SelectedValue), ddlBatchIndicator.SelectedValue, item.sYear);
                        if (!string.IsNullOrEmpty(sResult))
                        {
                            _bldr.AppendLine("Employee (" + _EmpNo + ") : ");
                            _bldr.AppendLine(sResult);
                        }
                    }

                    // The log built above is saved through LogAutoGenerateRecord and then sent
                    // through DownloadAttachment, which ends the response when the file exists.
                    string LogFileName = LogAutoGenerateRecord(_bldr);
                    bool blnResult = DownloadAttachment(LogFileName);

                    if (!blnResult)
                    {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "File not found in Server.");
                        return;
                    }

                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Done");
                }
                catch (Exception ex)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message);
                }
                base.CloseDB();
            }
        }

        /// <summary>
        /// Resolves the file under ../IrasTemplate relative to this page. When the file is missing,
        /// it returns false and leaves the response untouched. When the file exists, it sends it as
        /// an attachment and calls Response.End, which stops further page processing.
        /// </summary>
        public bool DownloadAttachment(string filename)
        {
            string path = Server.MapPath("../IrasTemplate/" + filename);
            System.IO.FileInfo fileTarget = new System.IO.FileInfo(path);

            if (fileTarget.Exists)
            {
                // The content type is set to the file's extension; for example, ".xlsx".
                Response.ContentType = Path.GetExtension(filename);

                //***This lines help you to save Excel File directly 
                Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(fileTarget.Name));
                // Clear discards the page output buffered so far but keeps the header just added,
                // so the response body holds only the file.
                Response.Clear();
                Response.WriteFile(fileTarget.FullName);

                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "File Download Completed"); 

                Response.End();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
