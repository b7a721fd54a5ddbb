/*
 * Lists, searches, pages, adds, edits and deletes foreign levy rate rows (category "FWL") for the
 * logged-in year through a ForeignLevyBALClient service client, and can act as a picker that
 * passes a chosen class back to the opening page. Every list refresh goes through
 * LoadAndSearchForeignLevy, which counts matching rows, works out a row range for the current page
 * and binds that page to the grid. Paging state survives postbacks in ViewState ("rowcount",
 * "pcount", "startcount"), and the bound rows are kept in Session["vs_grid_data"] so a grid row
 * index can be mapped back to its record. The query-string value "param" switches between a full
 * page and the picker modes "1" and "2", which fix the page size and change which controls show.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ForeignLevyService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_ForeignLevyTables : EPayrollBasePage
    {
        /// <summary>
        /// Token fetched on every Page_Load and passed to every service call, so it must be set
        /// before any handler calls the service.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;

        private string sId = "";
        /// <summary>
        /// One-based current page number. The page object is rebuilt on each request, so this
        /// starts at 1 unless a handler restores it from ViewState or from ddlPages first.
        /// </summary>
        private int startcount = 1;
        /// <summary>
        /// Total matching rows as counted by the service; GetPage prefers the copy in ViewState
        /// over this value.
        /// </summary>
        private int rowcount = 0;
        private int pagesize = 0;
        /// <summary>
        /// Number of pages, loaded from ViewState["pcount"] by the paging handlers and the
        /// DataBound handler.
        /// </summary>
        private int pagecount = 0;
        private SetupAdapter adtSetup = new SetupAdapter();
        private EMSGlobal adtEmpGlobal = new EMSGlobal();

        #region Page Load

        /// <summary>
        /// Runs on every request, so control visibility, the select column and the user-access
        /// settings are applied again each time. The list is loaded only on the first request;
        /// postbacks rebind through their own handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            // Grid controls cause full postbacks rather than partial updates, so their handlers
            // can register scripts and switch views.
            ScriptManager.GetCurrent(this).RegisterPostBackControl(gvForeignLevy);

            // The session flag picks one of the two search boxes: "0" keeps the normal box and
            // hides the smart one; any other value does the reverse.
            if (EPayrollSession.IsSmartSearch == "0")
            {
                txtSmartSearch.Visible = false;
            }
            else
            {
                txtNormalSearch.Visible = false;
            }

            SetPopupHeight();

            if (!IsPostBack)
            {
                LoadAndSearchForeignLevy();

                if (mvMain.ActiveViewIndex == 0)
                {
                    gvForeignLevy.SelectedIndex = -1;
                }
            }

            if (EPayrollSession.IsSmartSearch == "0")
            {
                // Pressing Enter (key code 13) in the normal search box clicks the search button
                // and returns false, which stops the browser from submitting the form in its own
                // way.
                txtNormalSearch.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnNormalSearch.ClientID + "').click();return false;}} else {return true}; ");
            }

            btnSaveAndAddAnother.Visible = true;

            if (mvMain.ActiveViewIndex == 0)
            {
                gvForeignLevy.SelectedIndex = -1;
            }

            css3menu1.Visible = true;
            // Picker mode "1" hides the page-size list and the menu.
            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"] == "1")
                {
                    ddlPageSize.Visible = false;
                    css3menu1.Visible = false;
                }
            }

            ScriptManager1.SetFocus(txtClass.ClientID);
            HideSelectColumn();
            btnSaveAndAddAnother.Visible = true;
            ShowNewHeader(true);
            LoadValidationDialog(350, false);
            txtClass.Enabled = true;
        }

        #endregion

        #region Grid View

        /// <summary>
        /// Fetches one page of records for the given search and row range, caches the list in
        /// session, and binds it as a DataTable. UserAccess runs after the bind because it changes
        /// the cells of rows that already exist.
        /// </summary>
        private void GetAllData(FundLevy obj, Search searchobj, Period period, RowRange rowrangeobj)
        {
            ForeignLevyBALClient foreignlevy = new ForeignLevyBALClient();
            List<FundLevy> listallforeignlevy = new List<FundLevy>();

            listallforeignlevy = foreignlevy.LoadAllLevyByYearAndClass(obj, period, searchobj, rowrangeobj, accesstoken);

            // Grid row N is looked up later as element N of this list by GetFwLevyByID, so the
            // list order must match the bound row order.
            Session["vs_grid_data"] = listallforeignlevy;

            DataTable dtsearchresult = listallforeignlevy.ToTable();

            if (dtsearchresult != null)
            {
                gvForeignLevy.DataSource = dtsearchresult;
                
                gvForeignLevy.DataBind();
            }

            UserAccess();
        }

        /// <summary>
        /// Empties both search boxes before reloading, which turns the search into the match-all
        /// pattern "%%".
        /// </summary>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            txtSmartSearch.Text = "";
            txtNormalSearch.Text = "";

            LoadAndSearchForeignLevy();
        }

        protected void txtSmartSearch_TextChanged(object sender, EventArgs e)
        {
            LoadAndSearchForeignLevy();
        }

        protected void btnNormalSearch_Click(object sender, EventArgs e)
        {
            LoadAndSearchForeignLevy();
        }

        #region Highlight/Unhighlight

        /// <summary>
        /// Returns the input HTML-encoded, with every occurrence of any space-separated search word
        /// wrapped in a highlight span. For example, with the search "ab cd" and the input
        /// "xabycd", the pattern is "ab|cd" and the result is "x&lt;span
        /// class=highlight&gt;ab&lt;/span&gt;y&lt;span class=highlight&gt;cd&lt;/span&gt;".
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RegExp = null;
            string strSearch = "";

            if (EPayrollSession.IsSmartSearch == "0")
            {
                strSearch = txtNormalSearch.Text.ToString();
            }
            else
            {
                strSearch = txtSmartSearch.Text.ToString();
            }

            // Each word is regex-escaped, so characters such as "." or "(" match literally, and
            // matching ignores case.
            RegExp = new Regex(string.Join("|", Array.ConvertAll(strSearch.Split(' '), Regex.Escape)), RegexOptions.IgnoreCase);

            System.Text.StringBuilder sbResult = new System.Text.StringBuilder();
            int intLast = 0;

            foreach (Match m in RegExp.Matches(InputTxt))
            {
                // The text between the previous match and this one is encoded, so only the span
                // markup reaches the page unencoded.
                sbResult.Append(HttpUtility.HtmlEncode(InputTxt.Substring(intLast, m.Index - intLast)));
                sbResult.Append(ReplaceKeyWords(m));
                intLast = m.Index + m.Length;
            }

            // Adds the text left after the last match, or the whole input when nothing matched.
            sbResult.Append(HttpUtility.HtmlEncode(InputTxt.Substring(intLast)));

            return sbResult.ToString();
        }

        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + HttpUtility.HtmlEncode(m.Value) + "</span>";
        }

        #endregion

        #endregion

        #region User Access, Audit Trail

        /// <summary>
        /// Applies the add, edit and delete rights from the session token to the current grid rows.
        /// Rights come from the first access row whose NODE_ID is 3030. If there is no token or no
        /// matching row, nothing changes.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtNodeAccess = null;

            if (Session["EPayrollToken"] != null)
            {
                dtNodeAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView view = new DataView(dtNodeAccess);
                view.RowFilter = "NODE_ID = '3030'";

                if (view != null && view.Count > 0)
                {
                    if (view[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                    }
                    else
                    {
                        btnAddNew.Visible = false;
                    }

                    // Cell 2 holds the delete control: it is disabled, grayed out and given an
                    // "Access Denied" tooltip unless ALLOW_DELETE is "T".
                    if (view[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        for (int i = 0; i < gvForeignLevy.Rows.Count; i++)
                        {
                            gvForeignLevy.Rows[i].Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvForeignLevy.Rows.Count; i++)
                        {
                            gvForeignLevy.Rows[i].Cells[2].Enabled = false;
                            gvForeignLevy.Rows[i].Cells[2].ToolTip = "Access Denied";
                            gvForeignLevy.Rows[i].Cells[2].BackColor = System.Drawing.Color.Gray;
                        }
                    }
                    // Cell 1 holds the edit control and follows ALLOW_EDIT in the same way.
                    if (view[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int i = 0; i < gvForeignLevy.Rows.Count; i++)
                        {
                            gvForeignLevy.Rows[i].Cells[1].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvForeignLevy.Rows.Count; i++)
                        {
                            gvForeignLevy.Rows[i].Cells[1].Enabled = false;
                            gvForeignLevy.Rows[i].Cells[1].ToolTip = "Access Denied";
                            gvForeignLevy.Rows[i].Cells[1].BackColor = System.Drawing.Color.Gray;
                        }
                    }
                }
            }
        }

        private void AuditTrailInsert()
        {
        }

        private void AuditTrailUpdate(int id)
        {
        }

        private void AuditTrailDelete(string code, string yrcode)
        {
        }

        /// <summary>
        /// Cached rows from the last grid load. A null entry, which delete and save set on purpose,
        /// is replaced by an empty list, so reads return a list rather than null until the grid is
        /// loaded again.
        /// </summary>
        public List<FundLevy> SessionState_ListFWL
        {
            get
            {
                if (Session["vs_grid_data"] == null)
                    Session["vs_grid_data"] = new List<FundLevy>();

                // Debug.Assert runs only in debug builds, so release builds rely on the cast below
                // to fail if the session holds another type.
                System.Diagnostics.Debug.Assert(Session["vs_grid_data"] is List<FundLevy>);

                return (List<FundLevy>)Session["vs_grid_data"];
            }
        }

        #endregion

        #region Result Criteria

        /// <summary>
        /// Column 0 holds the select-to-caller button. It is hidden by default and shown only in
        /// picker mode "1".
        /// </summary>
        private void HideSelectColumn()
        {
            // With no declared columns the grid's columns are generated automatically, so the
            // header cell and each row cell are hidden one by one instead.
            if (gvForeignLevy.Columns.Count > 0)
            {
                gvForeignLevy.Columns[0].Visible = false;
            }
            else
            {
                gvForeignLevy.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow row in gvForeignLevy.Rows)
                {
                    row.Cells[0].Visible = false;
                }
            }

            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"].Trim() == "1")
                {
                    if (gvForeignLevy.Columns.Count > 0)
                    {
                        gvForeignLevy.Columns[0].Visible = true;
                    }
                    else
                    {
                        gvForeignLevy.HeaderRow.Cells[0].Visible = true;
                        foreach (GridViewRow row in gvForeignLevy.Rows)
                        {
                            row.Cells[0].Visible = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region Write Methods

        private void GetForeignLevyByCat(string year, string code)
        {
        }

        #region Load/Clear

        /// <summary>
        /// Fills the edit form from the cached record at the given grid row index. The index is
        /// only valid if the session list still holds the rows currently shown.
        /// </summary>
        private void GetFwLevyByID(int index)
        {
            FundLevy fundlevy = new FundLevy();

            fundlevy = SessionState_ListFWL[index];

            if (fundlevy != null)
            {
                txtClass.Text = fundlevy.CLASS;
                txtDescription.Text = fundlevy.DESCRIPTION;

                double dblDailyRate = 0;
                double dblMaxPerMth = 0;

                // If a rate property throws on read, both amounts fall back to 0 instead of
                // failing the whole load.
                try
                {
                    dblDailyRate = fundlevy.DAILY_RATE;
                    dblMaxPerMth = fundlevy.MAX_PER_MTH;
                }
                catch
                {
                    dblDailyRate = 0;
                    dblMaxPerMth = 0;
                }

                // Formats the amount with two decimals and group separators, so 1234.5 shows as
                // "1,234.50" in an English culture.
                txtDailyRate.Text = string.Format("{0:n2}", dblDailyRate);
                txtMaxPerMonth.Text = string.Format("{0:n2}", dblMaxPerMth);

                txtPeriodPart.Text = fundlevy.PERIOD_PART;
                // Setting SelectedValue throws if the stored ID type is not one of the list's
                // items.
                ddlIDType.SelectedValue = fundlevy.ID_TYPE;

                // The record ID is kept here so the update path in btnSaveAndViewList_Click knows
                // which row to change.
                hfID.Value = fundlevy.ID.ToString();
            }
        }

        /// <summary>
        /// Resets the text fields to their defaults for a new entry. The ID type list and hfID are
        /// left as they are.
        /// </summary>
        private void Clear()
        {
            txtClass.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtDailyRate.Text = "0";
            txtMaxPerMonth.Text = "0";
            txtPeriodPart.Text = "1";
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// true shows the "new" header table and hides the "modify" one; false does the opposite.
        /// </summary>
        protected void ShowNewHeader(bool b)
        {
            tblNew.Visible = b;
            tblModify.Visible = !b;
        }

        protected void SetPopupHeight()
        {
            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"].Trim() == "1")
                {
                    divForeignLevySetup.Style.Add("height", "300px !important");
                    lblPageSize.Visible = false;
                }
            }
        }

        /// <summary>
        /// Page size comes from the mode: 10 rows for picker mode "1", 7 for mode "2", otherwise
        /// the page-size list. A "param" value other than "1" or "2" returns 0.
        /// </summary>
        protected int SetRowMaxPerPage()
        {
            int pagesize = 0;

            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"].Trim() == "1")
                {
                    ddlPageSize.Visible = false;
                    pagesize = 10;
                }
                else if (Request.QueryString["param"].Trim() == "2")
                {
                    divForeignLevySetup.Style.Add("height", "280px");
                    ddlPageSize.Visible = false;
                    pagesize = 7;
                }
            }
            else
            {
                pagesize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            return pagesize;
        }

        /// <summary>
        /// Asks the service how many rows match under the login year and stores the count in
        /// ViewState, where GetPage reads it.
        /// </summary>
        private int GetRowCount(FundLevy obj, Search searchobj)
        {
            ForeignLevyBALClient foreignlevy = new ForeignLevyBALClient();

            Period period = new Period();
            period.Year = LoginSession.Year;

            int rowcount = 0;

            rowcount = foreignlevy.SearchCount(obj, period, searchobj, accesstoken);

            this.ViewState["rowcount"] = rowcount;

            return rowcount;
        }

        #endregion

        #region View Paginate

        /// <summary>
        /// Builds the search criteria from the search-by list and whichever search box is in use.
        /// Text is trimmed and wrapped for a contains match, so "ab" becomes "%ab%". An empty box
        /// gives "{0}%{0}%" formatted with an empty string, which is "%%".
        /// </summary>
        protected Search GetSearchParam()
        {
            Search searchobj = new BO.Search();

            string sqlquery = string.Empty;

            searchobj.SearchType = ddlSearchBy.SelectedValue;

            //normal search
            if (EPayrollSession.IsSmartSearch == "0")
            {
                if (!string.IsNullOrEmpty(txtNormalSearch.Text))
                {
                    searchobj.SearchParam = string.Format("%{0}%", txtNormalSearch.Text.Trim());
                }
                else
                {
                    searchobj.SearchParam = string.Format("{0}%{0}%", string.Empty);
                }
            }
            //smart search
            else
            {
                if (!string.IsNullOrEmpty(txtSmartSearch.Text))
                {
                    searchobj.SearchParam = string.Format("%{0}%", txtSmartSearch.Text.Trim());
                }
                else
                {
                    searchobj.SearchParam = string.Format("{0}%{0}%", string.Empty);
                }
            }

            return searchobj;
        }

        /// <summary>
        /// Works out the page count and the one-based, inclusive record range for a page. A count
        /// saved in ViewState replaces the rowcount argument. pagesize must not be zero, because
        /// both the division and the remainder divide by it.
        /// </summary>
        protected RowRange GetPage(int rowcount, int pagesize, int startcount)
        {
            RowRange page = new RowRange();

            int pcount = 0;

            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];

            // Integer division gives the number of full pages, and one more page is added for any
            // remainder. With 23 rows and 10 per page: 23/10 = 2, and the remainder 3 makes it 3
            // pages.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / pagesize)));

            if (rowcount % pagesize != 0)
                pcount++;

            ViewState["pcount"] = pcount;

            //using Start-End Record
            page.Start = ((startcount - 1) * pagesize) + 1;
            // For page 2 with 10 per page, Start = (2-1)*10+1 = 11 and End = 11-1+10 = 20. The
            // last page's End can go past the row count.
            page.End = (page.Start - 1) + pagesize;

            ViewState["startcount"] = startcount;

            return page;
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAndSearchForeignLevy();
        }

        /// <summary>
        /// The list index is zero-based, so it maps to page index + 1.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            startcount = ddlPages.SelectedIndex + 1;
            LoadAndSearchForeignLevy();
        }

        /// <summary>
        /// Handles the first, previous, next and last buttons. It first restores the page count and
        /// current page from ViewState, because the fields start from their defaults on each
        /// request.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            pagesize = SetRowMaxPerPage();

            if (ViewState["pcount"] != null)
                pagecount = (int)ViewState["pcount"];

            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];

            // Zero-based form of the current page, which is compared with the zero-based last
            // index pagecount-1.
            int intpagenumber = startcount - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;

                case "prev":
                    if (intpagenumber > 0)
                    { startcount--; }
                    break;

                case "next":
                    if (intpagenumber < (pagecount - 1))
                    { startcount++; }
                    break;

                case "last":
                    // With no rows pagecount is 0, so "last" stays on page 1.
                    startcount = Math.Max(1, pagecount);
                    break;
            }

            LoadAndSearchForeignLevy();
        }

        #endregion

        #endregion

        #region Button Events

        /// <summary>
        /// Single entry point for refreshing the list. If the search text contains any of the
        /// listed words, in any case, it shows a warning and queries nothing.
        /// </summary>
        protected void LoadAndSearchForeignLevy()
        {
            string FlkSearch = string.Empty;

            if (EPayrollSession.IsSmartSearch == "0")
            {
                FlkSearch = txtNormalSearch.Text;
            }
            else
            {
                FlkSearch = txtSmartSearch.Text;
            }

            if (FlkSearch.ToUpper().Contains("Delete".ToUpper()) ||
                FlkSearch.ToUpper().Contains("Insert".ToUpper()) ||
                FlkSearch.ToUpper().Contains("Update".ToUpper()) ||
                FlkSearch.ToUpper().Contains("DROP TABLE") ||
                FlkSearch.ToUpper().Contains("ALTER TABLE") ||
                FlkSearch.ToUpper().Contains("SELECT"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid SQL Query.", false, null);
            }
            else
            {
                RowRange rowrange = new RowRange();
                Search searchobj = new Search();

                FundLevy obj = new FundLevy();
                Period period = new Period();
                period.Year = LoginSession.Year;

                // The order matters: GetRowCount stores the count in ViewState before GetPage
                // reads it to work out the page count and row range, and GetAllData needs that
                // range.
                pagesize = SetRowMaxPerPage();

                searchobj = GetSearchParam();

                rowcount = GetRowCount(obj, searchobj);

                rowrange = GetPage(rowcount, pagesize, startcount);

                GetAllData(obj, searchobj, period, rowrange);
            }
        }

        /// <summary>
        /// Runs after every bind. It makes the grid's PageIndex match startcount, rebuilds the page
        /// list from 1 to pagecount with the current page selected, and sets the navigation
        /// buttons.
        /// </summary>
        protected void gvForeignLevy_DataBound(object sender, EventArgs e)
        {
            gvForeignLevy.PageIndex = startcount - 1;

            if (ViewState["pcount"] != null)
                pagecount = (int)ViewState["pcount"];

            if (ddlPages != null)
            {
                ddlPages.Items.Clear();

                for (int i = 0; i < pagecount; i++)
                {
                    int pcount = i + 1;
                    ListItem li = new ListItem(pcount.ToString(), pcount.ToString());
                    ddlPages.Items.Add(li);

                    if (i == gvForeignLevy.PageIndex)
                        li.Selected = true;
                }
            }

            if (lblPageCount != null)
                lblPageCount.Text = pagecount.ToString();

            // All four buttons start enabled, and the branches below disable the ones that have no
            // place to go.
            btnFirst.Enabled = true;
            btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true;
            btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true;
            btnLast.CssClass = "moveLast";
            btnNext.Enabled = true;
            btnNext.CssClass = "moveNext";

            // With a single page all navigation is off. With zero pages the list is empty, so only
            // the first-page branch below applies.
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
                if (gvForeignLevy.PageIndex == 0)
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
                // On the last page, next and last are disabled. When there are two or more pages,
                // this is checked after the first-page branch, so a page that is both first and
                // last cannot occur here.
                if ((gvForeignLevy.PageIndex + 1) == pagecount)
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
        /// Switches to the entry view with an empty form. CommandArgument "AddNew" is the mode flag
        /// that the save and cancel handlers read to tell an insert from an update.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            mvMain.ActiveViewIndex = 1;

            //to clear gridview
            gvForeignLevy.DataSource = null;
            gvForeignLevy.DataBind();

            gvForeignLevy.Enabled = true;

            Clear();
            
            ShowNewHeader(false);

            btnAddNew.CommandArgument = "AddNew";
        }

        /// <summary>
        /// Deletes the record behind the clicked row using the ID and CLASS data keys, then reloads
        /// the list. The cached list is dropped first so no stale row indexes stay in it.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            FundLevy obj = new FundLevy();
            ForeignLevyBALClient foreignlevy = new ForeignLevyBALClient();

            Session["vs_grid_data"] = null;

            Button btn = sender as Button;
            // The button sits inside a template cell, so its NamingContainer is the grid row that
            // gives the DataKeys index.
            GridViewRow gvr = (GridViewRow)btn.NamingContainer;

            obj.ID = Convert.ToInt32(gvForeignLevy.DataKeys[gvr.RowIndex].Values["ID"].ToString());
            obj.CATEGORY = "FWL";
            obj.CLASS = gvForeignLevy.DataKeys[gvr.RowIndex].Values["CLASS"].ToString();
            obj.Period.Value = LoginSession.Period;
            obj.Cycle.Code = LoginSession.Cycle;

            try
            {
                foreignlevy.Delete(obj, accesstoken);
                LoadAndSearchForeignLevy();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Picker action: registers a startup script that calls the client function SetValueFWL
        /// with the row's class, JavaScript-string-encoded so quotes in it cannot break the script.
        /// </summary>
        protected void imgSelectToDDL_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            GridViewRow gvr = (GridViewRow)btn.NamingContainer;

            string CLASS = gvForeignLevy.DataKeys[gvr.RowIndex].Values["CLASS"].ToString().Trim();
            
            String strScript = "SetValueFWL('" + HttpUtility.JavaScriptStringEncode(CLASS) + "', this);";
            ScriptManager.RegisterStartupScript(
            this.Page, typeof(GridView), "keyFWLClientBlock",
            strScript, true
            );

            mvMain.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Opens the selected row for editing. The class box is disabled so the key is not changed,
        /// and "Save and Add Another" is hidden because this path updates an existing record.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            GridViewRow gvr = (GridViewRow)btn.NamingContainer;

            GetFwLevyByID(gvr.RowIndex);

            mvMain.ActiveViewIndex = 1;

            hfCode.Value = sId.Trim();

            hfCode.Value = sId.Trim();
            btnSaveAndAddAnother.Visible = false;

            UserAccess();

            //to unselect gridview

            if (mvMain.ActiveViewIndex == 0)
            {
                gvForeignLevy.SelectedIndex = -1;
            }

            txtClass.Enabled = false;
            ShowNewHeader(false);
        }

        protected FundLevy FwLevyDictionary()
        {
            FundLevy dicFwLevy = new FundLevy();

            dicFwLevy.CLASS = txtClass.Text.Trim().ToUpper();
            dicFwLevy.DESCRIPTION = txtDescription.Text.Trim().ToUpper();
            dicFwLevy.DAILY_RATE = Convert.ToDouble(txtDailyRate.Text.Trim());
            dicFwLevy.MAX_PER_MTH = Convert.ToDouble(txtMaxPerMonth.Text.Trim());
            
            dicFwLevy.CATEGORY = "FWL";
            dicFwLevy.PERIOD_PART = txtPeriodPart.Text.Trim();
            dicFwLevy.Period.Value = LoginSession.Period;
            dicFwLevy.Cycle.Code = LoginSession.Cycle;
            dicFwLevy.ID_TYPE = ddlIDType.SelectedValue;

            return dicFwLevy;
        }

        /// <summary>
        /// An empty flag means the user was editing, so the list returns to the page chosen in
        /// ddlPages. After an aborted add, the search boxes are cleared so the reload shows the
        /// unfiltered list from page 1.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnAddNew.CommandArgument == "")
            {
                startcount = ddlPages.SelectedIndex + 1;
            }
            else
            {
                txtNormalSearch.Text = "";
                txtSmartSearch.Text = "";
            }

            LoadAndSearchForeignLevy();

            mvMain.ActiveViewIndex = 0;

            SetPopupHeight();

            btnAddNew.CommandArgument = "";

            //to unselect gridview

            if (mvMain.ActiveViewIndex == 0)
            {
                gvForeignLevy.SelectedIndex = -1;
            }

            btnAddNew.CommandArgument = "";
        }

        /// <summary>
        /// Inserts when the flag is "AddNew", otherwise updates. Both paths then drop the cached
        /// rows and the saved count so the list reload counts again, and return to the list view.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            ForeignLevyBALClient foreignlevy = new ForeignLevyBALClient();

            FundLevy obj = new FundLevy();

            Period period = new Period();

            int intcurrentId = 0;
            period.Year = LoginSession.Year;

            if (btnAddNew.CommandArgument == "AddNew")
            {
                try
                {
                    obj = FwLevyDictionary();

                    AuditTrailInsert();
                    foreignlevy.Insert(obj, period, accesstoken);

                    btnAddNew.CommandArgument = "";

                    Clear();

                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            else
            {
                try
                {
                    // If no record was opened through imgSelect_Click, hfID is empty and the
                    // update falls back to the first grid row's first data key.
                    if (hfID.Value == string.Empty)
                    {
                        intcurrentId = (int)gvForeignLevy.DataKeys[0].Values[0];
                    }
                    else
                    {
                        intcurrentId = hfID.Value.ToInt();
                    }

                    obj = FwLevyDictionary();

                    obj.ID = intcurrentId;

                    AuditTrailUpdate(intcurrentId);
                    foreignlevy.Update(obj, period, accesstoken);

                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // Clearing ViewState["rowcount"] makes GetPage use the new count from GetRowCount,
            // which now includes any inserted row.
            Session["vs_grid_data"] = null;
            this.ViewState["rowcount"] = null;
            mvMain.ActiveViewIndex = 0;
            LoadAndSearchForeignLevy();

            obj = null;
            foreignlevy = null;

            //to unselect gridview
            if (mvMain.ActiveViewIndex == 0)
                gvForeignLevy.SelectedIndex = -1;

            btnAddNew.CommandArgument = "";

            ShowNewHeader(true);
        }

        /// <summary>
        /// Inserts the form as a new record, clears the form and stays on the entry view so another
        /// record can be typed. The list is not reloaded here; only the cache is dropped.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            ForeignLevyBALClient foreignlevy = new ForeignLevyBALClient();

            FundLevy obj = new FundLevy();

            Period period = new Period();
            period.Year = LoginSession.Year;

            try
            {
                obj = FwLevyDictionary();

                AuditTrailInsert();
                foreignlevy.Insert(obj, period, accesstoken);

                Clear();

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            Session["vs_grid_data"] = null;
            ShowNewHeader(false);
        }
        #endregion
        /// <summary>
        /// Adds client-side mouse handlers that tint each row yellow while hovered and clear the
        /// tint on mouse-out.
        /// </summary>
        protected void gvForeignLevy_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            e.Row.Attributes["onmouseover"] = "this.style.cursor='cursor';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
        }
        
    }
}
