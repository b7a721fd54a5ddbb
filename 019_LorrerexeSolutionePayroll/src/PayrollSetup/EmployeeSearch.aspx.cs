/*
 * Serves a pop-up page that searches, filters and pages employee records and passes the chosen
 * employee number and name back to the page that opened it through a client-side SetEmpNo call.
 * Page_Load reads login and payroll session values and query-string switches into fields. On the
 * first request it fills the company and filter lists, counts the matching rows and binds the
 * first page. Each search handler rebuilds the WHERE fragment in SearchParam, recounts through
 * Search, and binds one page of rows; GetPage turns the current page number and page size into a
 * 1-based row range that GetParameter sends as @START and @END. Paging state is kept in ViewState
 * and in Session, and several handlers clear the Session keys so the next bind recomputes it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EmployeeSearch : EPayrollBasePage
    {
        #region Declaration  

        /// <summary>
        /// Total number of matching rows from the last count, kept in ViewState["rowcount"] so
        /// later postbacks can page without counting again.
        /// </summary>
        private int rowcount = 0;
        /// <summary>
        /// Rows per page, taken from ddlPageSize or Session["psize"]; GetPage divides by it, so it
        /// must be nonzero when a page is computed.
        /// </summary>
        private int psize = 0;
        private int pstart = 0;
        private int pend = 0;
        private int pcount = 0;
        /// <summary>
        /// Current page number, 1-based; Paginate and ddlPages change it, and grdSearch_DataBound
        /// turns it into the 0-based PageIndex.
        /// </summary>
        private int startcount = 1;
        private string smartSearchBy = string.Empty;
        /// <summary>
        /// Value of the GetParam query string, sent back unchanged as the second argument of the
        /// client SetEmpNo call.
        /// </summary>
        private string param = string.Empty;
        private string sShowAllCompany = string.Empty;
        private string sEmployeeCompany = string.Empty;
        private string sQueryString = string.Empty;
        private int intCurIndex = 0;
        Lorrerex.eSolution.ePayroll.Adapters.EmployeeSearchPaging empsp = new Lorrerex.eSolution.ePayroll.Adapters.EmployeeSearchPaging();
        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
        private Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter adtComp = new Lorrerex.eSolution.ePayroll.Adapters.CompanyAdapter();
        private string PRperiod = string.Empty;
        private string PRcycle = string.Empty;
        private string PRistrial = string.Empty;
        private string UQuery;
        private string XQuery;
        private string syear;
        private string sCompany;
        private string sCycle;
        private string sPeriod;
        private string country;
        private string searchparam;
        private string smonth;
        private DateTime startDate;
        private DateTime endDate;       
        /// <summary>
        /// A single cookie instance that SearchParam refills and appends to the response each time
        /// it runs, so the chosen "search by" option is remembered.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("EmployeeSearchByCookies");

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Year, cycle, period and month come from the login session; the date fields stay at
            // their default when there is no token or the year is empty.
            if (LoginSession.LoginToken != null)
            {
                syear = LoginSession.LoginToken.Year;
                if (!string.IsNullOrEmpty(syear))
                {
                    // The strings are in day/month/year order, so the parse relies on the current
                    // culture reading the day first.
                    startDate = Convert.ToDateTime("01/01/" + syear);
                    endDate = Convert.ToDateTime("31/12/" + syear);
                }
                sCycle = LoginSession.Cycle;
                sPeriod = LoginSession.Period;
                smonth = LoginSession.Month;
            }
            if (Session["EPayrollToken"] != null)
            {
                sCompany = EPayrollSession.SCompanyCode;
                country = EPayrollSession.Country;
                XQuery = EPayrollSession.XQuery;
                sShowAllCompany = EPayrollSession.ShowAllCompany;
                sEmployeeCompany = EPayrollSession.SEmpCompanyCode;
            }

            if (Request.QueryString["param"] != null)
            {
                sQueryString = Request.QueryString["param"];
            }

            // With "QE" the access query from the payroll session is cleared, so neither the
            // company list nor the search is narrowed by it.
            if (sQueryString == "QE")
            {
                XQuery = "";
            }

            // With "PR" the period, cycle and trial flag come from the query string and replace
            // the login values in GetParameter; a missing trial flag becomes "F".
            if (sQueryString == "PR")
            {
                if (Request.QueryString["period"] != null)
                    PRperiod = Request.QueryString["period"];

                if (Request.QueryString["cycle"] != null)
                    PRcycle = Request.QueryString["cycle"];

                if (Request.QueryString["Istrial"] != null)
                    PRistrial = Request.QueryString["Istrial"];
                PRistrial = PRistrial == string.Empty ? "F" : PRistrial.ToString();
            }
            // For "LAR" the start date becomes the first day of the login month, with the month
            // padded to two digits.
            if (sQueryString == "LAR")
                startDate = Convert.ToDateTime("01/" + smonth.PadLeft(2, '0') + "/" + syear);
            // For this code the start date is the last day of the login month, found by taking the
            // first of the month, adding a month and subtracting a day.
            if (sQueryString == "P_LORREVEX")
                startDate = Convert.ToDateTime("01/" + smonth.PadLeft(2, '0') + "/" + syear).AddMonths(1).AddDays(-1);
            
            // UQuery must be set before the company list and GetParameter use it, on both the
            // first request and postbacks.
            UQuery = adtGlobal.EmsGlobalQuery();

            if (Request.QueryString["btnId"] != null)
            {
                hidBtnId.Value = Request.QueryString["btnId"];
            }
            if (Request.QueryString["ColumnName"] != null)
            {
                hidColumnName.Value = Request.QueryString["ColumnName"];
            }
            

            // The initial load runs only on the first request; postbacks are handled by the
            // control event handlers.
            if (!Page.IsPostBack)
            {
                CheckForDataChanges = false;

                // A page size left in Session is reused, but the list falls back to "10" when that
                // size is not one of its items.
                if (Session["psize"] != null)
                {
                    psize = Convert.ToInt32(Session["psize"]);
                    ddlPageSize.SelectedValue = ddlPageSize.Items.FindByValue(psize.ToString()) != null ? psize.ToString() : "10";
                }
                else
                    psize = Convert.ToInt16(ddlPageSize.SelectedValue);


                // The connection is opened before the dropdowns are filled, because the company
                // lookup runs on DbConn.
                OpenDB();


                //	 Initial			 
                dropdowndatabind();

                // Restores the last "search by" choice from the cookie written by SearchParam, if
                // the value is still one of the list's options.
                if (Request.Cookies["EmployeeSearchByCookies"] != null)
                {

                    string serarchbyvalue = Request.Cookies["EmployeeSearchByCookies"].Values["serarchby"];
                    if (ddlSearchCriterier.Items.FindByValue(serarchbyvalue) != null)
                    {
                        ddlSearchCriterier.SelectedValue = serarchbyvalue;
                    }
                }

                // The selected company is chosen in this order: the session company, then the
                // employee's own company, then the first item in the list. Only in the last case
                // are the two company fields overwritten.
                if (ddlCompany.Items.FindByValue(sCompany) != null)
                    ddlCompany.SelectedValue = sCompany;
                else if (sEmployeeCompany != string.Empty && ddlCompany.Items.FindByValue(sEmployeeCompany) != null)
                    ddlCompany.SelectedValue = sEmployeeCompany;
                else if (ddlCompany.Items.Count > 0)
                {
                    ddlCompany.SelectedIndex = 0;
                    sCompany = ddlCompany.SelectedValue;
                    sEmployeeCompany = ddlCompany.SelectedValue;
                }

                // searchparam must be built before the count, because GetParameter reads it as
                // @SEARCH.
                searchparam = SearchParam();
                bool q = false;

                // For "IR21" and "RS" two date columns are appended to the grid, formatted as
                // day/month/year.
                if (!Page.IsPostBack && (sQueryString == "IR21" || sQueryString == "RS"))
                {
                    BoundField bf = new BoundField();
                    bf.DataField = "LAST_PAYMENT_DATE";
                    bf.HeaderText = "LAST PAYMENT DATE";
                    bf.DataFormatString = "{0:dd/MM/yyyy}";
                    bf.HeaderStyle.Wrap = false;
                    grdSearch.Columns.Add(bf);

                    BoundField bf2 = new BoundField();
                    bf2.DataField = "TERMINATION_DATE";
                    bf2.HeaderText = "TERMINATION DATE";
                    bf2.DataFormatString = "{0:dd/MM/yyyy}";
                    bf2.HeaderStyle.Wrap = false;
                    grdSearch.Columns.Add(bf2);
                }

                // Counts the matching rows first, so that GetPage can work out the page count
                // before the page itself is fetched.
                q = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);

                // On a failed count the error is shown and the load stops before anything is
                // bound.
                if (!q)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                ViewState["rowcount"] = rowcount;

                BindDataEmployeeSearch();

                base.CloseDB();

                txtSearchCriterier.Focus();
            }

            // Runs on every request so the first grid column stays hidden after postbacks too.
            HideSelectColumn();


            if (Request.QueryString["SmartSearchBy"] != null)
                smartSearchBy = Request.QueryString["SmartSearchBy"].ToString();

            if (!string.IsNullOrEmpty(smartSearchBy))
            {
                ddlSearchCriterier.SelectedValue = smartSearchBy;
            }

            if (Request.QueryString["GetParam"] != null)
            {
                param = Request.QueryString["GetParam"];
            }

            // Because && binds tighter than ||, this reads: (setting present and "1") or a large
            // employee count. In that mode Enter clicks the visible search button. Otherwise each
            // key press calls doClick for the hidden button, and the search button is hidden.
            if (ConfigurationManager.AppSettings["OffSmartSearchEmployee"] != null && ConfigurationManager.AppSettings["OffSmartSearchEmployee"] == "1" || EPayrollSession.IsLargeEmpCount == "1")
            {
                txtSearchCriterier.Attributes.Clear();
                txtSearchCriterier.AutoPostBack = false;
                txtSearchCriterier.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnSearch.ClientID + "').click();return false;}} else {return true}; ");

            }
            else
            {
                txtSearchCriterier.Attributes.Add("onKeyPress", "doClick('" + btnHidden.ClientID + "',event)");
                btnSearch.Visible = false;
            }
            // The "ET" filter option is removed unless the customization setting equals the value
            // tested here.
            if (EPayrollSession.Customize_Company != "LORREVEX")
            {
                ddlFilterBy.Items.Remove(ddlFilterBy.Items.FindByValue("ET"));
                ddlFilterBy.DataBind();
            }
        }

        /// <summary>
        /// Closes the connection at the end of every request, including paths that returned early
        /// after an error.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Hides the first column, through the column definition when the grid has declared columns
        /// and otherwise cell by cell on the header and each row.
        /// </summary>
        private void HideSelectColumn()
        {
            if (grdSearch.Columns.Count > 0)
            {
                grdSearch.Columns[0].Visible = false;
            }
            else
            {
                grdSearch.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow r in grdSearch.Rows)
                {
                    r.Cells[0].Visible = false;
                }
            }
        }

        /// <summary>
        /// Builds the named parameter set used by both the row count and the page query. Every call
        /// reads the current field values, so searchparam, pstart and pend must already be set.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, object> GetParameter()
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            // Period is read as having the month in characters 4–5. For example, "03" there gives
            // month 3: fdate is the first of that month, and lddate is the first of the next month
            // minus one day, which is the month's last day.
            DateTime lddate = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32((LoginSession.Period.Substring(4, 2))), 1).AddMonths(1).AddDays(-1);
            DateTime fdate = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32((LoginSession.Period.Substring(4, 2))), 1);
            DateTime Ldate = DateTime.Parse("31/12/" + syear);
            DateTime FDate = DateTime.Parse("01/01/" + syear);

            parameter.Add("@SEARCHFOR", sQueryString);
            // GetHRDCompany is split on '|' and its first part is used as the company code when it
            // is not empty; otherwise the selected company is used.
            if (Request.QueryString["GetHRDCompany"] != null)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["GetHRDCompany"].Split('|')[0].ToString()))
                {
                    parameter.Add("@COMPANYCODE", Request.QueryString["GetHRDCompany"].Split('|')[0].ToString());
                }
                else
                {
                    parameter.Add("@COMPANYCODE", sCompany);
                }
            }
            else
            {
                parameter.Add("@COMPANYCODE", sCompany);
            }           
            parameter.Add("@QUERY", XQuery + UQuery);
            parameter.Add("@SEARCH", searchparam);
            parameter.Add("@STARTDATE", startDate);
            parameter.Add("@ENDDATE", endDate);
            parameter.Add("@LASTDAYOFTHEMONTH", lddate);
            parameter.Add("@FIRSTDAYOFTHEMONTH", fdate);
           parameter.Add("@FIRST_DATE_OF_THE_YEYAR", FDate);
            parameter.Add("@LAST_DATE_OF_THE_YEYAR", Ldate);
            // The wage query is sent only when wages are hidden in "Q" mode and editing with
            // hidden wages is not enabled; in every other case an empty string is sent.
            if (EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                parameter.Add("@WAGEQUERY", "");
            else
                parameter.Add("@WAGEQUERY", EPayrollSession.sIsWageHIde == "Q" ? EPayrollSession.WQuery : "");
            parameter.Add("@RS_QUERY", UQuery);
            // For "PR" the period and cycle read from the query string replace the login session
            // values.
            if (sQueryString == "PR")
            {
                parameter.Add("@PERIOD", PRperiod);
                parameter.Add("@CYCLE", PRcycle);
            }
            else
            {
                parameter.Add("@PERIOD", LoginSession.Period);
                parameter.Add("@CYCLE", LoginSession.Cycle);
            }
            parameter.Add("@ISTRIAL", PRistrial);
            parameter.Add("@START", pstart);
            parameter.Add("@END", pend);
            parameter.Add("@EMP_NO_IN", "");

            return parameter;
        }

        /// <summary>
        /// Works out the page count and the row range for startcount. When Session["pstart"] is
        /// empty it uses the current field values; otherwise it reloads page number and size from
        /// Session and recomputes the range from them.
        /// </summary>
        protected void GetPage()
        {
            //Page Number
            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];

            if (Session["pstart"] == null)
            {
                // Integer division is done before Floor, so for 25 rows with 10 per page this
                // gives 2, and the remainder check below raises it to 3.
                pcount = System.Convert.ToInt16(System.Math.Floor(System.Convert.ToDouble(rowcount / psize)));
                if (rowcount % psize != 0)
                    pcount++;
                // Page 3 with size 10 gives rows 21 to 30.
                pstart = (startcount - 1) * psize + 1;
                pend = pstart - 1 + psize;
            }
            else
            {
                pstart = (Session["pstart"] != null) ? Convert.ToInt32(Session["pstart"]) : 0;
                pend = (Session["pend"] != null) ? Convert.ToInt32(Session["pend"]) : 0;
                pcount = (Session["pcount"] != null) ? Convert.ToInt32(Session["pcount"]) : 0;
                // A missing Session value falls back to 0 here; with startcount 0 and size 10 the
                // range becomes rows -9 to 0.
                startcount = (Session["startcount"] != null) ? Convert.ToInt32(Session["startcount"]) : 0;
                psize = (Session["psize"] != null) ? Convert.ToInt32(Session["psize"]) : 0;

                pstart = (startcount - 1) * psize + 1;
                pend = pstart - 1 + psize;
            }

            // Paging is saved to Session only when no filter is chosen, so a filtered search does
            // not leave its paging behind for the next visit.
            if (ddlFilterBy.SelectedValue == string.Empty)
            {
                Session["pstart"] = pstart;
                Session["pend"] = pend;
                Session["pcount"] = pcount;
                Session["startcount"] = startcount;
                Session["psize"] = psize;
            }


            // Stored for Paginate and grdSearch_DataBound, which run on later postbacks after the
            // fields have been reset.
            ViewState["startcount"] = startcount;
            ViewState["pcount"] = pcount;

            lblFoundRecord.Text = rowcount.ToString() + " Record found.";
        }

        /// <summary>
        /// Binds one page of results: GetPage sets the row range, the adapter fills "stblEmpSearch"
        /// in DbConn's data set, and that table is bound to the grid.
        /// </summary>
        protected void BindDataEmployeeSearch()
        {
            bool q = false;

            //Paging
            GetPage();

            try
            {
                q = empsp.GetAllEmployeeSearch(ref DbConn, "stblEmpSearch", GetParameter());

                if (!q)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                DataTable dt = DbConn.dbDataSet.Tables["stblEmpSearch"];
                grdSearch.DataSource = dt;
                grdSearch.DataBind();
            }
            catch (Exception err)
            {
                MsgBox.ErrCatch(Page, err);
                CloseDB();
            }

            // The grid's own pager row is hidden in the browser, since the First, Previous, Next
            // and Last buttons and ddlPages handle paging.
            if (grdSearch.Rows.Count > 0)
                grdSearch.BottomPagerRow.Attributes["style"] = "display:none";

            ScriptManager1.SetFocus(txtSearchCriterier);
        }

        /// <summary>
        /// Fills the company list; the category list starts with a single blank item and stays
        /// disabled until a filter is picked.
        /// </summary>
        protected void dropdowndatabind()
        {
            CompanyDataBindByCountry();
            ddlCategorizedBy.Items.Insert(0, new ListItem("", ""));
            ddlCategorizedBy.Enabled = false;

        }


        /// <summary>
        /// Fills ddlCompany with the companies for the session country, keeping only those that
        /// also appear in the access result. The "ALL" row is always kept.
        /// </summary>
        protected void CompanyDataBindByCountry()
        {
            DataTable tblComp = null;
            DataTable dtaccess = new DataTable();

            bool q = adtComp.GetCompanyByCountry(ref DbConn, "stblComp", country);

            if (!q)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                // dtaccess receives the companies this user's access query allows; it is used
                // below as the allow-list.
                q = adtComp.GetCompanyByAccessQuery(ref DbConn, false, XQuery, UQuery, ref dtaccess);
                if (!q)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    //check privilege
                    if (DbConn.dbDataSet.Tables["stblComp"] != null && DbConn.dbDataSet.Tables["stblComp"].Rows.Count > 0)
                    {
                        tblComp = DbConn.dbDataSet.Tables["stblComp"];
                        List<DataRow> tobeRemove = new List<DataRow>();
                        foreach (DataRow dtrow in tblComp.Rows)
                        {
                            // Single quotes are doubled because the code is placed inside a quoted
                            // DataTable.Select filter expression.
                            var usernameval = dtrow["COMPANYCODE"].ToString().Trim().Replace("'", "''");
                            if (usernameval.ToString() == "ALL")
                            {

                            }
                            else
                            {
                                DataRow[] result = dtaccess.Select("COMPANYCODE='" + usernameval + "'");
                                if (result.Length == 0)
                                {
                                    tobeRemove.Add(dtrow);
                                }
                                else
                                {

                                }
                            }
                        }
                        // Rows are collected first and removed after the loop, because removing
                        // rows from tblComp.Rows while enumerating it would break the foreach.
                        if (tobeRemove.Count > 0)
                        {
                            foreach (DataRow dr in tobeRemove)
                            {
                                tblComp.Rows.Remove(dr);
                            }
                        }

                        Lorrerex.WebUtil.WebControl.FillDropDownList(tblComp, ddlCompany, "COMPANYCODE", "COMPANYNAME");

                        // Unless ShowAllCompany is "1", the blank, "ALL" and "NONE" entries are
                        // taken out so that only real companies can be picked.
                        if (sShowAllCompany != "1")
                        {
                            ddlCompany.Items.Remove(string.Empty);
                            ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("ALL"));
                            ddlCompany.Items.Remove(ddlCompany.Items.FindByValue("NONE"));
                            ddlCompany.DataBind();
                        }
                        else
                        {
                            ddlCompany.DataBind();
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Fires when a row is clicked (see RowDataBound). It sends that row's employee number and
        /// name to the opener's SetEmpNo script, JavaScript-encoded, together with param.
        /// </summary>
        protected void grdSearch_SeletedIndexChanged(object sender, EventArgs e)
        {
            string empno = grdSearch.DataKeys[grdSearch.SelectedIndex].Values["EMP_NO"].ToString().Trim();
            string empname = grdSearch.DataKeys[grdSearch.SelectedIndex].Values["EMP_NAME"].ToString().Trim();

            // Nothing is sent when the employee number is blank.
            if (!string.IsNullOrEmpty(empno))
            {
                string sScript = "SetEmpNo('" + HttpUtility.JavaScriptStringEncode(empno) + "','" + HttpUtility.JavaScriptStringEncode(param) + "','" + HttpUtility.JavaScriptStringEncode(empname) + "');";
                ScriptManager.RegisterClientScriptBlock(this.Page, typeof(GridView), "keyClientBlockSeletedEmpNo", sScript, true);
            }
        }

        protected void grdSearch_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Change the Cursor and over color of grdViewOverview                
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='var(--table-hover)'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                // Clicking anywhere on a row posts back the grid's "Select$index" command, which
                // raises grdSearch_SeletedIndexChanged for that row.
                e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.grdSearch, "Select$" + e.Row.RowIndex.ToString());
            }
        }

        /// <summary>
        /// Sets the enabled state and style of the custom paging buttons and rebuilds ddlPages from
        /// pcount. A null pager row, meaning the grid had nothing to page, disables all four
        /// buttons.
        /// </summary>
        protected void grdSearch_DataBound(object sender, EventArgs e)
        {
            GridViewRow gvr = grdSearch.BottomPagerRow;
            if (gvr == null)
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
                gvr.Visible = true;

                // The grid index is 0-based, while startcount is the 1-based page number.
                grdSearch.PageIndex = startcount - 1;

                if (ddlPages != null)
                {
                    if (ViewState["pcount"] != null)
                        pcount = (int)ViewState["pcount"];
                    ddlPages.Items.Clear();
                    // One item per page numbered 1 to pcount; the item for the current page is
                    // selected. For pcount 3 the items are "1", "2" and "3".
                    for (int i = 0; i < pcount; i++)
                    {
                        int pagenum = i + 1;
                        ListItem pageitem = new ListItem(pagenum.ToString(), pagenum.ToString());
                        ddlPages.Items.Add(pageitem);

                        if (i == grdSearch.PageIndex)
                            pageitem.Selected = true;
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

                // With one page all movement is disabled. On the first page only First and
                // Previous are disabled, and on the last page only Last and Next. On a middle page
                // all four stay enabled.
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
                    if ((grdSearch.PageIndex + 1) == pcount)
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
        /// Handles the four paging buttons through their CommandArgument. It moves startcount
        /// within 1 to pcount and then runs a full Search, which recounts the rows and binds the
        /// new page.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            if (ViewState["pcount"] != null)
                pcount = (int)ViewState["pcount"];

            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];

            // 0-based index of the current page, used for the bounds checks. With pcount 5 and
            // startcount 5, "next" leaves the page at 5.
            intCurIndex = (startcount - 1);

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
                    if (intCurIndex < (pcount - 1))
                    {
                        startcount++;
                    }
                    break;
                // "last" sets the page to pcount without the bounds check the other cases use.
                case "last":
                    startcount = pcount;
                    break;
            }

            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Jumps to the page picked in ddlPages without recounting. The page number is put in
        /// Session first so that GetPage, if it is reading from Session, picks up the new page.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            sCompany = ddlCompany.SelectedValue.Trim();
            searchparam = SearchParam();
            startcount = ddlPages.SelectedIndex + 1;

            Session["startcount"] = startcount;

            OpenDB();
            BindDataEmployeeSearch();
            CloseDB();
        }

        /// <summary>
        /// Fills the category list for the chosen filter with active codes of the matching category
        /// group, then searches again. An unlisted value, including blank, loads nothing.
        /// </summary>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);

            OpenDB();
            string selectedvalue = ddlFilterBy.SelectedValue;
            switch (selectedvalue)
            {
                case "CA": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "CAT", "IsActive", "1"); break;
                case "DE": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "DEP", "IsActive", "1"); break;
                case "DI": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "DIV", "IsActive", "1"); break;
                case "ED": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "EDU", "IsActive", "1"); break;
                case "JO": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "JOB", "IsActive", "1"); break;
                case "OC": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "OCU", "IsActive", "1"); break;
                case "SE": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "SEC", "IsActive", "1"); break;
                case "CC": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "CST", "IsActive", "1"); break;
                case "ET": Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCategorizedBy, "Code", "Code", "Desc", "Category", "ETT", "IsActive", "1"); break;
            }
            ddlCategorizedBy.Items.Insert(0, new ListItem("", ""));
            ddlCategorizedBy.Enabled = true;
            // A blank filter leaves the category list with blank entries only, selected and
            // disabled, so SearchParam applies no category.
            if (ddlFilterBy.SelectedValue == "")
            {
                ddlCategorizedBy.Items.Insert(0, new ListItem("", ""));
                ddlCategorizedBy.SelectedValue = "";
                ddlCategorizedBy.Enabled = false;
            }
            else
            {
                ddlCategorizedBy.Enabled = true;
            }
            Search();
            CloseDB();
        }

        /// <summary>
        /// After searching on a new category, the Session start and size are cleared so the next
        /// bind computes paging from the current fields.
        /// </summary>
        protected void ddlCategorizedBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();

            Session["pstart"] = null;
            Session["psize"] = null;
        }

        /// <summary>
        /// Maps the filter code to the employee column it filters on; an unknown or blank code
        /// gives an empty string, which SearchParam replaces with a default column.
        /// </summary>
        protected string GetColumnName()
        {
            string columnname = string.Empty;

            string selectedvalue = ddlFilterBy.SelectedValue;
            switch (selectedvalue)
            {
                case "CA": columnname = "CATEGORY_CODE"; break;
                case "DE": columnname = "DEPARTMENT_CODE"; break;
                case "DI": columnname = "DIVISION_CODE"; break;
                case "ED": columnname = "EDUCATION_CODE"; break;
                case "JO": columnname = "JOB_GRADE_CODE"; break;
                case "OC": columnname = "OCCUPATION_CODE"; break;
                case "SE": columnname = "SECTION_CODE"; break;
                case "CC": columnname = "COST_CENTRE_CODE"; break;
                case "ET": columnname = "EMP_TYPE"; break;
            }
            return columnname;
        }

        /// <summary>
        /// Starts a new search from page state: it clears all Session paging keys, takes the
        /// selected company, rebuilds the condition, recounts and binds. Callers must have opened
        /// the connection and set psize.
        /// </summary>
        protected void Search()
        {
            bool q = false;

            Session["pstart"] = null;
            Session["pend"] = null;
            Session["pcount"] = null;
            Session["startcount"] = null;
            Session["psize"] = null;

            sCompany = ddlCompany.SelectedValue.Trim();
            searchparam = SearchParam();

            q = empsp.GetRowCount(ref DbConn, GetParameter(), ref rowcount);

            if (!q)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            ViewState["rowcount"] = rowcount;

            BindDataEmployeeSearch();
        }

        protected string SearchParam()
        {
            string EMP_NO = string.Empty;
            string EMP_NAME = string.Empty;
            string NEW_IC = string.Empty;
            string EMP_ALIAS = string.Empty;
            string strcategory = string.Empty;
            string maincondition = string.Empty;

            // Single quotes are doubled because the value is put inside a quoted SQL literal.
            string searchValue = txtSearchCriterier.Text.Trim().Replace("'", "''");

            if (ddlSearchCriterier.SelectedValue == "ENO")
            {
                if (!string.IsNullOrEmpty(searchValue))
                {
                    // For example, "A12" gives EMP_NO = '%A12%'. Formatting an empty string into
                    // the pattern "{0} '%{0}%'" gives " '%%'".
                    EMP_NO = string.Format("'%{0}%'", searchValue);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                }
            }
            if (ddlSearchCriterier.SelectedValue == "ENA")
            {
                if (!string.IsNullOrEmpty(searchValue))
                {
                    EMP_NAME = string.Format("'%{0}%'", searchValue);
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                }
            }
            if (ddlSearchCriterier.SelectedValue == "ENR")
            {
                if (!string.IsNullOrEmpty(searchValue))
                {
                    NEW_IC = string.Format("'%{0}%'", searchValue);
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                }
            }
            if (ddlSearchCriterier.SelectedValue == "ALI")
            {
                if (!string.IsNullOrEmpty(searchValue))
                {
                    EMP_ALIAS = string.Format("'%{0}%'", searchValue);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    EMP_ALIAS = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NO = string.Format("{0} '%{0}%'", string.Empty);
                    EMP_NAME = string.Format("{0} '%{0}%'", string.Empty);
                    NEW_IC = string.Format("{0} '%{0}%'", string.Empty);
                }
            }

            // With no filter chosen, DEPARTMENT_CODE is used. The category part is then LIKE '%%',
            // so it still matches every row.
            string columnname = GetColumnName();

            // Handle when no request has been made.        
            if (columnname == string.Empty)
            {
                columnname = "DEPARTMENT_CODE";
            }

            if (!string.IsNullOrEmpty(ddlCategorizedBy.SelectedValue))
            {
                strcategory = string.Format(" = '{0}'", ddlCategorizedBy.SelectedValue.Replace("'", "''"));
            }
            else
            {
                strcategory = string.Format(" LIKE {0} '%{0}%'", string.Empty);
            }

            // For "ENO" with "A12" and no category this gives: (EMP_NO LIKE '%A12%' OR EMP_NO IS
            // NULL) AND (EMP_NAME LIKE '%%' OR EMP_NAME IS NULL) AND (NEW_IC LIKE '%%' OR NEW_IC
            // IS NULL) AND ISNULL(EMP_ALIAS,'') LIKE '%%' AND (DEPARTMENT_CODE LIKE '%%' OR
            // DEPARTMENT_CODE IS NULL).
            maincondition = "(EMP_NO LIKE " + EMP_NO + " OR EMP_NO IS NULL) AND (EMP_NAME LIKE " + EMP_NAME + " OR EMP_NAME IS NULL) AND (NEW_IC LIKE " + NEW_IC + " OR NEW_IC IS NULL) AND " +
                "  ISNULL(EMP_ALIAS,'') LIKE " + EMP_ALIAS + " AND(" + columnname + strcategory + " OR " + columnname + " IS NULL)";

            // The cookie is marked Secure only when forms authentication requires SSL and this
            // request came over a secure connection.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }

            // A side effect of every call is that the chosen "search by" value is stored in a
            // one-year cookie, which Page_Load reads back on the next first load.
            mycookie.Values["serarchby"] = ddlSearchCriterier.SelectedValue;
            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            return maincondition;
        }

        /// <summary>
        /// A new page size starts the search over from page 1 using the chosen size.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// Text containing any of these words in any letter case is rejected with a prompt and no
        /// search is run. The words are matched as substrings, so a longer word that contains one
        /// of them is rejected too.
        /// </summary>
        protected void txtSearchCriterier_TextChanged(object sender, EventArgs e)
        {
            if (txtSearchCriterier.Text.ToUpper().Contains("DELETE") || txtSearchCriterier.Text.ToUpper().Contains("INSERT") || txtSearchCriterier.Text.ToUpper().Contains("UPDATE") || txtSearchCriterier.Text.ToUpper().Contains("DROP TABLE") || txtSearchCriterier.Text.ToUpper().Contains("ALTER TABLE") || txtSearchCriterier.Text.ToUpper().Contains("SELECT"))
            {
                MsgBox.ErrPrompt(Page, "Invalid SQL Query");
                return;
            }

            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();

            // Search's bind may have written paging back to Session; clearing it afterwards makes
            // the next bind compute paging from the fields.
            Session["pstart"] = null;
            Session["pend"] = null;
            Session["pcount"] = null;
            Session["startcount"] = null;
            Session["psize"] = null;
        }

        /// <summary>
        /// Triggered by Enter through doClick when search-as-you-type is on. It picks the first row
        /// of the current results, so the top match is returned without a click.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            // Nothing is returned when the text box is empty.
            if (string.IsNullOrEmpty(txtSearchCriterier.Text))
            {
                return;
            }
            if (grdSearch.Rows.Count > 0)
            {
                string empno = grdSearch.DataKeys[0].Values["EMP_NO"].ToString().Trim();
                // Apostrophes in the name are replaced with spaces before the value is encoded for
                // the script.
                string empname = grdSearch.DataKeys[0].Values["EMP_NAME"].ToString().Trim().Replace("'", " ");
                if (!string.IsNullOrEmpty(empno))
                {
                    string sScript = "SetEmpNo('" + HttpUtility.JavaScriptStringEncode(empno) + "','" + HttpUtility.JavaScriptStringEncode(param) + "','" + HttpUtility.JavaScriptStringEncode(empname) + "');";
                    Page.ClientScript.RegisterStartupScript(typeof(Page), "keyClientBlockSeletedEmpNoEnter", sScript, true);
                }
            }

        }

        /// <summary>
        /// A new company starts the search over, because Search reads ddlCompany into sCompany.
        /// </summary>
        protected void ddlCompany_OnChanged(object sender, EventArgs e)
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();
        }

        /// <summary>
        /// The visible search button used when search-as-you-type is off. It applies the same
        /// keyword check and Session reset as the text-changed handler.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            if (txtSearchCriterier.Text.ToUpper().Contains("DELETE") || txtSearchCriterier.Text.ToUpper().Contains("INSERT") || txtSearchCriterier.Text.ToUpper().Contains("UPDATE") || txtSearchCriterier.Text.ToUpper().Contains("DROP TABLE") || txtSearchCriterier.Text.ToUpper().Contains("ALTER TABLE") || txtSearchCriterier.Text.ToUpper().Contains("SELECT"))
            {
                MsgBox.ErrPrompt(Page, "Invalid SQL Query");
                return;
            }

            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            Search();
            CloseDB();

            Session["pstart"] = null;
            Session["pend"] = null;
            Session["pcount"] = null;
            Session["startcount"] = null;
            Session["psize"] = null;
        }
    }
}
