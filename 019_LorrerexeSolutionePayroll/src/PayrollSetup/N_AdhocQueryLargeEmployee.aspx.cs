/*
 * Builds an employee picker page: a payroll user searches employees or code values such as
 * departments, pages through the results, ticks entries and turns them into an ad hoc query
 * filter. Page_Load reads year, period and company from the session tokens. On first load it
 * restores the last criterion from a cookie, counts the matching rows and binds the first page.
 * Every search path runs in the same order: SearchParam builds the WHERE text, GetParameter packs
 * it with dates and the page bounds, a count query sets rowcount, and BindDataEmployeeSearch
 * computes the page window and fills the grid. Row count, page count and current page survive
 * postbacks in ViewState. The ticked values travel in hfSelectedEmpNo as a pipe-separated list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using EmployeeSearchPaging = Lorrerex.eSolution.ePayroll.Adapters.EmployeeSearchPaging;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_AdhocQueryLargeEmployee : EPayrollBasePage
    {
        #region "declaration"

        /// <summary>
        /// Paging state for one request. rowcount is the total number of matching rows and psize
        /// the page size. pstart and pend are the one-based row range of the shown page, and pcount
        /// is the number of pages. The page object is new on every request, so these fields are
        /// rebuilt from ViewState or the page-size list each time.
        /// </summary>
        int rowcount = 0, psize = 0, pstart = 0, pend = 0, pcount = 0;
        /// <summary>
        /// One-based number of the page to show. It starts at 1, so any handler that does not
        /// reload it from ViewState shows the first page.
        /// </summary>
        int startcount = 1;
        string smartSearchBy = string.Empty;
        string param = string.Empty;
        string sShowAllCompany = string.Empty;
        string sEmployeeCompany = string.Empty;
        string sQueryString = string.Empty;
        int intCurIndex = 0;
        string syear = String.Empty;
        string sCompany = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = string.Empty;
        string UQuery = string.Empty;
        string XQuery = string.Empty;
        string searchparam = string.Empty;
        string country = String.Empty;
        string smonth = String.Empty;
        /// <summary>
        /// Bounds of the login year, set in Page_Load. They keep the default DateTime value when
        /// the login token has no year.
        /// </summary>
        DateTime startDate;
        DateTime endDate;

        /// <summary>
        /// Runs the count and list queries. The row-count variants leave their rows in the
        /// "stblEmpSearch" table of DbConn's data set, and the grid binds from that table.
        /// </summary>
        EmployeeSearchPaging empsp = new EmployeeSearchPaging();
        CompanyAdapter adtComp = new CompanyAdapter();

        string PRperiod = string.Empty;
        string PRcycle = string.Empty;
        string PRistrial = string.Empty;

        /// <summary>
        /// Remembers the chosen search criterion. SearchParam writes it on every call, and the
        /// first Page_Load reads the same cookie name back.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("EmployeeSearchByCookies");

        #endregion

        /// <summary>
        /// Runs before any control event handler in the ASP.NET page cycle. So the fields filled
        /// here, especially UQuery and the company code, are current when a handler builds its
        /// parameters.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["LoginToken"] != null)
            {
                syear = ((LoginToken)Session["LoginToken"]).Year;

                if (!string.IsNullOrEmpty(syear))
                {
                    // These strings are in day/month/year order, so the parse relies on a culture
                    // that reads them that way. For example, "31/12/" plus the year is the last
                    // day of that year only under a day-first culture.
                    startDate = Convert.ToDateTime("01/01/" + syear);
                    endDate = Convert.ToDateTime("31/12/" + syear);
                }

                sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
                smonth = ((LoginToken)Session["LoginToken"]).Month;
            }

            if (Session["EPayrollToken"] != null)
            {
                sCompany = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
                country = ((EPayrollToken)Session["EPayrollToken"]).Country;
                XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;

                sShowAllCompany = ((EPayrollToken)Session["EPayrollToken"]).ShowAllCompany;
                sEmployeeCompany = ((EPayrollToken)Session["EPayrollToken"]).SEmpCompanyCode;
            }

            //Get Current Company & Query
            lblCompanySelected.Text = sCompany;
            // UQuery is reset here on every request. Fragments that ApplyRetrieveSelected or
            // checkedRetrieveSelected_CheckedChanged append therefore last only for the current
            // request.
            UQuery = EMSGlobal.UserQuery();

            if (Session["LoginToken"] != null)
            {
                // The label shows "AD-HOC" once btnUseQuery_Click has activated a selection, "ALL"
                // when no query code is set, and otherwise the stored query code.
                if (EPayrollSession.QueryCode == "AD-HOC")
                {
                    lblQuery.Text = "AD-HOC";
                }
                else
                {
                    if (EPayrollSession.QueryCode == string.Empty)
                        lblQuery.Text = "ALL";
                    else
                        lblQuery.Text = EPayrollSession.QueryCode;
                }
            }

            if (!IsPostBack)
            {
                checkedRetrieveSelected.Checked = false;
                CheckForDataChanges = false;
                // psize must be set before BindDataEmployeeSearch, because GetPage divides by it
                // and takes a remainder with it. Every handler that binds sets it first.
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);

                OpenDB();

                //EMP SEARCH-COOKIES
                if (Request.Cookies["EmployeeSearchByCookies"] != null)
                {
                    // Restores the criterion saved by SearchParam, but only if the dropdown still
                    // offers that value. A stale cookie therefore leaves the default selection in
                    // place.
                    string searchBy = Request.Cookies["EmployeeSearchByCookies"].Values["serarchby"];

                    if (ddlSearchCriterier.Items.FindByValue(searchBy) != null)
                    {
                        ddlSearchCriterier.SelectedValue = searchBy.ToString();
                    }
                }

                bool result;
                searchparam = SearchParam();

                // Employee number, name and NRIC searches get their count straight into rowcount.
                // The pay group and code searches fill stblEmpSearch instead, and their count is
                // the number of rows returned. The same three-way dispatch appears in every
                // handler that recounts.
                result = false;
                if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
                {
                    result = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
                }
                else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
                {
                    result = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                    rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
                }
                else
                {
                    result = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                    rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
                }

                if (!result)
                {
                    // On a failed count the page shows the database error, closes the connection
                    // and stops, so no grid binding is attempted.
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Saved so that GetPage can rebuild the page count on later postbacks that do not
                // recount, such as picking a page from ddlPages.
                ViewState["rowcount"] = rowcount;

                BindDataEmployeeSearch();

                CloseDB();
                txtSearchCriterier.Focus();

                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    // The extra criterion is added only for one customised company value and only
                    // on first load, after the first binding has already run.
                    ddlSearchCriterier.Items.Insert(ddlSearchCriterier.Items.Count, new ListItem("EMPLOYMENT TYPE", "ETT"));
                }
            }

            if (!string.IsNullOrEmpty(smartSearchBy))
            {
                ddlSearchCriterier.SelectedValue = smartSearchBy;
            }

            // Cleared before the key handler is added again, so the attribute is set once rather
            // than stacked on each request.
            txtSearchCriterier.Attributes.Clear();
            // With automatic postback off, typing alone does not post. The Enter key, caught in
            // the script below, clicks btnSearch and returns false so the browser does not submit
            // the form a second time.
            txtSearchCriterier.AutoPostBack = false;
            txtSearchCriterier.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnSearch.ClientID + "').click();return false;}} else {return true}; ");
        }


        /// <summary>
        /// Wraps an already quoted list in a NOT IN test on the employee column for the current
        /// criterion. For example, "A01','B02" under DEP becomes " AND  EMPLOYEE.DEPARTMENT_CODE
        /// NOT IN ('A01','B02')".
        /// </summary>
        protected string GenerateSubQueryFromAdHocQueryExclude(String categry, String subquery)
        {
            subquery = subquery.Substring(0, subquery.Length);
            subquery = " AND  EMPLOYEE." + GetColumnNameNoEmployee() + " NOT IN ('" + subquery + "')";
            return subquery;
        }

        /// <summary>
        /// Same as the exclude variant but with IN. Callers must already have doubled the single
        /// quotes and replaced pipes with "','", because only the outer quotes are added here.
        /// </summary>
        protected string GenerateSubQueryFromAdHocQueryInclude(String categry, String subquery)
        {
            subquery = subquery.Substring(0, subquery.Length);
            subquery = " AND EMPLOYEE." + GetColumnNameNoEmployee() + " IN ('" + subquery + "')";
            return subquery;
        }


        /// <summary>
        /// Closes the connection at the end of the request. This also covers paths that returned
        /// early or threw between OpenDB and CloseDB.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        #region "DB connect statement"
        protected Dictionary<string, object> GetParameter()
        {
            DateTime dtm_end1, dtm_end, dtm_start, lastday, firstday1;

            lastday = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1);
            lastday = lastday.AddMonths(1);

            dtm_end1 = lastday.AddDays(-1);

            firstday1 = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1);

            // Calendar-year bounds parsed from syear in day/month/year order. They duplicate
            // startDate and endDate under different parameter names.
            dtm_end = DateTime.Parse("31/12/" + syear);
            dtm_start = DateTime.Parse("01/01/" + syear);

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("@SEARCHFOR", sQueryString);
            parameters.Add("@COMPANYCODE", sCompany);
            parameters.Add("@QUERY", UQuery);
            parameters.Add("@SEARCH", searchparam);

            parameters.Add("@STARTDATE", startDate);
            parameters.Add("@ENDDATE", endDate);

            parameters.Add("@LASTDAYOFTHEMONTH", dtm_end1);
            parameters.Add("@FIRSTDAYOFTHEMONTH", firstday1);
            parameters.Add("@FIRST_DATE_OF_THE_YEYAR", dtm_start);
            parameters.Add("@LAST_DATE_OF_THE_YEYAR", dtm_end);
            parameters.Add("@RS_QUERY", UQuery);
            // The raw pipe-separated list of ticked values, passed as it stands, without the
            // quoting used for the ad hoc fragment.
            parameters.Add("@selectedValueOnly", hfSelectedEmpNo.Value);
            //SME
            parameters.Add("@PERIOD", LoginSession.Period);
            parameters.Add("@CYCLE", LoginSession.Cycle);
            parameters.Add("@YEAR", LoginSession.Year);
            parameters.Add("@ISTRIAL", PRistrial);
            //SME
            parameters.Add("@START", pstart);
            parameters.Add("@END", pend);
            parameters.Add("@EMP_NO_IN", "");
            parameters.Add("@WAGEQUERY", "");
            parameters.Add("@CATEGORY", ddlSearchCriterier.SelectedValue);

            return parameters;
        }
        #endregion

        #region "Paging"

        /// <summary>
        /// Works out the page count and the row window. For example, 45 rows at 20 per page give
        /// floor 2 plus 1 for the remainder 5, so 3 pages. Page 2 then covers rows 21 to 40. The
        /// current page is stored back in ViewState for Paginate to move from.
        /// </summary>
        protected void GetPage()
        {
            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];

            // Integer division rounded up. An exact multiple such as 40 rows at 20 per page gives
            // 2 pages with no extra page.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble((double)rowcount / (double)psize)));

            if (rowcount % psize != 0)
                pcount = pcount + 1;

            ViewState["pcount"] = pcount;

            pstart = ((startcount - 1) * psize) + 1;
            pend = (pstart - 1) + psize;
            ViewState["startcount"] = startcount;
            lblTotalCount.Text = rowcount.ToString();
        }

        //DATA BINDING TO GRIDVIEW
        protected void BindDataEmployeeSearch()
        {
            // Runs the list query for the current page and binds the grid. Callers open the
            // connection and set psize and startcount before calling, and close the connection
            // afterwards.
            bool a;
            GetPage();
            try
            {
                a = true;

                if ((ddlSearchCriterier.SelectedValue == "ENO") || (ddlSearchCriterier.SelectedValue == "ENA") || (ddlSearchCriterier.SelectedValue == "NRIC"))
                {
                    a = empsp.GetAllEmployeeSearch(ref DbConn, "stblEmpSearch", GetParameter());
                }
                else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
                {
                    // When only the selected pay groups are being retrieved, no list query runs. a
                    // stays true and the grid binds whatever the count query already left in
                    // stblEmpSearch.
                    if (checkedRetrieveSelected.Checked != true)
                    {
                        a = empsp.GetAllPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                    }
                }
                else
                {
                    a = empsp.GetAllCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                }

                if (!a)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                DataTable dt = DbConn.dbDataSet.Tables["stblEmpSearch"];

                grdSearch.DataSource = dt;
                grdSearch.DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                CloseDB();
            }

            // The grid's own pager row is hidden. Navigation goes through the first, previous,
            // next and last buttons and the page list, which drive the queries directly.
            if (grdSearch.Rows.Count > 0)
                grdSearch.BottomPagerRow.Attributes["style"] = "display:none";
        }

        //For SearchTerm Highlight
        public string Highlight(string InputTxt)
        {
            Regex RegExp = null;
            string Search_Str = txtSearchCriterier.Text.ToString();
            RegExp = new System.Text.RegularExpressions.Regex(Search_Str.Replace(" ", "|").Trim(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return RegExp.Replace(InputTxt, new MatchEvaluator(ReplaceKeyWords));
        }

        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";
        }

        /// <summary>
        /// Sets up the navigation controls after binding. With no pager row, which covers an empty
        /// grid, all four move buttons are disabled and greyed.
        /// </summary>
        protected void grdSearch_DataBound(object sender, EventArgs e)
        {
            GridViewRow bottomPagerRow = grdSearch.BottomPagerRow;
            if (bottomPagerRow == null)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
                return;
            }

            ddlPageSize.Enabled = true;
            ddlPages.Enabled = true;

            bottomPagerRow.Visible = true;

            // The grid's page index mirrors the one-based startcount. The rows themselves are
            // already limited to that page by the query.
            grdSearch.PageIndex = startcount - 1;
            if (ddlPages != null)
            {
                if (ViewState["pcount"] != null)
                    pcount = (int)ViewState["pcount"];

                ddlPages.Items.Clear();

                // Rebuilds the page list from 1 to pcount and selects the entry for the current
                // page, so ddlPages_SelectedIndexChanged can map its selected index straight back
                // to a page number.
                for (int i = 0; i < pcount; i++)
                {
                    int strval = i + 1;
                    ListItem lst = new ListItem(strval.ToString(), strval.ToString());
                    ddlPages.Items.Add(lst);
                    if (i == grdSearch.PageIndex)
                        lst.Selected = true;
                }
            }

            if (lblPageCount != null)
                lblPageCount.Text = pcount.ToString();

            btnFirst.Enabled = true;
            btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true;
            btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true;
            btnLast.CssClass = "moveLast";
            btnNext.Enabled = true;
            btnNext.CssClass = "moveNext";

            // One page disables every move. Otherwise the first page disables first and previous,
            // and the last page disables last and next. A middle page keeps all four enabled.
            if (ddlPages.Items.Count == 1)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                if (grdSearch.PageIndex == 0)
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                    btnLast.Enabled = true;
                    btnLast.CssClass = "moveLast";
                    btnNext.Enabled = true;
                    btnNext.CssClass = "moveNext";
                }

                if ((grdSearch.PageIndex + 1 == pcount))
                {
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                    btnFirst.Enabled = true;
                    btnFirst.CssClass = "moveFirst";
                    btnPrevious.Enabled = true;
                    btnPrevious.CssClass = "movePrevious";
                }
            }
        }

        /// <summary>
        /// Handles the four move buttons through their command argument. It starts from the page
        /// stored in ViewState, so moves are relative to the page last shown. Previous stops at
        /// page 1 and next stops at pcount. Search then recounts and rebinds, so pcount can change
        /// if the data changed in between.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            if (ViewState["pcount"] != null)
                pcount = (int)ViewState["pcount"];

            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];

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

            // The retrieve-selected filter is added to UQuery again before searching, since UQuery
            // was reset in Page_Load.
            ApplyRetrieveSelected();
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Wires each data row's checkbox to the client-side ChildClick function, passing the row's
        /// hidden id trimmed of spaces. That lets the browser keep hfSelectedEmpNo in step with the
        /// ticks.
        /// </summary>
        protected void grdSearch_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate)
                {
                    CheckBox chkOk = (CheckBox)e.Row.Cells[0].FindControl("chkItemchecked");
                    HiddenField hd = (HiddenField)e.Row.Cells[0].FindControl("hdnFldId");
                    chkOk.Attributes["onclick"] = string.Format("javascript:ChildClick(this,document.getElementById('{0}'),'{1}');", null, hd.Value.Trim());
                }
            }
        }

        /// <summary>
        /// Turns the ticked values into the active ad hoc query. "A01|B'02" becomes "A01','B''02"
        /// and then an IN, or with the exclusive box a NOT IN, fragment. That fragment is stored as
        /// the query in both session tokens with the code "AD-HOC". An empty selection only shows a
        /// warning.
        /// </summary>
        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            string str = string.Empty;

            str = hfSelectedEmpNo.Value;

            if (str != string.Empty && str.Length >= 1)
            {
                str = str.Replace("'", "''").Replace("|", "','");

                if (chkApplyExclusive.Checked)
                    str = GenerateSubQueryFromAdHocQueryExclude(ddlSearchCriterier.SelectedValue, str);
                else
                    str = GenerateSubQueryFromAdHocQueryInclude(ddlSearchCriterier.SelectedValue, str);

                ((EPayrollToken)Session["EPayrollToken"]).QueryCode = "AD-HOC";
                ((EPayrollToken)Session["EPayrollToken"]).XQuery = str;
                ((PayrollToken)Session["PayrollToken"]).QueryCode = "AD-HOC";
                ((PayrollToken)Session["PayrollToken"]).XQuery = str;

                lblQuery.Text = EPayrollSession.QueryCode;

                // The cached selected employee, employee data and company details are cleared so
                // that other pages reload them under the new query.
                Session["empIDSelected"] = null;
                Session["empNameSelected"] = null;

                EPayrollSession.SelectedEmpNo = "";
                EPayrollSession.SelectedEmpName = "";
                Session["employeedata_session"] = null;
                Session["zero_employee_count_first_tab"] = null;

                EPayrollSession.CompanyRegistrationNumber = string.Empty;

                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Query Activated.");

                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
                OpenDB();

                Search();

                CloseDB();

                // Clears paging values kept in the session so that pages using them start from the
                // beginning under the new query.
                Session["pstart"] = null;
                Session["pend"] = null;
                Session["pcount"] = null;
                Session["startcount"] = null;
                Session["psize"] = null;


            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select at least one.");
            }
        }

        /// <summary>
        /// Ticking retrieve-selected limits the count and list to the ticked values by appending
        /// the fragment to UQuery. Unticking searches without it. The search text is cleared and
        /// startcount is left at 1, so the result starts on page 1. The selection needs more than
        /// one character here, while btnUseQuery_Click accepts one.
        /// </summary>
        protected void checkedRetrieveSelected_CheckedChanged(object sender, EventArgs e)
        {
            txtSearchCriterier.Text = string.Empty;
            bool a;
            if (checkedRetrieveSelected.Checked == true)
            {
                string str = string.Empty;

                str = hfSelectedEmpNo.Value;

                if (str != string.Empty && str.Length > 1)
                {
                    str = str.Replace("'", "''").Replace("|", "','");
                    if (chkApplyExclusive.Checked)
                        str = GenerateSubQueryFromAdHocQueryExclude(ddlSearchCriterier.SelectedValue, str);
                    else
                        str = GenerateSubQueryFromAdHocQueryInclude(ddlSearchCriterier.SelectedValue, str);

                    UQuery = UQuery + str;
                }
            }

            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            //COUNT STATEMENT  
            OpenDB();

            searchparam = SearchParam();

            a = false;
            if ((ddlSearchCriterier.SelectedValue == "ENO") || (ddlSearchCriterier.SelectedValue == "ENA") || (ddlSearchCriterier.SelectedValue == "NRIC"))
            {
                a = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
            }
            else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
            {
                a = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }
            else
            {
                a = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }

            if (!a)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            ViewState["rowcount"] = rowcount;
            BindDataEmployeeSearch();

            CloseDB();
        }

        /// <summary>
        /// Switching criterion clears the ticked values, because they belong to the old column. It
        /// relabels the grid's columns, unticks retrieve-selected and recounts from page 1.
        /// </summary>
        protected void ddlSearchCriterier_SelectedIndexChanged(object sender, EventArgs e)
        {
            hfSelectedEmpNo.Value = "";
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA")
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
            }
            else if (ddlSearchCriterier.SelectedValue == "NRIC")
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "NRIC";
            }
            checkedRetrieveSelected.Checked = false;
            CheckForDataChanges = false;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            //COUNT STATEMENT
            OpenDB();

            searchparam = SearchParam();

            bool a = false;
            if ((ddlSearchCriterier.SelectedValue == "ENO") || (ddlSearchCriterier.SelectedValue == "ENA") || (ddlSearchCriterier.SelectedValue == "NRIC"))
            {
                a = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
            }
            else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
            {
                a = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }
            else
            {
                a = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }

            if (!a)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            ViewState["rowcount"] = rowcount;
            BindDataEmployeeSearch();

            CloseDB();
        }

        /// <summary>
        /// Jumps to the chosen page without recounting. GetPage reuses the row count from
        /// ViewState, and the dropdown index 0 maps to page 1.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            searchparam = SearchParam();

            startcount = ddlPages.SelectedIndex + 1;
            ApplyRetrieveSelected();
            OpenDB();
            BindDataEmployeeSearch();
            CloseDB();
        }

        /// <summary>
        /// Rebuilds the WHERE text, recounts, saves the count and binds the page in startcount. It
        /// expects an open connection and a set psize. It closes the connection itself only when
        /// the count fails.
        /// </summary>
        protected void Search()
        {
            bool a;
            searchparam = SearchParam();

            a = false;
            if ((ddlSearchCriterier.SelectedValue == "ENO") || (ddlSearchCriterier.SelectedValue == "ENA") || (ddlSearchCriterier.SelectedValue == "NRIC"))
            {
                a = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
            }
            else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
            {
                a = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }
            else
            {
                a = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }

            if (!a)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            ViewState["rowcount"] = rowcount;
            BindDataEmployeeSearch();
        }

        /// <summary>
        /// Appends the IN or NOT IN fragment for the ticked values to UQuery when retrieve-selected
        /// is ticked. Paging handlers call it before searching so the restriction lasts across page
        /// moves.
        /// </summary>
        private void ApplyRetrieveSelected()
        {
            if (checkedRetrieveSelected.Checked == true)
            {
                string str = hfSelectedEmpNo.Value;

                if (str != string.Empty && str.Length > 1)
                {
                    str = str.Replace("'", "''").Replace("|", "','");
                    if (chkApplyExclusive.Checked)
                        str = GenerateSubQueryFromAdHocQueryExclude(ddlSearchCriterier.SelectedValue, str);
                    else
                        str = GenerateSubQueryFromAdHocQueryInclude(ddlSearchCriterier.SelectedValue, str);

                    UQuery = UQuery + str;
                }
            }
        }

        /// <summary>
        /// Builds the WHERE fragment for the current criterion and saves that criterion in the
        /// cookie. Each name, number and NRIC pattern becomes either the typed text as "'%text%'",
        /// with single quotes doubled, or " '%%'", which matches any value. Each test also allows
        /// NULL, so an empty search matches every row. For example, "ab'c" under ENO gives an
        /// EMP_NO test with '%ab''c%' and match-all tests on the other two columns.
        /// </summary>
        protected string SearchParam()
        {
            string empnoparam = string.Empty;
            string nameparam = string.Empty;
            string nricparam = string.Empty;
            string idparam = string.Empty;
            string sparam = string.Empty;

            if (ddlSearchCriterier.SelectedValue == "ENO")
            {

                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    empnoparam = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''")); ;
                    nameparam = string.Format("{0} '%{0}%'", string.Empty);
                    nricparam = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    empnoparam = string.Format("{0} '%{0}%'", string.Empty);
                    nameparam = string.Format("{0} '%{0}%'", string.Empty);
                    nricparam = string.Format("{0} '%{0}%'", string.Empty);
                }
            }

            if (ddlSearchCriterier.SelectedValue == "ENA")
            {

                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    nameparam = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''")); ;
                    empnoparam = string.Format("{0} '%{0}%'", string.Empty);
                    nricparam = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    empnoparam = string.Format("{0} '%{0}%'", string.Empty);
                    nameparam = string.Format("{0} '%{0}%'", string.Empty);
                    nricparam = string.Format("{0} '%{0}%'", string.Empty);
                }

            }

            if (ddlSearchCriterier.SelectedValue == "NRIC")
            {

                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    nricparam = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''")); ;
                    empnoparam = string.Format("{0} '%{0}%'", string.Empty);
                    nameparam = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    empnoparam = string.Format("{0} '%{0}%'", string.Empty);
                    nameparam = string.Format("{0} '%{0}%'", string.Empty);
                    nricparam = string.Format("{0} '%{0}%'", string.Empty);
                }

            }

            // An unrecognised criterion falls back to the department column. Code searches
            // therefore still produce a valid column test.
            string columnname = GetColumnName();

            if (columnname == string.Empty)
            {
                columnname = "DEPARTMENT_CODE";
            }

            idparam = string.Format("{0} '%{0}%'", string.Empty);

            if ((ddlSearchCriterier.SelectedValue == "ENO") || (ddlSearchCriterier.SelectedValue == "ENA") || (ddlSearchCriterier.SelectedValue == "NRIC"))
            {
                sparam = "(EMP_NO LIKE " + empnoparam + " OR EMP_NO IS NULL) AND  (EMP_NAME LIKE " + nameparam + " OR EMP_NAME IS NULL) AND (NEW_IC LIKE " + nricparam + " OR NEW_IC IS NULL)";
            }
            else
            {
                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    empnoparam = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''"));
                }
                else
                {
                    empnoparam = string.Format("{0} '%{0}%'", string.Empty);
                }

                // Code criteria test a single column. The typed text, quoted and wrapped in %, is
                // reused from the employee-number variable.
                sparam = "(" + columnname + " LIKE" + empnoparam + " OR " + columnname + " IS NULL)";
            }

            mycookie.Values["serarchby"] = ddlSearchCriterier.SelectedValue;
            // The cookie is written again with a one-year expiry each time a search is built, so
            // the last-used criterion keeps being remembered.
            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);

            return sparam;
        }

        /// <summary>
        /// A new page size recounts and restarts at page 1, because startcount is not reloaded
        /// here. The old page number could lie beyond the new page count.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            ApplyRetrieveSelected();
            OpenDB();
            Search();
            CloseDB();
        }

        protected void txtSearchCriterier_TextChanged(object sender, EventArgs e)
        {
            // Text containing any of these keywords, in any letter case, is rejected with an error
            // before any query runs.
            if (txtSearchCriterier.Text.ToUpper().Contains("DELETE") || txtSearchCriterier.Text.ToUpper().Contains("INSERT") || txtSearchCriterier.Text.ToUpper().Contains("UPDATE") || txtSearchCriterier.Text.ToUpper().Contains("DROP TABLE") || txtSearchCriterier.Text.ToUpper().Contains("ALTER TABLE") || txtSearchCriterier.Text.ToUpper().Contains("SELECT"))
            {
                MsgBox.ErrPrompt(this.Page, "Invalid SQL Query");
                return;
            }
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Maps a criterion code to the column, usually qualified with the EMPLOYEE table, that
        /// SearchParam's LIKE test uses. An unknown code gives an empty string, which SearchParam
        /// replaces with the department column.
        /// </summary>
        protected string GetColumnName()
        {
            string sparam = string.Empty;
            string sddlsearch = ddlSearchCriterier.SelectedValue;
            if (sddlsearch.ToUpper() == "DEP")
            {
                sparam = "EMPLOYEE.DEPARTMENT_CODE";
            }
            else if (sddlsearch.ToUpper() == "CAT")
            {
                sparam = "EMPLOYEE.CATEGORY_CODE";
            }
            else if (sddlsearch.ToUpper() == "CST")
            {
                sparam = "EMPLOYEE.COST_CENTRE_CODE";
            }
            else if (sddlsearch.ToUpper() == "OCU")
            {
                sparam = "EMPLOYEE.OCCUPATION_CODE";
            }
            else if (sddlsearch.ToUpper() == "JOB")
            {
                sparam = "EMPLOYEE.JOB_GRADE_CODE";
            }
            else if (sddlsearch.ToUpper() == "SEC")
            {
                sparam = "EMPLOYEE.SECTION_CODE";
            }
            else if (sddlsearch.ToUpper() == "REL")
            {
                sparam = "EMPLOYEE.RELIGION_CODE";
            }
            else if (sddlsearch.ToUpper() == "RAC")
            {
                sparam = "EMPLOYEE.RACE_CODE";
            }
            else if (sddlsearch.ToUpper() == "GEN")
            {
                sparam = "EMPLOYEE.SEX";
            }
            else if (sddlsearch.ToUpper() == "NAT")
            {
                sparam = "EMPLOYEE.NATIONAL_CODE";
            }
            else if (sddlsearch.ToUpper() == "MAS")
            {
                sparam = "EMPLOYEE.MARITAL_Status";
            }
            else if (sddlsearch.ToUpper() == "PAT")
            {
                sparam = "EMPLOYEE.PAY_TYPE";
            }
            else if (sddlsearch.ToUpper() == "DIV")
            {
                sparam = "EMPLOYEE.DIVISION_CODE";
            }
            else if (sddlsearch.ToUpper() == "SALARY")
            {
                sparam = "SALARY";
            }
            else if (sddlsearch.ToUpper() == "CLS")
            {
                sparam = "EMPLOYEE.CLASSIFICATION_CODE";
            }
            else if (sddlsearch.ToUpper() == "LSC")
            {
                sparam = "EMPLOYEE.LEAVE_SCHEME";
            }
            else if (sddlsearch.ToUpper() == "BEN")
            {
                sparam = "EMPLOYEE.BENEFIT_SCHEME";
            }
            else if (sddlsearch.ToUpper() == "SVS")
            {
                sparam = "EMPLOYEE.GRADE";
            }
            else if (sddlsearch.ToUpper() == "ENO")
            {
                sparam = "EMP_NO";
            }
            else if (sddlsearch.ToUpper() == "ENA")
            {
                sparam = "EMP_NO";
            }
            else if (sddlsearch.ToUpper() == "PAYGROUP")
            {
                sparam = "PAY_GROUP";
            }
            else if (sddlsearch.ToUpper() == "NRIC")
            {
                sparam = "NEW_IC";
            }
            else if (sddlsearch.ToUpper() == "ETT")
            {
                // employment type.
                sparam = "EMP_TYPE";
            }
            

            return sparam;
        }

        /// <summary>
        /// Same mapping without the table prefix. The include and exclude fragments add "EMPLOYEE."
        /// themselves, and the two lists must stay in step for the fragment to name the searched
        /// column.
        /// </summary>
        protected string GetColumnNameNoEmployee()
        {
            string sparam = string.Empty;
            string sddlsearch = ddlSearchCriterier.SelectedValue;
            if (sddlsearch.ToUpper() == "DEP")
            {
                sparam = "DEPARTMENT_CODE";
            }
            else if (sddlsearch.ToUpper() == "CAT")
            {
                sparam = "CATEGORY_CODE";
            }
            else if (sddlsearch.ToUpper() == "CST")
            {
                sparam = "COST_CENTRE_CODE";
            }
            else if (sddlsearch.ToUpper() == "OCU")
            {
                sparam = "OCCUPATION_CODE";
            }
            else if (sddlsearch.ToUpper() == "JOB")
            {
                sparam = "JOB_GRADE_CODE";
            }
            else if (sddlsearch.ToUpper() == "SEC")
            {
                sparam = "SECTION_CODE";
            }
            else if (sddlsearch.ToUpper() == "REL")
            {
                sparam = "RELIGION_CODE";
            }
            else if (sddlsearch.ToUpper() == "RAC")
            {
                sparam = "RACE_CODE";
            }
            else if (sddlsearch.ToUpper() == "GEN")
            {
                sparam = "SEX";
            }
            else if (sddlsearch.ToUpper() == "NAT")
            {
                sparam = "NATIONAL_CODE";
            }
            else if (sddlsearch.ToUpper() == "MAS")
            {
                sparam = "MARITAL_Status";
            }
            else if (sddlsearch.ToUpper() == "PAT")
            {
                sparam = "PAY_TYPE";
            }
            else if (sddlsearch.ToUpper() == "DIV")
            {
                sparam = "DIVISION_CODE";
            }
            else if (sddlsearch.ToUpper() == "SALARY")
            {
                sparam = "SALARY";
            }
            else if (sddlsearch.ToUpper() == "CLS")
            {
                sparam = "CLASSIFICATION_CODE";
            }
            else if (sddlsearch.ToUpper() == "LSC")
            {
                sparam = "LEAVE_SCHEME";
            }
            else if (sddlsearch.ToUpper() == "BEN")
            {
                sparam = "BENEFIT_SCHEME";
            }
            else if (sddlsearch.ToUpper() == "SVS")
            {
                sparam = "GRADE";
            }
            else if (sddlsearch.ToUpper() == "ENO")
            {
                sparam = "EMP_NO";
            }
            else if (sddlsearch.ToUpper() == "ENA")
            {
                sparam = "EMP_NO";
            }
            else if (sddlsearch.ToUpper() == "PAYGROUP")
            {
                sparam = "PAY_GROUP";
            }
            else if (sddlsearch.ToUpper() == "NRIC")
            {
                sparam = "NEW_IC";
            }
            else if (sddlsearch.ToUpper() == "ETT")
            {
                // employment type.
                sparam = "EMP_TYPE";
            }

            return sparam;
        }

        /// <summary>
        /// Runs the same keyword check as the text-changed handler, then searches from page 1 at
        /// the current page size. This is the handler the Enter key triggers through the script set
        /// in Page_Load.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            if (txtSearchCriterier.Text.ToUpper().Contains("DELETE") || txtSearchCriterier.Text.ToUpper().Contains("INSERT") || txtSearchCriterier.Text.ToUpper().Contains("UPDATE") || txtSearchCriterier.Text.ToUpper().Contains("DROP TABLE") || txtSearchCriterier.Text.ToUpper().Contains("ALTER TABLE") || txtSearchCriterier.Text.ToUpper().Contains("SELECT"))
            {
                MsgBox.ErrPrompt(this.Page, "Invalid SQL Query");
                return;
            }
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();
        }

        #endregion
    }
}
