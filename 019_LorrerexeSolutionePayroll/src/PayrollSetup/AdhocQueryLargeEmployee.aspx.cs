/*
 * Drives an employee picker page that lets the user search employees, or the code values of one
 * employee attribute, page through the results and turn a ticked selection into an ad-hoc include
 * or exclude filter. Every search first counts the matches, routed by the search-by value: ENO,
 * ENA and NRIC get a count only, while PAYGROUP and the code categories fill the stblEmpSearch
 * table and count its rows. BindDataEmployeeSearch then works out the page window and binds the
 * grid. Page state that must outlive a request (rowcount, pcount, startcount) travels in
 * ViewState, and the session tokens supply year, period, company and the user's base query. Most
 * handlers set psize, open the connection, run Search or a count-and-bind, then close the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class ucAdhocQueryLargeEmployee : EPayrollBasePage
    {
        #region "Declaration"
        /// <summary>
        /// Total matches from the last count, saved to ViewState so paging handlers can rebuild the
        /// page window without counting again.
        /// </summary>
        int rowcount = 0;
        /// <summary>
        /// Rows per page, read from ddlPageSize; each handler sets it before GetPage runs, because
        /// GetPage divides by it.
        /// </summary>
        int psize = 0;
        int pstart = 0;
        int pend = 0;
        int pcount = 0;
        /// <summary>
        /// Current page number, 1-based; every new request starts at 1, so a fresh search always
        /// lands on the first page unless Paginate or ddlPages_SelectedIndexChanged changes it.
        /// </summary>
        int startcount = 1;
        /// <summary>
        /// Base user query from EMSGlobal.UserQuery(), reloaded on every request;
        /// ApplyRetrieveSelected may append an IN or NOT IN clause to it for the current request
        /// only.
        /// </summary>
        string UQuery;
        string smartSearchBy = string.Empty;
        string XQuery;
        string syear;
        /// <summary>
        /// Search-by value that Page_Load pushes back into ddlSearchCriterier after the first load
        /// when it is not empty.
        /// </summary>
        string param = string.Empty;
        string sCompany;
        string sShowAllCompany = string.Empty;
        string sEmployeeCompany = string.Empty;
        string sCycle;
        string sPeriod;
        string sQueryString = string.Empty;
        string country;
        string searchparam;
        int intCurIndex = 0;
        string smonth;
        /// <summary>
        /// Data access helper that runs the count and fetch queries against DbConn and fills named
        /// tables in DbConn.dbDataSet.
        /// </summary>
        Adapters.EmployeeSearchPaging empsp = new Adapters.EmployeeSearchPaging();
        CompanyAdapter adtComp = new CompanyAdapter();
        DateTime startDate;
        DateTime endDate;
        string PRperiod = string.Empty;
        string PRcycle = string.Empty;
        string PRistrial = string.Empty;
        /// <summary>
        /// Cookie that remembers the last search-by choice; SearchParam writes it and Page_Load
        /// reads it on a first visit.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("EmployeeSearchByCookies");
        #endregion
        /// <summary>
        /// Loads the session context on every request. On the first visit only, it restores the
        /// remembered search-by choice, counts, binds the first page and focuses the search box.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["LoginToken"] != null)
            {
                syear = ((LoginToken)Session["LoginToken"]).Year;

                
                // The year bounds are built as day/month/year strings, so parsing 31/12 needs a
                // culture that reads dates day first.
                if (!string.IsNullOrEmpty(syear))
                {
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


            lblCompanySelected.Text = sCompany;
            UQuery = EMSGlobal.UserQuery();



            if (Session["LoginToken"] != null)
            {
                // Shows the active query: AD-HOC for an applied picker query, ALL when no query
                // code is set, otherwise the stored code.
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
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
                OpenDB();

                // A cookie value is applied only when ddlSearchCriterier still has that item, so a
                // stale or unknown value leaves the default selection in place.
                if (Request.Cookies["EmployeeSearchByCookies"] != null)
                {
                    string mySearch = Request.Cookies["EmployeeSearchByCookies"].Values["serarchby"];

                    if (ddlSearchCriterier.Items.FindByValue(mySearch) != null)
                    {
                        ddlSearchCriterier.SelectedValue = mySearch;
                    }
                }

                // SearchParam has to run before GetParameter, because GetParameter sends the
                // searchparam field as @SEARCH.
                searchparam = SearchParam();
                bool success = false;
                // ENO, ENA and NRIC get a plain count through the ref argument. The other
                // categories load the whole result into stblEmpSearch and count it, and
                // BindDataEmployeeSearch can later bind that same table without fetching again.
                if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
                {
                    success = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
                }
                else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
                {
                    success = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                    rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
                  
                }
                else
                {
                    success = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                    rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
                }


                // On a failed count it shows the connection's error and stops, so the grid keeps
                // no data and rowcount is not saved.
                if (!success)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

               
                ViewState["rowcount"] = rowcount;
                BindDataEmployeeSearch();
                CloseDB();
                txtSearchCriterier.Focus();
            }

            if (!string.IsNullOrEmpty(smartSearchBy))
            {
                ddlSearchCriterier.SelectedValue = smartSearchBy;
            }

            // Clearing the attributes first leaves exactly one onkeydown handler on each request;
            // the handler makes Enter click the search button and cancels the default submit.
            txtSearchCriterier.Attributes.Clear();
            txtSearchCriterier.AutoPostBack = false;
            txtSearchCriterier.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnSearch.ClientID + "').click();return false;}} else {return true}; ");
        }

        /// <summary>
        /// Builds a clause that keeps employees whose attribute column, taken from GetColumnName,
        /// is not among the given values. The caller must pass values already joined as A','B, so
        /// the result reads " AND  EMPLOYEE.COL NOT IN ('A','B')".
        /// </summary>
        protected string GenerateSubQueryFromAdHocQueryExclude(string categry, string subquery)
        {
            subquery = subquery.Substring(0, subquery.Length);

            subquery =" AND  EMPLOYEE." + GetColumnName() + " NOT IN ('" + subquery + "')";

            return subquery;
        }

        /// <summary>
        /// Builds the matching IN clause from values already joined as A','B, for example " AND
        /// EMPLOYEE.DEPARTMENT_CODE IN ('D1','D2')" when the search is by DEP.
        /// </summary>
        protected string GenerateSubQueryFromAdHocQueryInclude(string categry, string subquery)
        {
            subquery = subquery.Substring(0, subquery.Length);

            subquery = " AND EMPLOYEE." + GetColumnName() + " IN ('" + subquery + "')";

            return subquery;
        }

        /// <summary>
        /// Closes the connection at the end of every request, whatever path the handlers took.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Builds the named parameters that every empsp count and fetch call receives. The values
        /// come from session fields, the page window and the current controls, so SearchParam, and
        /// GetPage too when paging matters, must run first. A new dictionary is built on each call.
        /// </summary>
        protected Dictionary<string, object> GetParameter()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            // month
            DateTime lastDayOfTheMonth;
            DateTime firstDayOfTheMonth;
            DateTime LastDate;
            DateTime FirstDate;

            // Takes the month from characters 4 and 5 of the login period. For month 2 of 2024,
            // monthStart moves on to 2024-03-01, one day back gives 2024-02-29, and the first day
            // is 2024-02-01.
            DateTime monthStart = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1);
            monthStart = monthStart.AddMonths(1);

            lastDayOfTheMonth = monthStart.AddDays(-1);
            firstDayOfTheMonth = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1);



            // year
            LastDate = DateTime.Parse("31/12/" + syear);
            FirstDate = DateTime.Parse("01/01/" + syear);



            // param go mssql command
            param.Add("@SEARCHFOR", sQueryString);
            param.Add("@COMPANYCODE", sCompany);
            param.Add("@QUERY", UQuery);
            param.Add("@SEARCH", searchparam);
            param.Add("@STARTDATE", startDate);
            param.Add("@ENDDATE", endDate);

            // The month bounds come from the login period. The year bounds come from syear and
            // repeat what Page_Load put in startDate and endDate.
            param.Add("@LASTDAYOFTHEMONTH", lastDayOfTheMonth);
            param.Add("@FIRSTDAYOFTHEMONTH", firstDayOfTheMonth);
            param.Add("@FIRST_DATE_OF_THE_YEYAR", FirstDate);
            param.Add("@LAST_DATE_OF_THE_YEYAR", LastDate);

            // The same user query is sent as both @QUERY and @RS_QUERY, including any clause
            // ApplyRetrieveSelected added in this request.
            param.Add("@RS_QUERY", UQuery);
            // Raw pipe-separated ticked values, sent as they are without the quoting that the
            // include and exclude clauses apply.
            param.Add("@selectedValueOnly", hfSelectedEmpNo.Value);


            param.Add("@PERIOD", LoginSession.Period);
            param.Add("@CYCLE", LoginSession.Cycle);
            param.Add("@YEAR", LoginSession.Year);
            param.Add("@ISTRIAL", PRistrial);

            param.Add("@START", pstart);
            param.Add("@END", pend);
            param.Add("@EMP_NO_IN", "");
            param.Add("@WAGEQUERY", "");

            param.Add("@CATEGORY", ddlSearchCriterier.SelectedValue);


            return param;
        }

        /// <summary>
        /// Turns the stored rowcount and psize into a page count and a row window. For 45 rows at
        /// 20 per page, integer division gives 2 and the remainder 5 adds a page, so pcount is 3;
        /// with startcount 2 the window is rows 21 to 40.
        /// </summary>
        protected void GetPage()
        {
            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];

            // rowcount / psize is an integer division that already drops the fraction, and the
            // remainder test below adds the partial last page.
            pcount = Convert.ToInt16( Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
                pcount = pcount + 1;
            ViewState["pcount"] = pcount;

            pstart = ((startcount - 1) * psize) + 1;
            pend = (pstart - 1) + psize;
            ViewState["startcount"] = startcount;
            lblTotalCount.Text = rowcount.ToString();
        }

        protected void BindDataEmployeeSearch()
        {
            bool success = true;
            GetPage();
            try
            {
                // For ENO, ENA and NRIC the query returns only the rows of the current page.
                if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
                {
                    success = empsp.GetAllEmployeeSearch(ref DbConn, "stblEmpSearch", GetParameter());
                   
                }
                else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
                {
                    // For PAYGROUP with Retrieve Selected ticked, nothing is fetched here; the
                    // grid binds whatever stblEmpSearch already holds.
                    if (checkedRetrieveSelected.Checked)
                    {
                    }
                    else
                    {

                        // The table is loaded only when the count step has not already filled it
                        // in this request.
                        if (DbConn.dbDataSet.Tables["stblEmpSearch"] == null)
                            success = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
         

                    }

                }
                else
                {

                    if (DbConn.dbDataSet.Tables["stblEmpSearch"] == null)
                        success = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                }

               
                if (!success)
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

            // The grid's own pager row is hidden because paging runs through the page dropdown and
            // the first, previous, next and last buttons.
            if (grdSearch.Rows.Count > 0)
                grdSearch.BottomPagerRow.Attributes["style"] = "display:none";
        }
        /// <summary>
        /// Wraps every case-insensitive match of the search words in a highlight span. Spaces
        /// become alternation, so "ali tan" becomes the pattern ali|tan. The search text is used as
        /// a regular expression as typed.
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RegExp = null;
            string SearchStr = txtSearchCriterier.Text.ToString();
            RegExp = new Regex(SearchStr.Replace(" ", "|").Trim(), RegexOptions.IgnoreCase);

            return RegExp.Replace(InputTxt, new MatchEvaluator(ReplaceKeyWords));
        }
        /// <summary>
        /// Match evaluator for Highlight that returns the matched text inside a span with the
        /// highlight class.
        /// </summary>
        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";
        }
        /// <summary>
        /// Rebuilds the custom pager after each bind. With no pager row every navigation button is
        /// greyed out; otherwise the page list is refilled and the buttons are enabled or greyed
        /// for the current position.
        /// </summary>
        protected void grdSearch_DataBound(object sender, EventArgs e)
        {
            GridViewRow pagerRow = grdSearch.BottomPagerRow;

            if (pagerRow == null)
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
                ddlPageSize.Enabled = true;
                ddlPages.Enabled = true;

                pagerRow.Visible = true;
                // Sets the grid's page to match the 1-based startcount, so the page list can
                // select the matching entry.
                grdSearch.PageIndex = startcount - 1;

                if (ddlPages != null)
                {

                    // pcount is read back from ViewState because this event can run in a request
                    // where GetPage set nothing.
                    if (ViewState["pcount"] != null)
                        pcount = (int)ViewState["pcount"];

                    ddlPages.Items.Clear();

                    // Lists pages 1 to pcount and selects the current one; with pcount 3 and
                    // PageIndex 1 the list holds 1, 2, 3 with 2 selected.
                    for (int i = 0; i < pcount; i++)
                    {
                        int pageNo = i + 1;
                        ListItem li = new ListItem(pageNo.ToString(), pageNo.ToString());
                        ddlPages.Items.Add(li);

                        if (i == grdSearch.PageIndex)
                            li.Selected = true;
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

                // One page greys out all four buttons. On the first page only First and Previous
                // are greyed, and on the last page only Next and Last; with pcount 3 and PageIndex
                // 2, 2 + 1 == 3 marks the last page.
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

                    if (grdSearch.PageIndex + 1 == pcount)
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
        }

        /// <summary>
        /// Handles the first, prev, next and last commands by moving startcount within 1 to pcount.
        /// It then reapplies the ticked-selection filter and runs a full Search, which counts again
        /// before binding the new page.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            if (ViewState["pcount"] != null)
                pcount = (int)ViewState["pcount"];

            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];


            // Zero-based index of the current page, used for the bounds checks. With pcount 3 and
            // startcount 3, next is ignored because index 2 is not below 2.
            intCurIndex = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {

                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (intCurIndex > 0)
                    {
                        startcount = startcount - 1;
                    }
                    break;
                case "next":
                    if (intCurIndex < (pcount - 1))
                    {
                        startcount = startcount + 1;
                    }
                    break;
                case "last":
                    // Last jumps straight to the stored page count; when pcount is 0 this leaves
                    // startcount at 0.
                    startcount = pcount;
                    break;
                default:
                    break;
            }
            // ApplyRetrieveSelected must run before Search so that GetParameter sends the extended
            // UQuery.
            ApplyRetrieveSelected();
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Connects each normal or alternate data row's checkbox to the client ChildClick function,
        /// passing the row's trimmed hidden value so the browser can track ticked items.
        /// </summary>
        protected void grdSearch_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if ((e.Row.RowType == DataControlRowType.DataRow) && ((e.Row.RowState == DataControlRowState.Normal) || (e.Row.RowState == DataControlRowState.Alternate)))
            {
                CheckBox chkBxSelect = (CheckBox)e.Row.Cells[0].FindControl("chkItemchecked");
                HiddenField hfield = (HiddenField)e.Row.Cells[0].FindControl("hdnFldId");
                chkBxSelect.Attributes["onclick"] = string.Format("javascript:ChildClick(this,document.getElementById('{0}'),'{1}');", null, hfield.Value.Trim());

            }
        }

        /// <summary>
        /// Turns the ticked values into an include or exclude clause and stores it in the payroll
        /// session token as the AD-HOC query. It then clears the cached selected-employee and
        /// employee-data session entries, reports success and searches again.
        /// </summary>
        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            string empNo = string.Empty;
            empNo = hfSelectedEmpNo.Value;

            // A value must be longer than one character to count as a selection; otherwise the
            // user is warned and nothing changes.
            if (empNo != string.Empty && empNo.Length > 1)
            {
                // Single quotes are doubled first, then each pipe separator becomes ','. So
                // "A01|A02" becomes A01','A02, which the generator wraps in quotes and
                // parentheses.
                empNo = empNo.Replace("'", "''").Replace("|", "','");

                if(chkApplyExclusive.Checked)
                    empNo = GenerateSubQueryFromAdHocQueryExclude(ddlSearchCriterier.SelectedValue, empNo);
                else
                    empNo = GenerateSubQueryFromAdHocQueryInclude(ddlSearchCriterier.SelectedValue, empNo);



                ((EPayrollToken)Session["EPayrollToken"]).QueryCode = "AD-HOC";
                ((EPayrollToken)Session["EPayrollToken"]).XQuery = empNo;
                lblQuery.Text = EPayrollSession.QueryCode;

                Session["empIDSelected"] = null;
                Session["empNameSelected"] = null;
                EPayrollSession.SelectedEmpNo = "";
                EPayrollSession.SelectedEmpName = "";

                Session["employeedata_session"] = null;
                Session["zero_employee_count_first_tab"] = null;

                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Query Activated.", false);
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
                OpenDB();
                Search();
                CloseDB();
               

            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select at least one.", false);
            }
        }

        /// <summary>
        /// Clears the search text, adds the include or exclude clause for the ticked values to
        /// UQuery when the box is ticked, then counts and binds again.
        /// </summary>
        protected void checkedRetrieveSelected_CheckedChanged(object sender, EventArgs e)
        {
            txtSearchCriterier.Text = string.Empty;
            if (checkedRetrieveSelected.Checked)
            {
                string empNo = string.Empty;
                empNo = hfSelectedEmpNo.Value;

                if (empNo != string.Empty && empNo.Length > 1)
                {

                    empNo = empNo.Replace("'", "''").Replace("|", "','");

                    if (chkApplyExclusive.Checked)
                        empNo = GenerateSubQueryFromAdHocQueryExclude(ddlSearchCriterier.SelectedValue, empNo);
                    else
                        empNo = GenerateSubQueryFromAdHocQueryInclude(ddlSearchCriterier.SelectedValue, empNo);

                    // The clause changes UQuery for this request only, because Page_Load reloads
                    // UQuery on every request.
                    UQuery = UQuery + empNo;
                }
            }



            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            searchparam = SearchParam();
            bool success = false;
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
            {
                success = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
            }
            else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
            {
                success = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(),false);
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;

            }
            else
            {
                success = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }


            if (!success)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                ViewState["rowcount"] = rowcount;
                BindDataEmployeeSearch();
                CloseDB();
                
            }
        }

        /// <summary>
        /// Switching the search-by category drops the current selection, relabels the grid columns,
        /// unticks Retrieve Selected, and then counts and binds for the new category.
        /// </summary>
        protected void ddlSearchCriterier_SelectedIndexChanged(object sender, EventArgs e)
        {
            hfSelectedEmpNo.Value = string.Empty;
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";

            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
            }






            checkedRetrieveSelected.Checked = false;
            CheckForDataChanges = false;
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            searchparam = SearchParam();
            
            bool success = false;
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
            {
                success = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
            }
            else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
            {
                success = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;

            }
            else
            {
                success = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }

            if (!success)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                ViewState["rowcount"] = rowcount;
                BindDataEmployeeSearch();
                CloseDB();
            }
        }

        /// <summary>
        /// Jumps to the page picked in ddlPages without counting again; GetPage reuses the rowcount
        /// saved in ViewState.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            searchparam = SearchParam();
            // The dropdown index is zero-based, so index 0 becomes page 1.
            startcount = ddlPages.SelectedIndex + 1;

            ApplyRetrieveSelected();
            OpenDB();
            BindDataEmployeeSearch();
            CloseDB();
        }

        /// <summary>
        /// Counts the matches for the current category and text, stores the count in ViewState and
        /// binds. The caller must set psize and open the connection first.
        /// </summary>
        protected void Search()
        {
            bool success = false;

            // Refreshes searchparam from the current search text before the parameters are built.
            searchparam = SearchParam();

            
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
            {
                success = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);
            }
            else if (ddlSearchCriterier.SelectedValue == "PAYGROUP")
            {
                success = empsp.RowCountPayGroup(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter(), false);
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;

            }
            else
            {
                success = empsp.RowCountCodeType(ref DbConn, "stblEmpSearch", ddlSearchCriterier.SelectedValue, GetParameter());
                rowcount = DbConn.dbDataSet.Tables["stblEmpSearch"].Rows.Count;
            }

            if (!success)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                ViewState["rowcount"] = rowcount;
                BindDataEmployeeSearch();
            }
        }

        /// <summary>
        /// When Retrieve Selected is ticked and values are present, appends the include or exclude
        /// clause for the ticked values to UQuery for this request.
        /// </summary>
        private void ApplyRetrieveSelected()
        {
            if (checkedRetrieveSelected.Checked)
            {
                string empNo = hfSelectedEmpNo.Value;

                if (empNo != string.Empty && empNo.Length > 1)
                {
                    empNo = empNo.Replace("'", "''").Replace("|", "','");

                    if (chkApplyExclusive.Checked)
                        empNo = GenerateSubQueryFromAdHocQueryExclude(ddlSearchCriterier.SelectedValue, empNo);
                    else
                        empNo = GenerateSubQueryFromAdHocQueryInclude(ddlSearchCriterier.SelectedValue, empNo);

                    UQuery = UQuery + empNo;
                }
            }
        }

        protected string SearchParam()
        {

            string strEmpNo = string.Empty;
            string strEmpName = string.Empty;
            string strNewIC = string.Empty;
            string strColumn = string.Empty;
            string strEmp = string.Empty;
            if (ddlSearchCriterier.SelectedValue == "ENO")
            {
                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    // The searched field gets '%text%' with quotes doubled. The other two fields
                    // get " '%%'", which matches any non-null value, and the IS NULL branches let
                    // null values through.
                    strEmpNo = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''"));
                    strEmpName = string.Format("{0} '%{0}%'", string.Empty);
                    strNewIC = string.Format("{0} '%{0}%'", string.Empty);                
                }
                else
                {
                    strEmpNo = string.Format("{0} '%{0}%'", string.Empty);
                    strEmpName = string.Format("{0} '%{0}%'", string.Empty);
                    strNewIC = string.Format("{0} '%{0}%'", string.Empty);
                }                  
            }


            if (ddlSearchCriterier.SelectedValue == "ENA")
            {
                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    strEmpName = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''"));
                    strEmpNo = string.Format("{0} '%{0}%'", string.Empty);
                    strNewIC = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    strEmpNo = string.Format("{0} '%{0}%'", string.Empty);
                    strEmpName = string.Format("{0} '%{0}%'", string.Empty);
                    strNewIC = string.Format("{0} '%{0}%'", string.Empty);
                }             
            }
            if (ddlSearchCriterier.SelectedValue == "NRIC")
            {
                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    strNewIC = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''"));
                    strEmpNo = string.Format("{0} '%{0}%'", string.Empty);
                    strEmpName = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    strEmpNo = string.Format("{0} '%{0}%'", string.Empty);
                    strEmpName = string.Format("{0} '%{0}%'", string.Empty);
                    strNewIC = string.Format("{0} '%{0}%'", string.Empty);
                }              
            }
            // An unknown category gives an empty column name, so DEPARTMENT_CODE is used instead.
            string columnName = GetColumnName();
            if (columnName == string.Empty)
            {
                columnName = "DEPARTMENT_CODE";
            }          
            strColumn = string.Format("{0} '%{0}%'", string.Empty);
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "ENA" || ddlSearchCriterier.SelectedValue == "NRIC")
            {
                // For ENO and search text ab the result is (EMP_NO LIKE '%ab%' OR EMP_NO IS NULL)
                // AND (EMP_NAME LIKE  '%%' OR EMP_NAME IS NULL) AND (NEW_IC LIKE  '%%' OR NEW_IC
                // IS NULL).
                strEmp = "(EMP_NO LIKE " + strEmpNo
                        + " OR EMP_NO IS NULL) AND "
                        + " (EMP_NAME LIKE " + strEmpName
                        + " OR EMP_NAME IS NULL) AND "
                        + "(NEW_IC LIKE "
                        + strNewIC
                        + " OR NEW_IC IS NULL)";
            }
            else
            {
                if (!string.IsNullOrEmpty(txtSearchCriterier.Text))
                {
                    strEmpNo = string.Format("'%{0}%'", txtSearchCriterier.Text.Trim().Replace("'", "''"));
                }
                else
                {
                    strEmpNo = string.Format("{0} '%{0}%'", string.Empty);
                }

                // For DEP and text D1 this gives (DEPARTMENT_CODE LIKE'%D1%' OR DEPARTMENT_CODE IS
                // NULL); the string '%...%' follows LIKE with no space.
                strEmp = "(" + columnName + " LIKE" + strEmpNo
                         + " OR " + columnName + " IS NULL)";
            }
            // The cookie is written on every call, so the latest category is what a later first
            // visit restores.
            mycookie.Values["serarchby"] = ddlSearchCriterier.SelectedValue;
            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            return strEmp;
        }

        /// <summary>
        /// A new page size keeps startcount at its default of 1, so the count and bind start again
        /// on the first page.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            ApplyRetrieveSelected();
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Search text containing DELETE, INSERT, UPDATE, DROP TABLE, ALTER TABLE or SELECT, in any
        /// case, is refused with an error and no search runs; any other text searches from page 1.
        /// </summary>
        protected void txtSearchCriterier_TextChanged(object sender, EventArgs e)
        {
                if (txtSearchCriterier.Text.ToUpper().Contains("DELETE")
                    || txtSearchCriterier.Text.ToUpper().Contains("INSERT")
                    || txtSearchCriterier.Text.ToUpper().Contains("UPDATE")
                    || txtSearchCriterier.Text.ToUpper().Contains("DROP TABLE")
                    || txtSearchCriterier.Text.ToUpper().Contains("ALTER TABLE")
                    || txtSearchCriterier.Text.ToUpper().Contains("SELECT"))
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
        /// Maps a search-by code, in any case, to the employee column it filters. ENA maps to
        /// EMP_NO like ENO, so selections made while searching by name still filter by employee
        /// number. An unknown code returns an empty string.
        /// </summary>
        protected string GetColumnName()
        {
            string struser = string.Empty;
            string strddlValue = ddlSearchCriterier.SelectedValue;
            if (strddlValue.ToUpper() == "DEP")
            {
                struser = "DEPARTMENT_CODE";
            }
            else if (strddlValue.ToUpper() == "CAT")
            {
                struser = "CATEGORY_CODE";
            }
            else if (strddlValue.ToUpper() == "CST")
            {
                struser = "COST_CENTRE_CODE";
            }
            else if (strddlValue.ToUpper() == "OCU")
            {
                struser = "OCCUPATION_CODE";
            }
            else if (strddlValue.ToUpper() == "JOB")
            {
                struser = "JOB_GRADE_CODE";
            }
            else if (strddlValue.ToUpper() == "SEC")
            {
                struser = "SECTION_CODE";
            }
            else if (strddlValue.ToUpper() == "REL")
            {
                struser = "RELIGION_CODE";
            }
            else if (strddlValue.ToUpper() == "RAC")
            {
                struser = "RACE_CODE";
            }
            else if (strddlValue.ToUpper() == "GEN")
            {
                struser = "SEX";
            }
            else if (strddlValue.ToUpper() == "NAT")
            {
                struser = "NATIONAL_CODE";
            }
            else if (strddlValue.ToUpper() == "MAS")
            {
                struser = "MARITAL_Status";
            }
            else if (strddlValue.ToUpper() == "PAT")
            {
                struser = "PAY_TYPE";
            }
            else if (strddlValue.ToUpper() == "DIV")
            {
                struser = "DIVISION_CODE";
            }
            else if (strddlValue.ToUpper() == "SALARY")
            {
                struser = "SALARY";
            }
            else if (strddlValue.ToUpper() == "CLS")
            {
                struser = "CLASSIFICATION_CODE";
            }
            else if (strddlValue.ToUpper() == "LSC")
            {
                struser = "LEAVE_SCHEME";
            }
            else if (strddlValue.ToUpper() == "BEN")
            {
                struser = "BENEFIT_SCHEME";
            }
            else if (strddlValue.ToUpper() == "SVS")
            {
                struser = "GRADE";
            }
            else if (strddlValue.ToUpper() == "ENO")
            {
                struser = "EMP_NO";
            }
            else if (strddlValue.ToUpper() == "ENA")
            {
                struser = "EMP_NO";
            }
            else if (strddlValue.ToUpper() == "PAYGROUP")
            {
                struser = "PAY_GROUP";
            }
            else if (strddlValue.ToUpper() == "NRIC")
            {
                struser = "NEW_IC";
            }
            return struser;
        }

        /// <summary>
        /// Applies the same keyword rejection as a text change; otherwise it searches from page 1
        /// with the current page size.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
                if (txtSearchCriterier.Text.ToUpper().Contains("DELETE")
                    ||txtSearchCriterier.Text.ToUpper().Contains("INSERT") 
                    ||txtSearchCriterier.Text.ToUpper().Contains("UPDATE") 
                    ||txtSearchCriterier.Text.ToUpper().Contains("DROP TABLE") 
                    ||txtSearchCriterier.Text.ToUpper().Contains("ALTER TABLE") 
                    || txtSearchCriterier.Text.ToUpper().Contains("SELECT"))
                {
                    MsgBox.ErrPrompt(this.Page, "Invalid SQL Query");
                    
                }
                else 
                {
                    psize = Convert.ToInt16(ddlPageSize.SelectedValue);
                    OpenDB();
                    Search();
                    CloseDB();
                }
        }


    }
}
