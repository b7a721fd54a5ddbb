/*
 * Lists per-employee IRAS records of one record type, such as IR21, original or amended Appendix
 * 8A, the two share option appendices or IR8A adjustments, for the chosen company, and lets the
 * user page, search, delete or open them. Page_Load rebuilds the shared CommonClass parameter
 * object on every request from session, login and query-string values. Event handlers then
 * overwrite its record type and company code from the dropdowns and call BindEmployee between
 * OpenDB and CloseDB. Paging state is held outside the page instance: the current page number is
 * in Session["startcount-formindex"], and row and page counts are in ViewState. Edit and add
 * actions store the record type and batch in session before redirecting, so a later Page_Load can
 * restore the record type.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web.Services;
using System.Xml.Serialization;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class FormIndexIr21 : EPayrollBasePage
    {
        /// <summary>
        /// Per-request working values only, because a new page instance is created for each
        /// request; GetPage and MoveRecord reload them from ViewState and Session before use.
        /// </summary>
        int rowcount = 0;
        int psize = 15; // 数据显示15笔记录一页
        int pstart = 0; //读取数据的开始页
        int pend = 0; //读取数据的结束页
        int pcount = 0; //取得页数
        int startcount = 1; //从GRIDVIEW读取点击的PAGENUMBER
        int intCurIndex = 0;
        /// <summary>
        /// Parameter object passed to every adapter call; it is filled in Page_Load on each
        /// request, including postbacks, before any event handler runs.
        /// </summary>
        CommonClass item = new CommonClass();

        #region SESSION PROPERTIES
        /// <summary>
        /// Treats a missing session entry and an empty one alike and returns an empty string for
        /// both.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty) return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Last company picked in the company dropdown, written by the company, paging and search
        /// handlers and read on first load to restore the selection.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Runs before every event handler, so all values put into item here are the defaults that
        /// the handlers start from.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string param = string.Empty;

            Session["success_year_off_assessment"] = null;
            // PERIOD is read as a yyyyMM string whose first four characters are the year, e.g.
            // "202403" gives sYear "2024" and iIrasYear 2024; the login fallback below instead
            // sets iIrasYear to the login year plus one.
            if (Session["PERIOD"] != null)
            {
                item.sYear = Session["PERIOD"].ToString().Substring(0, 4);
                item.iIrasYear = Convert.ToInt32(item.sYear);
                item.sPeriod = Session["PERIOD"].ToString();
            }
            else
            {
                item.sYear = Lorrerex.WebUtil.LoginSession.Year;
                item.iIrasYear = Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1;
                item.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
            }
            item.sEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;
            item.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;

            // Appending "01" makes the first day of the period, e.g. "202403" gives 1 March 2024
            // and dToDate 31 March 2024; ParseExact throws a FormatException if the period is not
            // exactly six digits.
            item.dFromDate = DateTime.ParseExact(item.sPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            item.dToDate = item.dFromDate.AddMonths(1).AddDays(-1);
            // Whole-year period range and the one for the year before, e.g. year "2024" gives
            // "202401" to "202412" and "202301" to "202312".
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
            item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

            item.sCompanyCode = PayrollSession.sCompanyCode;
            item.sXquery = PayrollSession.XQuery;
            item.sUquery = EMSGlobal.UserQuery();
            lblUserID.Text = PayrollSession.sUserId;
            lblCompany.Text = PayrollSession.sCompanyCode;
            item.sCountryName = PayrollSession.Country;
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;
            lblCompReg.Visible = false;
            lblCompanyRegistration.Visible = false;
            // Only an MCO login with company "ALL" shows the registration number and the company
            // dropdown; otherwise the dropdown stays hidden but still holds the single company
            // code inserted on first load.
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
            if (PayrollSession.QueryCode == string.Empty)
            {
                lblQuerySelection.Text = "All";
            }
            else
            {
                lblQuerySelection.Text = PayrollSession.QueryCode;
            }
            // The IRAS year label shows the login year plus one and the assessment year label
            // shows the login year itself, e.g. login year 2023 shows "2024 " and " 2023 ".
            lblIrasYear.Text = (Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year) + 1).ToString() + " ";
            lblAssementYear.Text = " " + Lorrerex.WebUtil.LoginSession.Year + " ";

            Session["add_new_emp_no"] = null;
            if (Session["appendix_type"] == null) Session["appendix_type"] = string.Empty;
            if (Session["ir8a_adjustment_type"] == null) Session["ir8a_adjustment_type"] = string.Empty;

            string Ir21 = "";
            string IR8A = string.Empty;
            string[] reqParam = null;
            // Record type flags come from the normal query string first; the raw query string is
            // read only when all three are empty.
            if (Request.QueryString["bikmain"] != null) Ir21 = Request.QueryString["bikmain"].ToString();
            if (Request.QueryString["Ir8aMain"] != null) IR8A = Request.QueryString["Ir8aMain"].ToString();
            if (Request.QueryString["param"] != null) param = Request.QueryString["param"].ToString();

            if (Ir21 == string.Empty && IR8A == string.Empty && param == string.Empty)
            {
                reqParam = RequestQueryStringRaw();
                if (reqParam != null && reqParam.Length > 0)
                {
                    for (int i = 0; i < reqParam.Length; i++)
                    {
                        // Each raw entry is treated as key=value and only these three keys are
                        // picked up.
                        if (reqParam[i].Split('=')[0] == "bikmain") Ir21 = reqParam[i].Split('=')[1].ToString();
                        if (reqParam[i].Split('=')[0] == "Ir8aMain") IR8A = reqParam[i].Split('=')[1].ToString();
                        if (reqParam[i].Split('=')[0] == "param") param = reqParam[i].Split('=')[1].ToString();
                    }
                }
            }

            // A "Y" flag clears the stored type, so the page does not fall back to the type kept
            // from an earlier edit.
            if (Ir21 == "Y") Session["appendix_type"] = "";
            if (IR8A == "Y") Session["ir8a_adjustment_type"] = "";
            // When no type came in the request, the type stored by the edit and add handlers
            // before their redirect is used, so returning to this page shows the same record type.
            if (param == string.Empty && Session["appendix_type"] != null) param = Session["appendix_type"].ToString();

            if (param != string.Empty)
            {
                // A stored "O" or "A" overrides any param value; "A" also shows the template
                // download button.
                if (Session["appendix_type"].ToString() == "O") param = "O";
                if (Session["appendix_type"].ToString() == "A")
                {
                    btnDownload.Visible = true;
                    param = "A";
                }
                if (param == "IR21")
                {
                    legnedEntry.InnerText = "IR21 Record";
                }
                if (param == "IR8A" || param == "O" || param == "A")
                {
                    if (param == "O") legnedEntry.InnerText = "Original - Appendix 8A Record";
                    if (param == "A") legnedEntry.InnerText = "Ammendment - Appendix 8A Record";
                }
                if (param == "APPDX2")
                {
                    legnedEntry.InnerText = "Share Option 1";
                }
                if (param == "APPDX3")
                {
                    legnedEntry.InnerText = "Share Option 2";
                }
                // Set only on first load so that on a postback the user's own dropdown choice is
                // not overwritten.
                if (!Page.IsPostBack && ddlControlType.Items.FindByValue(param) != null)
                    ddlControlType.SelectedValue = param;
                item.UDRecordType = param;
                Session["IR21.EDIT_EMP_NO"] = null;
            }

            // With wages hidden, a warning is shown and adding records is disabled, but the list
            // still binds below.
            if (PayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have access to view due to Hide Wage Query." + "");
                btnAddNew.Enabled = false;
            }

            // Final record type for this request; an empty param means "A8A", and each handler
            // replaces it again with the dropdown value.
            item.UDRecordType = param == string.Empty ? "A8A" : param;

            // Company list and first grid bind happen once; after that only the handlers rebind
            // the grid.
            if (!Page.IsPostBack)
            {
                OpenDB();
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dt = new DataTable();
                    CommonAdapter adapter = new CommonAdapter();
                    // On failure the error is shown and the connection closed before returning, so
                    // the grid is left unbound.
                    if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref dt, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // Computed display column "name [code]" built from the second and first
                        // columns, e.g. "Alpha" and "A01" give "Alpha [A01]"; the sort is set on
                        // DefaultView, which is what a bound DataTable shows.
                        DataColumn column = dt.Columns.Add("DESC_CODE");
                        column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                        dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dt;
                    ddlCompanyCodeByRcbNo.DataBind();
                    // Restores the company chosen earlier in this session if it is still listed,
                    // otherwise the first entry; item then follows whatever ends up selected.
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
                    // Non-MCO path puts the session company in as the only entry, so the handlers
                    // that read SelectedValue still get the right code.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }
                BindEmployee(item);
                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Looks up the company name and ROC number, keeps them in ViewState where BindEmployee
        /// reads "rocno" back, and returns false after showing the database error.
        /// </summary>
        private bool GetCompanyInfo()
        {
            ShareOptionAdapter adapter = new ShareOptionAdapter();
            string companyname = string.Empty;
            string companyrocno = string.Empty;

            bool isSuccess = adapter.GetCompanyNameAndROCNoByCode(ref DbConn, false,
                                                                  item.sCompanyCode
                                                                , item.sCountryName
                                                                , ref companyname
                                                                , ref companyrocno
                                                                );
            if (!isSuccess)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);

                return false;
            }
            this.ViewState["companyname"] = companyname;
            this.ViewState["rocno"] = companyrocno;
            item.sCompanyName = companyname;
            // The registration number in item comes from the session, not from the ROC number just
            // fetched.
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            return true;
        }

        /// <summary>
        /// Needs an open connection, which every caller opens with OpenDB first; a failed load
        /// throws instead of showing a message box. dt holds the records to list and dtTemp the
        /// employee codes whose rows must not be selectable.
        /// </summary>
        protected void BindEmployee(CommonClass item, string Search = null)
        {
            if (this.ViewState["rocno"] != null) item.sRCBNo = this.ViewState["rocno"].ToString();
            // For MCO the dropdown decides the company, so any company code set by the caller is
            // replaced here.
            if (item.IsMcoVersion) item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else item.sCompanyCode = PayrollSession.sCompanyCode;
            CommonAdapter adapter = new CommonAdapter();
            DataTable dt = new DataTable();
            DataTable dtTemp = new DataTable();

            bool isSuccess = adapter.GetUserDefineRecord(ref DbConn, false, item, ref dt, ref dtTemp);
            if (!isSuccess)
            {
                throw new Exception(DbConn.ErrMsg);
            }
            // Adjustment rows are keyed by EMP_NO and ID because delete uses the ID key for these
            // types; other types keep the grid's existing keys, which must contain EMP_NO for the
            // lines below and btnEdit.
            if (item.UDRecordType == "ADJ_O" || item.UDRecordType == "ADJ_A" || item.UDRecordType == "ADJ_A2")
                gvMain.DataKeyNames = new String[] { "EMP_NO", "ID" };

            if (Search != null && Search.ToString() != string.Empty)
            {
                // Matches employee numbers containing the search text, with single quotes doubled
                // for the filter syntax, e.g. "O'N" becomes "O''N"; with no match an empty clone
                // keeps the columns so binding still works.
                DataRow[] searchRows = dt.Select("EMP_NO LIKE '%" + Search.Replace("'", "''") + "%'");
                dt = searchRows.Length > 0 ? searchRows.CopyToDataTable() : dt.Clone();
            }

            // Numbers the rows 1 to n in their current order so one page can be cut out by range
            // below.
            DataColumn dcMainIncol = new DataColumn("INCOL", typeof(Int32));
            dt.Columns.Add(dcMainIncol);
            Int32 intRowNum = 0;
            foreach (DataRow dr in dt.Rows)
            {
                intRowNum++;
                dr["INCOL"] = intRowNum;
            }

            // Row count goes to ViewState before GetPage, which derives the page range from it,
            // e.g. 40 rows on page 3 give INCOL 31 to 45, so rows 31 to 40 are shown.
            this.ViewState["rowcount"] = dt.Rows.Count;
            GetPage();
            DataRow[] resultMain = dt.Select("INCOL >=" + pstart.ToString() + " AND INCOL<=" + pend.ToString());
            if (resultMain != null && resultMain.Length > 0)
            {
                gvMain.DataSource = resultMain.CopyToDataTable<DataRow>();
                gvMain.DataBind();
            }
            else
            {
                gvMain.DataSource = null;
                gvMain.DataBind();
            }

            #region DISABLE CHOOSE
            // Rows whose employee appears in dtTemp get their checkbox disabled and first cell
            // greyed, and a single such row disables the check-all box; only rows on the current
            // page are checked.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                for (int i = 0; i < gvMain.Rows.Count; i++)
                {
                    string empNo = gvMain.DataKeys[i].Values["EMP_NO"].ToString().Trim();
                    DataRow[] foundRows = dtTemp.Select("EMPCODE='" + empNo + "'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        ((CheckBox)gvMain.Rows[i].FindControl("chkSelectMain")).Enabled = false;
                        gvMain.Rows[i].Cells[0].BackColor = System.Drawing.Color.LightGray;
                        chkCheckAll.Enabled = false;
                    }
                }
            }
            #endregion
        }
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
        }

        protected void gvMain_PreRender(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The clicked button's NamingContainer is its grid row, which gives the row index for the
        /// data key and checkbox lookups.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Session["appendix_type"] = null;
            Session["ir8a_adjustment_type"] = null;
            Button myDetailBtn = sender as Button;

            GridViewRow gdRow = (GridViewRow)myDetailBtn.NamingContainer;
            string empNo = gvMain.DataKeys[gdRow.RowIndex].Values["EMP_NO"].ToString();
            string enable = "0";
            // IsEnable is "1" only when the row's checkbox is enabled, i.e. the employee was not
            // found in dtTemp during binding.
            if (((CheckBox)gvMain.Rows[gdRow.RowIndex].FindControl("chkSelectMain")).Enabled) enable = "1";

            // Response.Redirect(url) ends the response, so at most one of these branches leads
            // anywhere; the session values set first are what Page_Load reads back when the user
            // returns.
            if (ddlControlType.SelectedValue == "O")
            {
                Session["appendix_type"] = "O";
                Session["IR21.EMP_NO"] = myDetailBtn.Text.Trim();

                Session["IRAS.BATCH"] = "O";
                Response.Redirect(String.Format("IR8A_AdditionalRec.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}&IsEnable={3}", Server.UrlEncode(empNo),
                    Server.UrlEncode("O"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), enable));
            }
            if (ddlControlType.SelectedValue == "A")
            {
                Session["appendix_type"] = "A";
                Session["IR21.EMP_NO"] = myDetailBtn.Text.Trim();

                Session["IRAS.BATCH"] = "A";
                Response.Redirect(String.Format("IR8A_AdditionalRec.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}&IsEnable={3}", Server.UrlEncode(empNo),
                    Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), enable));
            }
            if (ddlControlType.SelectedValue == "IR21")
            {
                Session["appendix_type"] = "IR21";
                Session["IR21.EMP_NO"] = myDetailBtn.Text.Trim();

                Session["IRAS.BATCH"] = "IR21";
                Response.Redirect(String.Format("../Ir21UI/IR21EmploymentRec2014.aspx?Edit_EmpNo={0}&batch={1}&ComCode={2}&IsEnable={3}", Server.UrlEncode(empNo),
                    Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue), enable));
            }

            if (ddlControlType.SelectedValue == "APPDX2")
            {
                Session["appendix_type"] = "APPDX2";
                Session["IR21.EMP_NO"] = myDetailBtn.Text.Trim();
                Session["IRAS.BATCH"] = "APPDX2";
                Response.Redirect(string.Format("IR21_Appendix2.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(empNo)));
            }

            if (ddlControlType.SelectedValue == "APPDX3")
            {
                Session["appendix_type"] = "APPDX3";
                Session["IR21.EMP_NO"] = myDetailBtn.Text.Trim();
                Session["IRAS.BATCH"] = "APPDX3";
                Response.Redirect(string.Format("IR21_Appendix3.aspx?Edit_EmpNo=" + HttpContext.Current.Server.UrlEncode(empNo)));
            }

        }
        /// <summary>
        /// Clears the edit-related session values so the target page starts a new record, then
        /// redirects by record type with link=main; other types do nothing.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            Session["IRAS.IsEnableToEdit"] = null;
            Session["appendix_type"] = null;
            Session["IR21.EMP_NO"] = null;
            Session["ir8a_adjustment_type"] = null;

            if (ddlControlType.SelectedValue == "O")
            {
                Session["IRAS.BATCH"] = "O";
                Session["appendix_type"] = "O";

                Response.Redirect(String.Format("IR8A_AdditionalRec.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("O"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "A")
            {
                Session["IRAS.BATCH"] = "A";
                Session["appendix_type"] = "A";

                Response.Redirect(String.Format("IR8A_AdditionalRec.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "IR21")
            {
                Session["IRAS.BATCH"] = "IR21";
                // IR21 stores "IR21A" as the appendix type, not "IR21" as the edit handler does.
                Session["appendix_type"] = "IR21A";

                Response.Redirect(String.Format("../Ir21UI/IR21EmploymentRec2014.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "APPDX2")
            {
                Session["IRAS.BATCH"] = "APPDX2";
                Session["appendix_type"] = "APPDX2";
                Response.Redirect(String.Format("../Ir21UI/IR21_Appendix2.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
            else if (ddlControlType.SelectedValue == "APPDX3")
            {
                Session["IRAS.BATCH"] = "APPDX3";
                Session["appendix_type"] = "APPDX3";
                Response.Redirect(String.Format("IR21_Appendix3.aspx?link={0}&batch={1}&ComCode={2}", Server.UrlEncode("main"), Server.UrlEncode("A"), Server.UrlEncode(ddlCompanyCodeByRcbNo.SelectedValue)));
            }
        }

        /// <summary>
        /// Resets paging to the first page, since the rebind after deletion can change the page
        /// count.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Session["startcount-formindex"] = null;
            item.UDRecordType = ddlControlType.SelectedValue;

            string empList = string.Empty;
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                CheckBox chk = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                // Ticked rows are collected with "','" after each key, e.g. E01 and E02 give
                // "E01','E02','" and dropping the last three characters leaves "E01','E02".
                if (chk.Checked)
                {
                    // item.UDRecordType here comes from the dropdown, copied into item at the
                    // start of this handler.
                    if (item.UDRecordType == "ADJ_O" || item.UDRecordType == "ADJ_A" || item.UDRecordType == "ADJ_A2")
                    {
                        string ID = gvMain.DataKeys[i].Values["ID"].ToString();

                        empList = empList + ID + "','";
                    }
                    else
                    {
                        Label lblEmpCode = (Label)gvMain.Rows[i].FindControl("lblCode");

                        empList = empList + lblEmpCode.Text.Trim() + "','";
                    }
                }
            }

            // With nothing ticked the list stays empty and the adapter is still called with it.
            if (empList != string.Empty)
                empList = empList.Substring(0, empList.Length - 3);

            CommonAdapter adapter = new CommonAdapter();
            if (item.IsMcoVersion) item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else item.sCompanyCode = PayrollSession.sCompanyCode; ;

            // Maps the record type to the table and batch indicator handed to the adapter, e.g.
            // "ADJ_A2" gives IR8A_ADJ with batch "J" and "A8A_Amend" gives IRDX8A with batch "A".
            if (ddlControlType.SelectedValue == "A8B")
            {
                item.sTableName = "APPD8B";
            }
            else if (ddlControlType.SelectedValue == "A8S")
            {
                item.sTableName = "IR8S";
            }
            else if (ddlControlType.SelectedValue == "ADJ_O")
            {
                item.sTableName = "IR8A_ADJ";
                item.sBatchIndicator = "O";
            }
            else if (ddlControlType.SelectedValue == "ADJ_A")
            {
                item.sTableName = "IR8A_ADJ";
                item.sBatchIndicator = "A";
            }
            else if (ddlControlType.SelectedValue == "ADJ_A2")
            {
                item.sTableName = "IR8A_ADJ";
                item.sBatchIndicator = "J";
            }
            item.sEmployeeList = empList;
            if (ddlControlType.SelectedValue == "A8A" || ddlControlType.SelectedValue == "O")
            {
                item.sBatchIndicator = "O";
                item.sTableName = "IRDX8A";
            }
            if (ddlControlType.SelectedValue == "A8A_Amend" || ddlControlType.SelectedValue == "A")
            {
                item.sBatchIndicator = "A";
                item.sTableName = "IRDX8A";
            }
            if (ddlControlType.SelectedValue == "A8A_Amend2")
            {
                item.sBatchIndicator = "S";
                item.sTableName = "IRDX8A";
            }
            if (ddlControlType.SelectedValue == "IR21")
            {
                item.sTableName = "FORMIR21";
            }

            OpenDB();
            bool isSuccess = adapter.GetDeleteRecord(ref DbConn, false, item);
            if (!isSuccess)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                // Rebinds only when the delete succeeded, so the grid drops the deleted rows and
                // shows page one.
                BindEmployee(item);
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }

            CloseDB();
        }

        #region download function
        /// <summary>
        /// Looks for the template under ../IrasTemplate and returns false when it is missing, so
        /// the caller can warn; ContentType is set to the file extension, e.g. ".xlsx".
        /// </summary>
        public bool DownloadAttachment(string filename)
        {
            string fileName = Server.MapPath("../IrasTemplate/" + filename);
            FileInfo fi = new FileInfo(fileName);
            if (fi.Exists)
            {
                Response.ContentType = Path.GetExtension(filename);
                Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(fi.Name));
                Response.Clear();
                Response.WriteFile(fi.FullName);
                MsgBoxPayroll(Page, MessageIcon.Success, "File Download Completed");
                // Response.End stops the request here, so the file content is the whole response.
                Response.End();
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void btnDownload_Click(object sender, EventArgs e)
        {
            // The value-in-kind template is the default; A8B and the first two adjustment types
            // use their own templates.
            string documentpath = "import_ValueInKind_Template.xlsx";
            if (ddlControlType.SelectedValue == "A8B")
                documentpath = "Import_Share_Template.xls";
            if (ddlControlType.SelectedValue == "ADJ_O" || ddlControlType.SelectedValue == "ADJ_A")
                documentpath = "Import_IR8AAdjustment_Template.xls";
            bool isSuccess = DownloadAttachment(documentpath);
            if (isSuccess)
            {
                Response.End();
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "File not found in Server.");
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string for DBNull, null, the default DateTime or any year up to 1900,
        /// e.g. 1900-01-01 gives "", and otherwise the short date in the current culture.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).Year <= 1900)
                return "";

            DateTime date = Convert.ToDateTime(value);
            return date.ToShortDateString();
        }

        /// <summary>
        /// Switching record type rebinds with the new type; the stored page number is kept.
        /// </summary>
        protected void ddlControlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            item.UDRecordType = ddlControlType.SelectedValue;

            OpenDB();
            BindEmployee(item);
            CloseDB();
        }

        /// <summary>
        /// Stores the choice in session so a later first load of this page restores it.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            item.UDRecordType = ddlControlType.SelectedValue;
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            OpenDB();
            BindEmployee(item);
            CloseDB();
        }

        /// <summary>
        /// Recomputes the page count and the current page's INCOL range from ViewState and Session.
        /// rowcount/psize is integer division, so e.g. 40 rows give 2 and the remainder 10 adds a
        /// third page; page 3 then covers rows 31 to 45.
        /// </summary>
        protected void GetPage()
        {
            if (this.ViewState["rowcount"] != null) rowcount = Convert.ToInt32(this.ViewState["rowcount"]);
            if (Session["startcount-formindex"] != null) startcount = Convert.ToInt32(Session["startcount-formindex"]);

            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
            { pcount = pcount + 1; }
            pstart = ((startcount - 1) * psize) + 1;
            pend = pstart - 1 + psize;
            // Session keeps the page number across requests and ViewState keeps the page count for
            // MoveRecord and gvMain_DataBound.
            Session["startcount-formindex"] = startcount;

            this.ViewState["pcount"] = pcount;
        }

        /// <summary>
        /// Moves the stored page number by the button's command argument, using the page count
        /// saved by the last bind. intCurIndex is zero-based, e.g. on page 3 of 3 "next" checks 2
        /// &lt; 2 and stays on page 3.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            psize = 15;
            if (this.ViewState["pcount"] != null) pcount = Convert.ToInt32(this.ViewState["pcount"]);
            if (Session["startcount-formindex"] != null) startcount = Convert.ToInt32(Session["startcount-formindex"]);

            intCurIndex = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (intCurIndex > 0)
                    {
                        --startcount;
                    }
                    break;
                case "next":
                    if (intCurIndex < pcount - 1)
                    {
                        ++startcount;
                    }
                    break;
                case "last":
                    startcount = pcount;
                    break;
            }

            Session["startcount-formindex"] = startcount;
            GetPage();

            // Record type and company come from the dropdowns, so the rebind shows the same list
            // on the new page.
            item.UDRecordType = ddlControlType.SelectedValue;
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

            OpenDB();
            BindEmployee(item);
            CloseDB();
        }

        protected void ddlNextPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = 15;
            // Dropdown index is zero-based while page numbers start at 1.
            startcount = ddlNextPageNo.SelectedIndex + 1;
            Session["startcount-formindex"] = startcount;
            GetPage();

            item.UDRecordType = ddlControlType.SelectedValue;
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

            OpenDB();
            BindEmployee(item);
            CloseDB();
        }

        /// <summary>
        /// Raised by DataBind inside BindEmployee after GetPage set startcount; PageIndex stores
        /// the current page so the selected entry in the page list can be matched below.
        /// </summary>
        protected void gvMain_DataBound(object sender, EventArgs e)
        {
            gvMain.PageIndex = startcount - 1;
            if (gvMain.Rows.Count == 0)
            {
                btnPreviousNPO.Enabled = false;
                btnFirstNPO.Enabled = false;
                btnNextNPO.Enabled = false;
                btnLastNPO.Enabled = false;
            }
            else
            {
                // Page list is rebuilt as 1 to pcount on each bind with the current page selected.
                ddlNextPageNo.Enabled = true;

                if (ddlNextPageNo != null)
                {
                    if (this.ViewState["pcount"] != null) pcount = Convert.ToInt32(this.ViewState["pcount"]);
                    ddlNextPageNo.Items.Clear();
                    for (int i = 0; i < pcount; i++)
                    {
                        int j = i + 1;
                        ListItem li = new ListItem(j.ToString(), j.ToString());
                        ddlNextPageNo.Items.Add(li);

                        if (i == gvMain.PageIndex)
                            li.Selected = true;
                    }
                }
                if (lblPageCount != null) lblPageCount.Text = pcount.ToString();

                btnPreviousNPO.Enabled = true;
                btnFirstNPO.Enabled = true;
                btnNextNPO.Enabled = true;
                btnLastNPO.Enabled = true;

                // One page disables all four buttons; on the first page only previous and first
                // are off, on the last page only next and last, e.g. page 2 of 3 leaves all
                // enabled.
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
                    if (gvMain.PageIndex + 1 == pcount)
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
        /// Starts a search from the first page; the text filters employee numbers inside
        /// BindEmployee, with record type and company taken from the dropdowns.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            Session["startcount-formindex"] = null;

            String search = txtSearch.Text.Trim();
            item.UDRecordType = ddlControlType.SelectedValue;
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            OpenDB();
            BindEmployee(item, search);
            CloseDB();
        }

    }
}
