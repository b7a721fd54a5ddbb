/*
 * Lets a user browse, filter, add, edit, delete, copy, rename and export casual pay entries for
 * one batch in the login period and a chosen cycle. Rows come from CasualAllowanceBALClient calls
 * and are bound one page at a time to GridView1. On save, edited values are read back from the
 * grid's row controls and sent along with the rows last loaded, which are kept in session. Paging
 * state (current page, row count, page count) lives in instance fields during a request and in
 * ViewState between postbacks. CalculatePageCount must run before BindGrid whenever the batch or
 * filters change, and every grid bind ends in SetupPaging through GridView1_DataBound. Static page
 * methods serve client script with salary lookups, batch copy or rename, and grand totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO;
using Lorrerex.eSolution.Class;
using Lorrerex.Helper.Utilities;
using RestSharp;
using System.Text;
using System.Web.Script.Serialization;

using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.Adapter;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualDataEntryWithPaging : EPayrollBasePage
    {
        #region PROPERTIES
        
        /// <summary>
        /// Current page number, 1-based, not a row offset. Each request starts at 1 until Paginate,
        /// btnCancel_Click or ddlPages_SelectedIndexChanged sets it, and GetPage writes it back to
        /// ViewState["startcount"].
        /// </summary>
        int startcount = 1;
        /// <summary>
        /// Total number of matching rows. GetRowCount caches it in ViewState["rowcount"], and
        /// BindGrid reuses that cached value instead of asking the service again.
        /// </summary>
        int rowcount = 0;
        int pagesize = 0;
        /// <summary>
        /// Number of pages, the ceiling of rowcount over pagesize. GetPage stores it in
        /// ViewState["pcount"], where SetupPaging and Paginate read it back.
        /// </summary>
        int pagecount = 0;
        /// <summary>
        /// Footer totals for the rows on the current page only. BindGrid resets them,
        /// GridView1_RowDataBound adds each data row, and the footer row writes them out.
        /// </summary>
        decimal totalHourDay = 0;
        decimal totalRate = 0;
        decimal totalAmount = 0;
        decimal totalAllowAmt = 0;
        decimal totalTotalAmount = 0;

        /// <summary>
        /// Setup value, lowercased and reloaded on every request because it is not kept in
        /// ViewState. When it equals "dep", batch dropdown text puts table column 0 first.
        /// </summary>
        string batchSetupMapping = string.Empty;

        /// <summary>
        /// JSON lists of {Code, Desc} pairs, protected so the page markup can read them.
        /// LoadLookupData sets them only on the first, non-postback load, so they are null during
        /// later postbacks.
        /// </summary>
        protected string DepartmentDataJson;
        protected string SectionDataJson;
        protected string AllowanceDataJson;

        /// <summary>
        /// Holds the List&lt;BO.Casual&gt; shown by the last BindGrid, or null when no rows were
        /// shown. btnSave_Click passes it to SaveCasualData beside the edited rows. It lives in
        /// session under one fixed key, so it belongs to the user's session rather than to a single
        /// page instance.
        /// </summary>
        public object Session_old_object
        {
            get { return Session["casual_old_object"]; }
            set { Session["casual_old_object"] = value; }
        }
        #endregion

        #region PAGE EVENTS
        
        protected void Page_Load(object sender, EventArgs e)
        {
            batchSetupMapping = "";
            BaseAdapter ba = new BaseAdapter();
            // Read before the IsPostBack check because LoadCodeAndBindDropDown needs it on first
            // load, and the field does not survive between requests.
            batchSetupMapping = ba.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();

            if (!IsPostBack)
            {
                this.menu_casualentry.Attributes.Add("class", "nav-link active");
                UserAccess();
                LoadLookupData();
                // Runs before ddlCycle is set below. While the batch list shows its inserted blank
                // item, this bind takes the empty-batch branch and does not read the cycle.
                BindGrid();

                // The rename dialog's period and cycle lists start with only the login values.
                ddlRenamePeriod.Items.Insert(0, new ListItem(LoginSession.Period, LoginSession.Period));
                ddlRenameCycle.Items.Insert(0, new ListItem(LoginSession.Cycle, LoginSession.Cycle));

                ddlCycle.SelectedValue = LoginSession.Cycle;

                // Rebuilds the page list and navigation buttons once more after the cycle has been
                // set.
                SetupPaging();
                // Empty means no search has run yet; btnSearch_Click later sets it to "true" or
                // "false".
                hdnIsDirty.Value = string.Empty;
            }

            // Registered on every request, postbacks included, so the client dialogs exist after
            // any postback.
            JqueryConfirmDialog(120);
            JqueryAlertBox(MessageIcon.Warning, "DeleteChecking");

        }

        /// <summary>
        /// Hides a menu link whenever the user's access table has a row with ALLOW_VIEW='F' for
        /// that link's node under the shared parent. One DataView is reused, and each new RowFilter
        /// replaces the previous one. With no EPayrollToken in session, nothing is hidden.
        /// </summary>
        private void UserAccess()
        {
            BaseAdapter adapter = new BaseAdapter();
            string target_db = adapter.LoadSetupParam("casual_targetdb", "ePayroll").Trim();

            if (Session["EPayrollToken"] != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);

                string filter = "PARENT_ID = '10070000' AND NODE_ID='1070010' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0) { this.menu_casualentry.Visible = false; }
                filter = "PARENT_ID = '10070000' AND NODE_ID='1070012' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0) { this.menu_import.Visible = false; }
                filter = "PARENT_ID = '10070000' AND NODE_ID='1070014' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0) { this.menu_process.Visible = false; }
                filter = "PARENT_ID = '10070000' AND NODE_ID='1070016' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0) { this.menu_allow.Visible = false; }
                filter = "PARENT_ID = '10070000' AND NODE_ID='1070018' AND ALLOW_VIEW='F'";
                dv.RowFilter = filter;
                if (dv.Count > 0) { this.menu_batch.Visible = false; }

                // A blank target setup value hides the transfer link for everyone. Otherwise the
                // link follows the same access rule as the others.
                if (target_db.Trim() == string.Empty)
                {
                    this.menu_transfer.Visible = false;
                }
                else
                {
                    filter = "PARENT_ID = '10070000' AND NODE_ID='1070020' AND ALLOW_VIEW='F'";
                    dv.RowFilter = filter;
                    if (dv.Count > 0) { this.menu_transfer.Visible = false; }
                }

            }

        }

        #endregion

        #region PAGING

        /// <summary>
        /// Gets a fresh row count for the current batch, cycle and filters, and moves to the last
        /// page. The criteria match BindGrid's, so the count and the fetched rows describe the same
        /// set. GetRowCount also caches the count in ViewState, and the BindGrid that follows uses
        /// that cached count.
        /// </summary>
        private void CalculatePageCount()
        {
            pagesize = SetRowMaxPerPage();
            BO.Casual objCriteria = new BO.Casual
            {
                BATCHNO = ddlBatchNo.SelectedValue,                
                PERIOD_OBJ = { Year = LoginSession.Year },
                PERIOD = LoginSession.Period,
                CYCLE = ddlCycle.SelectedValue,                
                Query =
                    {
                        XQuery = EPayrollSession.XQuery + BuildSearchQuery(),
                        UQuery = Adapters.EMSGlobal.UserQuery()
                    }
            };
            rowcount = GetRowCount(objCriteria);
            // Integer division, then one more page if rows are left over. For example, 45 rows at
            // 20 per page gives 45/20 = 2 plus 1 for the remainder of 5, so 3 pages.
            pagecount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / pagesize)));
            if (rowcount % pagesize != 0) pagecount++;

            // The current page becomes the last page. Continuing the example, the next BindGrid
            // asks GetPage for page 3 and shows rows 41 to 45. ViewState["pcount"] is written
            // later, by GetPage during that bind.
            startcount = pagecount;
            ViewState["startcount"] = startcount;
        }

        /// <summary>
        /// Fetches and shows one page of rows for the selected batch. It builds the criteria, takes
        /// the page size and the cached or fresh row count, asks GetPage for the row range, adds
        /// the allowance total column, and binds the grid. It then sets the edit buttons and stores
        /// the shown rows in session for btnSave_Click.
        /// </summary>
        private void BindGrid()
        {
            // Reset here because GridView1_RowDataBound adds into these fields during DataBind.
            totalHourDay = 0;
            totalRate = 0;
            totalAmount = 0;
            totalAllowAmt = 0;
            totalTotalAmount = 0;

            ddlPages.Enabled = true;
            ddlPageSize.Enabled = true;

            // With no batch selected, the grid is emptied and paging and all edit buttons are
            // disabled. The session copy of old rows is left unchanged on this path.
            if (ddlBatchNo.SelectedValue == "")
            {
                GridView1.DataSource = null;
                GridView1.DataBind();

                ddlPages.Enabled = false;
                ddlPageSize.Enabled = false;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCancel.Enabled = false;
                btnNew.Enabled = false;

            }
            else
            {
                CasualAllowanceBALClient c = new CasualAllowanceBALClient();
                BO.Casual objCriteria = new BO.Casual
                {
                    BATCHNO = ddlBatchNo.SelectedValue,
                    PERIOD_OBJ = { Year = LoginSession.Year },
                    PERIOD = LoginSession.Period,
                    CYCLE = ddlCycle.SelectedValue,
                    Query =
                        {
                            XQuery = EPayrollSession.XQuery + BuildSearchQuery(),
                            UQuery = Adapters.EMSGlobal.UserQuery()
                        }
                };

                pagesize = SetRowMaxPerPage();
                // A cached count is reused even when the filters have changed. Callers that change
                // the row set either run CalculatePageCount first or clear the cache, as
                // ddlCycle_SelectedIndexChanged does.
                if (ViewState["rowcount"] != null)
                {
                    rowcount = (int)ViewState["rowcount"];
                }
                else
                {
                    rowcount = GetRowCount(objCriteria);
                }

                // For example, 45 rows at 20 per page on page 2 gives rows 21 to 40, and on page 3
                // gives rows 41 to 45.
                RowRange range_empcode = GetPage(rowcount, pagesize, startcount);
                range_empcode.OrderByIdAscending = true;

                DataTable dt = new DataTable();
                DataSet dt2 = c.GetDataByBatchNoAndRowRange(objCriteria, range_empcode, GetAccessToken());
                if (dt2 != null && dt2.Tables.Count > 0)
                {
                    dt = dt2.Tables[0];

                    // The service table may lack this column, so it is added as decimal before the
                    // loop fills it.
                    if (!dt.Columns.Contains("TOTAL_ALLOWAMT")) dt.Columns.Add("TOTAL_ALLOWAMT", typeof(decimal));

                    foreach (DataRow row in dt.Rows)
                    {
                        // Sum of the five allowance amounts. ParseDecimal turns a DBNull (whose
                        // text is empty) or non-numeric text into 0, so amounts 10, 5, null, 0 and
                        // 2.5 give 17.5.
                        row["TOTAL_ALLOWAMT"] = ParseDecimal(row["AMOUNT1"].ToString())
                                                + ParseDecimal(row["AMOUNT2"].ToString())
                                                + ParseDecimal(row["AMOUNT3"].ToString())
                                                + ParseDecimal(row["AMOUNT4"].ToString())
                                                + ParseDecimal(row["AMOUNT5"].ToString());
                    }

                    GridView1.DataSource = dt;
                    GridView1.DataBind();

                    // Data rows enable all four edit buttons. An empty result below clears the
                    // grid but keeps New enabled while a batch is chosen.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        btnNew.Enabled = true;
                        btnDelete.Enabled = true;
                        btnSave.Enabled = true;
                        btnCancel.Enabled = true;
                    }
                    else
                    {
                        GridView1.DataSource = null;
                        GridView1.DataBind();

                        if (ddlBatchNo.SelectedValue != string.Empty)
                            btnNew.Enabled = true;
                        else
                            btnNew.Enabled = false;
                        btnDelete.Enabled = false;
                        btnSave.Enabled = false;
                        btnCancel.Enabled = false;
                    }
                }

                // If the service returned no table, dt is still the empty table made above, and
                // the old-row list is cleared.
                if (dt != null && dt.Rows.Count > 0)
                    Session_old_object = dt.ToList<Lorrerex.eSolution.ePayroll.BO.Casual>();
                else
                    Session_old_object = null;
            }
        }

        /// <summary>
        /// Calls the service for the count and, as side effects, sets the rowcount field and the
        /// ViewState cache that BindGrid reads.
        /// </summary>
        private int GetRowCount(BO.Casual obj)
        {
            CasualAllowanceBALClient c = new CasualAllowanceBALClient();
            rowcount = c.GetRecordCountByBatchAndPeriodAndCycle(obj, GetAccessToken());

            ViewState["rowcount"] = rowcount;

            return rowcount;
        }

        /// <summary>
        /// When ASP.NET's browser capabilities report "IE", pages are fixed at 11 rows. Otherwise
        /// the size comes from ddlPageSize, and Convert throws if that value is not numeric.
        /// </summary>
        protected int SetRowMaxPerPage()
        {
            HttpBrowserCapabilities bc = Request.Browser;
            if (bc.Browser == "IE")
            {
                return Convert.ToInt16(11);
            }
            else
            {
                return Convert.ToInt16(ddlPageSize.SelectedValue);
            }
        }

        /// <summary>
        /// Turns a page number into an inclusive, 1-based row range and records the page count and
        /// current page in ViewState. The requested page is used as given, without clamping to the
        /// page count.
        /// </summary>
        protected RowRange GetPage(int _rowcount, int _pagesize, int _startcount)
        {
            RowRange range = new RowRange();
            range.OrderByIdAscending = true;

            // Same ceiling as CalculatePageCount: 45 rows at 20 per page gives 3 pages, and 0 rows
            // gives 0 pages.
            pagecount = Convert.ToInt16(Math.Floor(Convert.ToDouble(_rowcount / _pagesize)));
            if (_rowcount % _pagesize != 0) pagecount++;
            ViewState["pcount"] = pagecount;

            // Page 2 at 20 per page starts at (2-1)*20+1 = 21 and ends at 21-1+20 = 40.
            range.Start = ((_startcount - 1) * _pagesize) + 1;
            range.End = (range.Start - 1) + _pagesize;
            // The last page is clipped to the row count. With 0 rows, page 1 becomes Start 1 and
            // End 0, so End falls below Start.
            if (range.End > _rowcount) range.End = _rowcount;

            startcount = _startcount;
            ViewState["startcount"] = _startcount;

            return range;
        }

        private void SetupPaging()
        {
            // GetPage wrote the count during the bind that triggered this call, so the stored
            // value matches the rows just fetched.
            if (ViewState["pcount"] != null)
            pagecount = (int)ViewState["pcount"];
            
            // Rebuilt from scratch as options 1 to pagecount, with the current page selected. With
            // 0 pages, the list stays empty.
            ddlPages.Items.Clear();
            for (int i = 0; i < pagecount; i++)
            {
                int pageindex = i + 1;
                ListItem pageno = new ListItem(pageindex.ToString(), pageindex.ToString());
                ddlPages.Items.Add(pageno);

                if (i == startcount - 1) pageno.Selected = true;
            }
            lblPageCount.Text = pagecount.ToString();

            UpdateNavigationButtons();
        }

        /// <summary>
        /// First enables all four buttons with their normal CSS, then disables some and swaps in
        /// the "Bw" classes. A single page disables all four. Page 1 disables First and Previous,
        /// and the last page disables Last and Next. An empty grid disables all four regardless of
        /// the page count.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            btnFirst.Enabled = true;
            btnFirst.CssClass = "moveFirst";
            btnPrevious.Enabled = true;
            btnPrevious.CssClass = "movePrevious";
            btnLast.Enabled = true;
            btnLast.CssClass = "moveLast";
            btnNext.Enabled = true;
            btnNext.CssClass = "moveNext";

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
                // With 0 pages the item count is 0, so this branch runs. Page 1 disables First and
                // Previous, and Next and Last are then disabled by the empty-grid check below.
                if (startcount == 1)
                {
                    btnFirst.Enabled = false;
                    btnFirst.CssClass = "moveFirstBw";
                    btnPrevious.Enabled = false;
                    btnPrevious.CssClass = "movePreviousBw";
                }
                if (startcount == pagecount)
                {
                    btnLast.Enabled = false;
                    btnLast.CssClass = "moveLastBw";
                    btnNext.Enabled = false;
                    btnNext.CssClass = "moveNextBw";
                }
            }
            if (GridView1.Rows.Count == 0)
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
        }

        /// <summary>
        /// startcount is still its default of 1 in this request, so the grid returns to page 1.
        /// GetPage recomputes the page count for the new size from the cached row count; for
        /// example, 45 rows at 50 per page gives 1 page.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGrid();
        }

        /// <summary>
        /// Moves between pages by the button's CommandArgument ("first", "prev", "next" or "last").
        /// The page count and current page are restored from ViewState first, because fields start
        /// from their defaults on each postback. Any other argument rebinds the same page.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            pagesize = SetRowMaxPerPage();
            if (ViewState["pcount"] != null)
            pagecount = (int)ViewState["pcount"];
            if (ViewState["startcount"] != null)
            startcount = (int)ViewState["startcount"];
            // Zero-based index of the current page, used in the bounds checks below.
            int previos_page = startcount-1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    if (previos_page > 0)
                    {
                        startcount--;
                    }
                    break;
                case "next":
                    // Moves forward only while not on the last page. With 3 pages on page 3, the
                    // index 2 is not below 2, so the page stays 3.
                    if (previos_page < (pagecount - 1))
                    {
                        startcount++;
                    }
                    break;
                case "last":
                    startcount = pagecount;
                    break;
                default:
                    break;
            }
            BindGrid();
        }

        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is zero-based and pages are 1-based, so index 0 means page 1.
            startcount = ddlPages.SelectedIndex + 1;
            BindGrid();
        }

        /// <summary>
        /// Fires after every GridView1.DataBind, including binds to null and the rebinds in
        /// btnHidden_Click and btnNew_Click, so paging controls always follow the last bind.
        /// </summary>
        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            SetupPaging();
        }

        #endregion PAGING

        /// <summary>
        /// Loads active codes for four categories in one service call, then splits them by
        /// category. It fills both batch dropdowns and the JSON lists for departments, sections and
        /// allowances. The call reads Tables[0] of the result directly.
        /// </summary>
        private void LoadLookupData()
        {
            Lorrerex.eSolution.ePayroll.BO.Code criteria = new Lorrerex.eSolution.ePayroll.BO.Code();
            criteria.IsActive = 1;
            // Four category codes packed into one string, separated by quote-comma-quote and
            // passed as a single Category.Code value.
            criteria.Category.Code = "BAT','DEP','SEC', 'CST";
            CodeBALClient c = new CodeBALClient();
            DataTable dtCode = c.LoadAllCodeByCategoryIn(criteria, GetAccessToken()).Tables[0];
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Both batch dropdowns bind the same filtered table and get a blank first item, which
            // BindGrid treats as "no batch".
            var result = LoadCodeAndBindDropDown(dtCode, "BAT");
            ddlBatchNo.DataSource = result.Item2;
            ddlBatchNo.DataBind();
            ddlBatchNo.Items.Insert(0, new ListItem("", ""));
            ddlCopyNewBatchNo.DataSource = result.Item2;
            ddlCopyNewBatchNo.DataBind();
            ddlCopyNewBatchNo.Items.Insert(0, new ListItem("", ""));            

            // When Customize_Company is "JFH", the department JSON is built from the CST category
            // instead of DEP.
            if (EPayrollSession.Customize_Company == "JFH")
            {
                result = LoadCodeAndBindDropDown(dtCode, "CST");
                DepartmentDataJson = serializer.Serialize(result.Item1);
            }
            else
            {
                result = LoadCodeAndBindDropDown(dtCode, "DEP");
                DepartmentDataJson = serializer.Serialize(result.Item1);
            }            

            result = LoadCodeAndBindDropDown(dtCode, "SEC");            
            SectionDataJson = serializer.Serialize(result.Item1);

            AllowanceDataJson = serializer.Serialize(BindAllowance());
        }

        /// <summary>
        /// Selects rows whose trimmed, uppercased CATEGORY equals CodeType, so CodeType must be
        /// given in uppercase. It returns those rows as a list of {Code, Desc} objects together
        /// with a copied table that has an extra DESC_CODE column. When nothing matches, both parts
        /// are empty.
        /// </summary>
        private Tuple<List<object>, DataTable> LoadCodeAndBindDropDown(DataTable dt, string CodeType)
        {
            List<object> dll = new List<object>();
            List<DataRow> results = dt.AsEnumerable().Where(myRow => myRow.Field<string>("CATEGORY").Trim().ToUpper() == CodeType).ToList();
            DataTable dtSelectedCode = new DataTable();
            if (results != null && results.Count() > 0)
            {
                dtSelectedCode = results.CopyToDataTable();

                if (dtSelectedCode.Rows.Count > 0)
                {
                    // DESC_CODE is a computed column: normally column 1 followed by column 0 in
                    // brackets. For a batch with mapping "dep", the two swap. With column 0 "B01"
                    // and column 1 "Batch A", that gives "Batch A [B01]" or "B01 [Batch A]".
                    DataColumn dcNew = dtSelectedCode.Columns.Add("DESC_CODE");
                    if (CodeType == "BAT" && batchSetupMapping == "dep")
                        dcNew.Expression = dtSelectedCode.Columns[0].ColumnName + "+' ['+" + dtSelectedCode.Columns[1].ColumnName + "+']'";
                    else
                        dcNew.Expression = dtSelectedCode.Columns[1].ColumnName + "+' ['+" + dtSelectedCode.Columns[0].ColumnName + "+']'";

                    // The sort applies through DefaultView, which data binding of the table uses.
                    // The list built below reads the rows in stored order, because AsEnumerable
                    // ignores DefaultView.Sort.
                    dtSelectedCode.DefaultView.Sort = dtSelectedCode.Columns[1].ColumnName + " ASC";

                }

                dll = dtSelectedCode.AsEnumerable()
                               .Select(row => new { Code = row["CODE"].ToString(), Desc = row["DESC_CODE"].ToString() })
                               .Cast<object>()
                               .ToList();
                return new Tuple<List<object>, DataTable>(dll, dtSelectedCode);
            }
            else
            {
                return new Tuple<List<object>, DataTable>(new List<object>(), new DataTable());
            }
        }

        /// <summary>
        /// Gets the active allowance codes for the login year and returns them as {Code, Desc}
        /// pairs. Desc is column 1 followed by column 0 in brackets, built with the same
        /// computed-column method. An empty table gives an empty list.
        /// </summary>
        protected List<object> BindAllowance()
        {
            List<object> allowanceList = new List<object>();
            BO.Allowance allowanceCriteria = new BO.Allowance();
            allowanceCriteria.Period.Year = LoginSession.Year;
            DataTable dtAllowance = new DataTable();

            AllowanceBALClient allowance = new AllowanceBALClient();
            allowanceCriteria.Is_Active = "T";
            dtAllowance = allowance.LoadUniqueAllowanceCodeByYear(allowanceCriteria, GetAccessToken()).Tables[0];
            if (dtAllowance.Rows.Count > 0)
            {

                DataColumn dcNew = dtAllowance.Columns.Add("DESC_CODE");
                dcNew.Expression = dtAllowance.Columns[1].ColumnName + "+' ['+" + dtAllowance.Columns[0].ColumnName + "+']'";
                dtAllowance.DefaultView.Sort = dtAllowance.Columns[1].ColumnName + " ASC";

                allowanceList = dtAllowance.AsEnumerable()
                               .Select(row => new { Code = row["ALLOW_CODE"].ToString(), Desc = row["DESC_CODE"].ToString() })
                               .Cast<object>()
                               .ToList();
            }
            return allowanceList;
        }

        /// <summary>
        /// Rate times hours, with unparsable text counted as 0. For example, "12.50" and "8" give
        /// 100.00, and "abc" and "8" give 0.
        /// </summary>
        private decimal CalculateAmount(string rate, string hourDay)
        {
            decimal amt;
            amt = 0;

            amt = ParseDecimal(rate) * ParseDecimal(hourDay);
           
            return amt;
        }

        /// <summary>
        /// Parses with the current culture. Null, empty or non-numeric text gives 0 instead of
        /// throwing.
        /// </summary>
        private decimal ParseDecimal(string value)
        {
            decimal result;
            if (decimal.TryParse(value, out result))
                return result;
            else
                return decimal.Zero;
        }

        /// <summary>
        /// Double version of ParseDecimal, used when filling BO.Casual in btnSave_Click; failed
        /// parses give 0.
        /// </summary>
        private double ParseDoublel(string value)
        {
            double result;
            if (double.TryParse(value, out result))
                return result;
            else
                return 0;
        }

        /// <summary>
        /// An empty string, and also null (Convert.ToDateTime returns DateTime.MinValue for a null
        /// string), gives DateTime.MinValue, which callers treat as "no date". Any other text that
        /// does not parse as a date throws FormatException.
        /// </summary>
        private DateTime ParseDateTime(string value)
        {
            if (value == string.Empty)
                return new DateTime();
            else
                return Convert.ToDateTime(value);
        }

        /// <summary>
        /// Adds each data row's hours, rate, amount, allowance total and overall total into the
        /// instance totals. The footer row is bound after the data rows and writes those sums with
        /// "N2" formatting, so 1234.5 shows as 1,234.50 under a culture that uses a comma for
        /// thousands. Values that are missing or fail to parse add 0.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Check if it's a data row (excludes header, footer rows)
                if (e.Row.DataItem != null)
                {
                    decimal hourDay, rate, amount, alwAmount, totalAmt;
                    
                    // Rate is summed like the other columns, so the footer shows the sum of the
                    // page's rates.
                    decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "HOUR")?.ToString(), out hourDay);
                    decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "RATE")?.ToString(), out rate);
                    decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "AMOUNT")?.ToString(), out amount);
                    decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "TOTAL_ALLOWAMT")?.ToString(), out alwAmount);
                    decimal.TryParse(DataBinder.Eval(e.Row.DataItem, "TOTAL_AMOUNT")?.ToString(), out totalAmt);

                    totalHourDay += hourDay;
                    totalRate += rate;
                    totalAmount += amount;
                    totalAllowAmt += alwAmount;
                    totalTotalAmount += totalAmt;
                }
            }
            else if (e.Row.RowType == DataControlRowType.Footer)
            {
                Label lblHourDayTotal = (Label)e.Row.FindControl("lblHourDayTotal");
                Label lblRateTotal = (Label)e.Row.FindControl("lblRateTotal");
                Label lblAmountTotal = (Label)e.Row.FindControl("lblAmountTotal");
                Label lblAllowAmtTotal = (Label)e.Row.FindControl("lblAllowAmtTotal");
                Label lblTotalAmountTotal = (Label)e.Row.FindControl("lblTotalAmountTotal");

                if (lblHourDayTotal != null) lblHourDayTotal.Text = totalHourDay.ToString("N2");
                if (lblRateTotal != null) lblRateTotal.Text = totalRate.ToString("N2");
                if (lblAmountTotal != null) lblAmountTotal.Text = totalAmount.ToString("N2");
                if (lblAllowAmtTotal != null) lblAllowAmtTotal.Text = totalAllowAmt.ToString("N2");
                if (lblTotalAmountTotal != null) lblTotalAmountTotal.Text = totalTotalAmount.ToString("N2");
            }
        }
        
        /// <summary>
        /// Handles the client postback whose argument is "AddNewRow$" followed by seven values
        /// split on '|': employee number, name, date, department, section, voucher and rate. It
        /// copies the values now in the grid's controls into a fresh table, appends the new row and
        /// rebinds, so unsaved edits on the page stay visible. An argument with fewer than seven
        /// parts throws IndexOutOfRangeException.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            string args = Request["__EVENTARGUMENT"];

            if (!string.IsNullOrEmpty(args) && args.StartsWith("AddNewRow$"))
            {
                string[] argsValue = args.Replace("AddNewRow$", "").Split(new char[] { '|' });
                string empno = argsValue[0];
                string empname = argsValue[1];
                string pdate = argsValue[2];
                string dept = argsValue[3];
                string sect = argsValue[4];
                string voucher = argsValue[5];
                string rate = argsValue[6];

                // An empty table with the grid's column schema; CreateEmptyRow adds no rows
                // despite its name.
                DataTable dt = CreateEmptyRow();

                foreach (GridViewRow row in GridView1.Rows)
                {
                    // Check if it's a data row (excludes header, footer rows)
                    if (row.RowType == DataControlRowType.DataRow)
                    {
                        DataRow dr = dt.NewRow();
                        dr["EMPCODE"] = (row.FindControl("txtEmpCode") as TextBox)?.Text;
                        dr["EMPNAME"] = (row.FindControl("txtEmpName") as TextBox)?.Text;
                        dr["DEPARTMENT_CODE"] = (row.FindControl("txtDepartment") as TextBox)?.Text;
                        dr["SECTION_CODE"] = (row.FindControl("txtSection") as TextBox)?.Text;
                        dr["VOUCHER"] = (row.FindControl("txtVoucher") as TextBox)?.Text;
                        // A blank date is stored as DBNull, because the PDATE column is DateTime
                        // and the empty-date value would otherwise show as DateTime.MinValue.
                        if (ParseDateTime((row.FindControl("txtDate") as TextBox)?.Text) == new DateTime())
                            dr["PDATE"] = DBNull.Value;
                        else
                            dr["PDATE"] = ParseDateTime((row.FindControl("txtDate") as TextBox)?.Text);
                        dr["HOUR"] = ParseDecimal((row.FindControl("txtHourDay") as TextBox)?.Text);
                        dr["RATE"] = ParseDecimal((row.FindControl("txtRate") as TextBox)?.Text);
                        // Amount is recomputed from rate and hours rather than read from the grid.
                        dr["AMOUNT"] = CalculateAmount((row.FindControl("txtRate") as TextBox)?.Text, (row.FindControl("txtHourDay") as TextBox)?.Text);
                        dr["TOTAL_AMOUNT"] = ParseDecimal((row.FindControl("txtTotalAmount") as TextBox)?.Text);
                        dr["ALLOW_CODE1"] = (row.FindControl("hdnAllow1") as HtmlInputHidden)?.Value;
                        dr["ALLOW_CODE2"] = (row.FindControl("hdnAllow2") as HtmlInputHidden)?.Value;
                        dr["ALLOW_CODE3"] = (row.FindControl("hdnAllow3") as HtmlInputHidden)?.Value;
                        dr["ALLOW_CODE4"] = (row.FindControl("hdnAllow4") as HtmlInputHidden)?.Value;
                        dr["ALLOW_CODE5"] = (row.FindControl("hdnAllow5") as HtmlInputHidden)?.Value;
                        dr["AMOUNT1"] = ParseDecimal((row.FindControl("hdnAmount1") as HtmlInputHidden)?.Value);
                        dr["AMOUNT2"] = ParseDecimal((row.FindControl("hdnAmount2") as HtmlInputHidden)?.Value);
                        dr["AMOUNT3"] = ParseDecimal((row.FindControl("hdnAmount3") as HtmlInputHidden)?.Value);
                        dr["AMOUNT4"] = ParseDecimal((row.FindControl("hdnAmount4") as HtmlInputHidden)?.Value);
                        dr["AMOUNT5"] = ParseDecimal((row.FindControl("hdnAmount5") as HtmlInputHidden)?.Value);
                        // The allowance total is taken from the txtAllowance text box, not
                        // re-summed from the five hidden amounts.
                        dr["TOTAL_ALLOWAMT"] = ParseDecimal((row.FindControl("txtAllowance") as TextBox)?.Text);
                        
                        dt.Rows.Add(dr);
                    }
                }

                // The new row has no ID. btnSave_Click reads the empty key as ID 0.
                DataRow newRow = dt.NewRow();
                newRow["EMPCODE"] = empno;
                newRow["EMPNAME"] = empname;
                newRow["DEPARTMENT_CODE"] = dept;
                newRow["SECTION_CODE"] = sect;
                newRow["VOUCHER"] = voucher;
                if (ParseDateTime(pdate) == new DateTime())
                    newRow["PDATE"] = DBNull.Value;
                else
                    newRow["PDATE"] = ParseDateTime(pdate);
                newRow["RATE"] = ParseDecimal(rate);
                // Hours and amounts start at 0, and only the rate comes from the client.
                newRow["HOUR"] = 0;
                newRow["AMOUNT"] = 0;
                newRow["TOTAL_AMOUNT"] = 0;

                dt.Rows.Add(newRow);

                GridView1.DataSource = dt;
                GridView1.DataBind();

                // The footer is hidden while the grid shows these unsaved rows.
                GridView1.FooterRow.Visible = false;
            }
        }

        /// <summary>
        /// Replaces the grid with one blank row from CreateEmptyRow, leaving only Save and Cancel
        /// enabled, and locks paging until save or cancel. The rows previously shown stay in
        /// Session_old_object.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCancel.Enabled = true;

            DataTable dt = new DataTable();
            DataTable dtUpdate = new DataTable();
            dtUpdate = CreateEmptyRow();

            int n = 1;
            // Set to "N" here; btnSave_Click and btnCancel_Click clear it back to empty.
            hfIsNewAdded.Value = "N";
            for (int i = 0; i < n; i++)
            {
                dtUpdate.Rows.Add();
            }

            // This DataBind fires GridView1_DataBound, and SetupPaging re-enables navigation
            // buttons, so they are disabled again below.
            GridView1.DataSource = dtUpdate;
            GridView1.DataBind();

            if (ViewState["rowcount"] != null)
            {
                rowcount = (int)ViewState["rowcount"];
            }
            else
            {
                rowcount = 1;
            }
            // Cleared again at the end of btnSave_Click.
            btnNew.CommandArgument = "AddNew";

            GridView1.FooterRow.Visible = false;
            // Disabled after the bind so the paging controls cannot move away from the blank entry
            // row.
            btnFirst.Enabled = false;
            btnFirst.CssClass = "moveFirstBw";
            btnPrevious.Enabled = false;
            btnPrevious.CssClass = "movePreviousBw";
            btnLast.Enabled = false;
            btnLast.CssClass = "moveLastBw";
            btnNext.Enabled = false;
            btnNext.CssClass = "moveNextBw";
            ddlPages.Enabled = false;
            ddlPageSize.Enabled = false;
        }

        /// <summary>
        /// Column schema for grids built in memory by btnNew_Click and btnHidden_Click. RATE, HOUR
        /// and AMOUNT are double, while the allowance amounts and totals are decimal.
        /// </summary>
        private DataTable CreateEmptyRow()
        {
            DataTable dtUpdate = new DataTable();
            dtUpdate.Columns.Add("EMPCODE", typeof(string));
            dtUpdate.Columns.Add("EMPNAME", typeof(string));
            dtUpdate.Columns.Add("PDATE", typeof(DateTime));
            dtUpdate.Columns.Add("PERIOD", typeof(string));
            dtUpdate.Columns.Add("BATCHNO", typeof(string));
            dtUpdate.Columns.Add("VOUCHER", typeof(string));
            dtUpdate.Columns.Add("DEPARTMENT_CODE", typeof(string));
            dtUpdate.Columns.Add("DEPARTMENT_CODE_DESC", typeof(string));
            dtUpdate.Columns.Add("RATE", typeof(double));
            dtUpdate.Columns.Add("HOUR", typeof(double));
            dtUpdate.Columns.Add("AMOUNT", typeof(double));
            dtUpdate.Columns.Add("ALLOW_CODE1", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE2", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE3", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE4", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE5", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE1_DESC", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE2_DESC", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE3_DESC", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE4_DESC", typeof(string));
            dtUpdate.Columns.Add("ALLOW_CODE5_DESC", typeof(string));
            dtUpdate.Columns.Add("AMOUNT1", typeof(decimal));
            dtUpdate.Columns.Add("AMOUNT2", typeof(decimal));
            dtUpdate.Columns.Add("AMOUNT3", typeof(decimal));
            dtUpdate.Columns.Add("AMOUNT4", typeof(decimal));
            dtUpdate.Columns.Add("AMOUNT5", typeof(decimal));
            dtUpdate.Columns.Add("TOTAL_ALLOWAMT", typeof(decimal));
            dtUpdate.Columns.Add("TOTAL_AMOUNT", typeof(decimal));
            dtUpdate.Columns.Add("SECTION_CODE", typeof(string));
            dtUpdate.Columns.Add("SECTION_CODE_DESC", typeof(string));
            dtUpdate.Columns.Add("ID", typeof(int));
            dtUpdate.Columns.Add("RANK", typeof(long));

            return dtUpdate;
        }

        /// <summary>
        /// Reads every data row of the grid into BO.Casual objects and sends them in one
        /// SaveCasualData call together with the rows last loaded. After a save it recounts and
        /// rebinds, which moves to the last page. With no rows to save, nothing is sent and no
        /// message is shown. Any exception is shown as an error prompt, and no rebind happens on
        /// failure.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            CasualAllowanceBALClient s = new CasualAllowanceBALClient();
            List<BO.Casual> obj = new List<BO.Casual>();

            try
            {
                BO.Casual criteria = new BO.Casual();

                List<BO.Casual> objTmpNameList = new List<BO.Casual>();

                foreach (GridViewRow row in GridView1.Rows)
                {
                    if (row.RowType == DataControlRowType.DataRow)
                    {
                        BO.Casual _objProperties = new BO.Casual();
                        _objProperties.BATCHNO = ddlBatchNo.SelectedValue;
                        _objProperties.PERIOD = LoginSession.Period;
                        _objProperties.CYCLE = ddlCycle.SelectedValue;

                        // The grid's ID data key is empty for rows added in memory, and those rows
                        // are saved with ID 0.
                        if (GridView1.DataKeys[row.RowIndex].Values["ID"].ToString() == "")
                            _objProperties.ID = 0;
                        else
                            _objProperties.ID = Convert.ToInt32(GridView1.DataKeys[row.RowIndex].Values["ID"]);
                        
                        _objProperties.EMPCODE = (row.FindControl("txtEmpCode") as TextBox)?.Text;
                        // Rows with a blank employee code are skipped, so an unfilled blank row is
                        // never saved.
                        if (_objProperties.EMPCODE.Trim() == string.Empty)
                        {
                            continue;
                        }
                        _objProperties.EMPNAME = (row.FindControl("lblEmpName") as Label)?.Text;
                        _objProperties.DEPARTMENT_CODE = (row.FindControl("txtDepartment") as TextBox)?.Text;
                        _objProperties.SECTION_CODE = (row.FindControl("txtSection") as TextBox)?.Text;
                        _objProperties.VOUCHER = (row.FindControl("txtVoucher") as TextBox)?.Text;
                        // An empty date field becomes DateTime.MinValue, and text that does not
                        // parse as a date throws into the catch below.
                        _objProperties.PDATE = ParseDateTime((row.FindControl("txtDate") as TextBox)?.Text);
                        if (_objProperties.PDATE == new DateTime())
                            _objProperties.PDATE = new DateTime();
                        else
                            _objProperties.PDATE = ParseDateTime((row.FindControl("txtDate") as TextBox)?.Text);
                        _objProperties.HOUR = ParseDoublel((row.FindControl("txtHourDay") as TextBox)?.Text);
                        _objProperties.RATE = ParseDoublel((row.FindControl("txtRate") as TextBox)?.Text);                        
                        // The decimal product is turned into text and parsed back as a double, so
                        // AMOUNT equals rate times hours.
                        _objProperties.AMOUNT = ParseDoublel(CalculateAmount((row.FindControl("txtRate") as TextBox)?.Text, (row.FindControl("txtHourDay") as TextBox)?.Text).ToString());                                                
                        _objProperties.TOTAL_AMOUNT = ParseDoublel((row.FindControl("txtTotalAmount") as TextBox)?.Text);                        
                        _objProperties.ALLOW_CODE1 = (row.FindControl("hdnAllow1") as HtmlInputHidden)?.Value;
                        _objProperties.ALLOW_CODE2 = (row.FindControl("hdnAllow2") as HtmlInputHidden)?.Value;
                        _objProperties.ALLOW_CODE3 = (row.FindControl("hdnAllow3") as HtmlInputHidden)?.Value;
                        _objProperties.ALLOW_CODE4 = (row.FindControl("hdnAllow4") as HtmlInputHidden)?.Value;
                        _objProperties.ALLOW_CODE5 = (row.FindControl("hdnAllow5") as HtmlInputHidden)?.Value;
                        _objProperties.AMOUNT1 = ParseDoublel((row.FindControl("hdnAmount1") as HtmlInputHidden)?.Value);
                        _objProperties.AMOUNT2 = ParseDoublel((row.FindControl("hdnAmount2") as HtmlInputHidden)?.Value);
                        _objProperties.AMOUNT3 = ParseDoublel((row.FindControl("hdnAmount3") as HtmlInputHidden)?.Value);
                        _objProperties.AMOUNT4 = ParseDoublel((row.FindControl("hdnAmount4") as HtmlInputHidden)?.Value);
                        _objProperties.AMOUNT5 = ParseDoublel((row.FindControl("hdnAmount5") as HtmlInputHidden)?.Value);
                        // Replaces the text-box total read above with the amount plus the five
                        // allowances. For example, rate 12.5 and 8 hours give 100, and allowances
                        // of 10 and 5 make a total of 115.
                        _objProperties.TOTAL_AMOUNT = _objProperties.AMOUNT + _objProperties.AMOUNT1 + _objProperties.AMOUNT2 + _objProperties.AMOUNT3 + _objProperties.AMOUNT4 + _objProperties.AMOUNT5;

                        objTmpNameList.Add(_objProperties);
                    }
                }

                if (objTmpNameList != null)
                {
                    if (objTmpNameList.Count > 0)
                    {                        
                        // The old-row list is passed as loaded by the last BindGrid, or null if
                        // that bind showed no rows.
                        s.SaveCasualData(objTmpNameList, (List<BO.Casual>)Session_old_object, GetAccessToken());
                        
                        // Both session entries are cleared so a later save starts from the rows
                        // the following BindGrid loads.
                        Session["session_c_data"] = null;
                        Session_old_object = null;

                        // The count is refreshed before the rebind because new rows change the
                        // count, and the view then moves to the last page.
                        CalculatePageCount();

                        BindGrid();
                        
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                }

            }
            catch (Exception ex)
            {

                MsgBox.ErrPrompt(this.Page, ex.Message);
            }

            // Runs after both success and failure.
            btnNew.CommandArgument = "";

            hfIsNewAdded.Value = "";

        }

        /// <summary>
        /// Deletes either the whole selected batch, when __EVENTARGUMENT is "delete-by-batch", or
        /// the rows whose checkboxes are ticked. Recount and rebind follow either way, even after
        /// an error.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string args = Request["__EVENTARGUMENT"];
            List<BO.Casual> objTmpNameList = new List<BO.Casual>();

            try
            {
                if (args== "delete-by-batch")
                {
                    CasualAllowanceBALClient c = new CasualAllowanceBALClient();
                    BO.Casual criteria = new BO.Casual();

                    criteria.BATCHNO= ddlBatchNo.SelectedValue;
                    // Only BATCHNO is set on the criteria; period and cycle are left at the new
                    // object's values.
                    c.DeleteDataByBatchGroup(criteria, GetAccessToken());
                }
                else
                {
                    // Ticked rows are found by the checkbox in the first cell, and their ID and
                    // employee code come from the grid's data keys.
                    for (int i = 0; i < GridView1.Rows.Count; i++)
                    {
                        CheckBox chkRow = (CheckBox)GridView1.Rows[i].Cells[0].FindControl("cbSelectAll_item");

                        if (chkRow.Checked)
                        {
                            BO.Casual objClass = new BO.Casual();

                            objClass.ID = Convert.ToInt32(GridView1.DataKeys[i].Values["ID"]);
                            objClass.EMPCODE = GridView1.DataKeys[i].Values["EMPCODE"].ToString().Trim();
                            objClass.PERIOD = LoginSession.Period;
                            // Cycle is taken from the login session here, not from ddlCycle.
                            objClass.CYCLE = LoginSession.Cycle;
                            objClass.BATCHNO = ddlBatchNo.SelectedValue;

                            objTmpNameList.Add(objClass);
                        }
                    }

                    CasualAllowanceBALClient c = new CasualAllowanceBALClient();
                    // Called even when no row is ticked, in which case an empty list is sent.
                    c.DeleteDataByIDList(objTmpNameList, GetAccessToken());
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {

                MsgBox.ErrPrompt(this.Page, ex.Message);
            }

            // Runs after success or failure, moving the view to the last page of the new count.
            CalculatePageCount();
            BindGrid();
        }

        /// <summary>
        /// Discards unsaved grid content by reloading the current page from the service. The page
        /// number is restored from ViewState, and the cached row count is reused.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (ViewState["startcount"] != null)
            startcount = (int)ViewState["startcount"];

            hfIsNewAdded.Value = "";
            BindGrid();
        }

        /// <summary>
        /// A new batch needs a fresh count. CalculatePageCount moves to that batch's last page
        /// before the bind.
        /// </summary>
        protected void ddlBatchNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CalculatePageCount();
            BindGrid();
        }

        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the rename dialog's cycle list equal to the chosen cycle.
            ddlRenameCycle.Items.Clear();
            ddlRenameCycle.Items.Insert(0, new ListItem(ddlCycle.SelectedValue, ddlCycle.SelectedValue));
            // Clearing the cached count makes BindGrid fetch it again. startcount is still its
            // default here, so the grid shows page 1 of the new cycle.
            ViewState["rowcount"] = null;
            BindGrid();
        }

        /// <summary>
        /// Builds extra SQL conditions from the search boxes, each starting with " AND ", or an
        /// empty string when every box is blank. Callers append the result to
        /// EPayrollSession.XQuery. Dates that fail to parse are left out rather than raising an
        /// error.
        /// </summary>
        private string BuildSearchQuery()
        {
            // Single quotes are doubled, so the text ab'c becomes ab''c inside the quoted literal.
            string empNo = txtEmpNo.Text.Trim().Replace("'", "''");
            string empName = txtEmpName.Text.Trim().Replace("'", "''");
            string dept = txtDepartment.Text.Trim().Replace("'", "''");
            string sect = txtSection.Text.Trim().Replace("'", "''");
            string voucher = txtSearchVoucher.Text.Trim().Replace("'", "''");
            string fromDt = txtFromPdate.Text.Trim();
            string toDt = txtToPdate.Text.Trim();
            string sQuery = string.Empty;
            DateTime fromDate, toDate;

            // Employee number, name and voucher match any substring through LIKE '%...%', while
            // department and section must match exactly.
            if (!string.IsNullOrEmpty(empNo)) sQuery += " AND CASUAL.EMPCODE LIKE '%" + empNo + "%'";
            if (!string.IsNullOrEmpty(empName)) sQuery += " AND EMPLOYEE.EMP_NAME LIKE '%" + empName + "%'";
            if (!string.IsNullOrEmpty(dept)) sQuery += " AND CASUAL.DEPARTMENT_CODE = '" + dept + "'";
            if (!string.IsNullOrEmpty(sect)) sQuery += " AND CASUAL.SECTION_CODE = '" + sect + "'";
            if (!string.IsNullOrEmpty(voucher)) sQuery += " AND CASUAL.VOUCHER LIKE '%" + voucher + "%'";
            // Dates are parsed in the current culture and written back as yyyy-MM-dd, with both
            // bounds inclusive.
            if (!string.IsNullOrEmpty(fromDt) && DateTime.TryParse(fromDt, out fromDate)) sQuery += " AND CASUAL.PDATE >= '" + fromDate.ToString("yyyy-MM-dd") + "'";
            if (!string.IsNullOrEmpty(toDt) && DateTime.TryParse(toDt, out toDate)) sQuery += " AND CASUAL.PDATE <='" + toDate.ToString("yyyy-MM-dd") + "'";

            return sQuery;
        }

        /// <summary>
        /// Builds the service token from session-backed static values. It is static so the static
        /// page methods below can use it without a page instance.
        /// </summary>
        protected static BO.AccessToken GetAccessTokenStatic()
        {
            BO.AccessToken accToken = new BO.AccessToken();
            accToken.SqlServer = EPayrollSession.SqlServerName;
            accToken.CompanyKey = LoginSession.Company;
            accToken.User.UserID = EPayrollSession.Empno;
            accToken.IsEncrypt = EPayrollSession.IsEncrypt;
            return accToken;
        }

        /// <summary>
        /// Page method for client script that returns the employee's latest salary from the
        /// employee service. A blank date returns 0 without calling the service. If the date is not
        /// exactly day/month/four-digit year, PayeffectiveDate is left unset but the lookup still
        /// runs. Errors are passed to MsgBox.ErrCatch, and 0 is returned.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static double GetSalaryByEmpNoAndDate(string empno, string pdate)
        {
            double amount = 0;
            DateTime ddate = DateTime.Now;

            if (string.IsNullOrEmpty(pdate))
            {
                return amount;
            }

            try
            {
                DataSet dt = new DataSet();

                BO.AccessToken accToken = GetAccessTokenStatic();
                BO.Employee empCriteria = new BO.Employee();
                EmployeeBALClient emp = new EmployeeBALClient();
                empCriteria.No = empno;
                if (DateTime.TryParseExact(pdate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ddate))
                    empCriteria.Progression.PayeffectiveDate = ddate;

                amount = emp.GetLatestSalaryByEmpNo(empCriteria, accToken);

                return amount;
            }
            catch (Exception er)
            {
                MsgBox.ErrCatch(null, er);
                return amount;
            }

        }

        /// <summary>
        /// Page method that copies or renames a batch's casual data into newBatchNo, chosen by
        /// caller being "Copy" or "Rename". The target always uses the login period and the passed
        /// cycle, while the source uses the passed period. "Export", "Total" and any other caller
        /// do nothing.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static void ProcessFormData(string batchNo, string period, string cycle, string newBatchNo, string caller)
        {
            // Runs before the caller switch, ignores case and surrounding spaces, and throws for
            // every caller, so the client call fails with this message.
            if (batchNo.ToLower().Trim() == newBatchNo.ToLower().Trim()) throw new Exception("Same batch number not allowed");

            switch (caller)
            {
                case "Copy":
                    CasualAllowanceBALClient s = new CasualAllowanceBALClient();
                    BO.Casual criteria = new BO.Casual();
                    criteria.PERIOD = period;
                    criteria.CYCLE= cycle;
                    criteria.BATCHNO = batchNo;

                    BO.Casual criteriaNew = new BO.Casual();
                    criteriaNew.BATCHNO = newBatchNo;
                    criteriaNew.PERIOD = LoginSession.Period;
                    criteriaNew.CYCLE= cycle;
                    // The copy call takes the target criteria first and the source second.
                    s.CopyCasualDataByBatchNoAndPeriodAndCycle(criteriaNew, criteria, GetAccessTokenStatic());
                    break;
                case "Rename":
                    CasualAllowanceBALClient r = new CasualAllowanceBALClient();
                    BO.Casual criteria2 = new BO.Casual();
                    criteria2.PERIOD = period;
                    criteria2.CYCLE = cycle;                    
                    criteria2.BATCHNO = batchNo;

                    BO.Casual criteriaNew2 = new BO.Casual();
                    criteriaNew2.BATCHNO = newBatchNo;
                    criteriaNew2.PERIOD = LoginSession.Period;
                    criteriaNew2.CYCLE = cycle;
                    // The rename call takes the source criteria first and the target second, the
                    // reverse of the copy call.
                    r.RenameCasualDataByPeriodAndCycle(criteria2, criteriaNew2, GetAccessTokenStatic());
                    break;
                case "Export":
                    break;
                case "Total":
                    break;
                default:
                    break;
            }
        }
                
        /// <summary>
        /// Page method that sums a batch's amounts over all its rows for the login year and period
        /// and the given cycle. It returns eight "n2" strings joined by '|': amount, the five
        /// allowance amounts, total amount, then the allowance sum. For example, amount 100,
        /// allowances 10 and 5, and total 115 give "100.00|10.00|5.00|0.00|0.00|0.00|115.00|15.00".
        /// A blank batch, no rows or an error returns an empty string.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetGrandTotalByBatch(string batchId, string cycle)
        {
            CasualAllowanceService.CasualAllowanceBALClient c = new CasualAllowanceService.CasualAllowanceBALClient();
            ArrayList alist = new ArrayList();
            BO.Casual criteria = new BO.Casual();

            List<BO.Casual> list = new List<BO.Casual>();

            if (string.IsNullOrEmpty(batchId))
            {
                return "";
            }

            try
            {
                BO.AccessToken accToken = GetAccessTokenStatic();

                criteria.BATCHNO = batchId;
                criteria.PERIOD_OBJ.Year = LoginSession.Year;
                criteria.PERIOD = LoginSession.Period;
                criteria.CYCLE = cycle;
                list = c.LoadAllDataByBatchNo(criteria, accToken);

                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Sums accumulate into the criteria object's own amount properties,
                        // starting from the values a new BO.Casual holds.
                        criteria.AMOUNT = criteria.AMOUNT + list[i].AMOUNT;
                        criteria.AMOUNT1 = criteria.AMOUNT1 + list[i].AMOUNT1;
                        criteria.AMOUNT2 = criteria.AMOUNT2 + list[i].AMOUNT2;
                        criteria.AMOUNT3 = criteria.AMOUNT3 + list[i].AMOUNT3;
                        criteria.AMOUNT4 = criteria.AMOUNT4 + list[i].AMOUNT4;
                        criteria.AMOUNT5 = criteria.AMOUNT5 + list[i].AMOUNT5;
                        criteria.TOTAL_AMOUNT = criteria.TOTAL_AMOUNT + list[i].TOTAL_AMOUNT;
                    }

                    alist.Add(string.Format("{0:n2}", criteria.AMOUNT));
                    alist.Add(string.Format("{0:n2}", criteria.AMOUNT1));
                    alist.Add(string.Format("{0:n2}", criteria.AMOUNT2));
                    alist.Add(string.Format("{0:n2}", criteria.AMOUNT3));
                    alist.Add(string.Format("{0:n2}", criteria.AMOUNT4));
                    alist.Add(string.Format("{0:n2}", criteria.AMOUNT5));
                    alist.Add(string.Format("{0:n2}", criteria.TOTAL_AMOUNT));
                    // The last value is the sum of the five allowance totals, computed after the
                    // loop.
                    alist.Add(string.Format("{0:n2}", (criteria.AMOUNT1 + criteria.AMOUNT2 + criteria.AMOUNT3 + criteria.AMOUNT4 + criteria.AMOUNT5)));
                }

                return String.Join("|", alist.ToArray());

            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(null, ex);
                return "";
            }
        }
        #region EXPORT EXCEL

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Loads every row of the selected batch for the login year and period and the selected
        /// cycle. It ignores paging and the search filters, and returns the rows as one table in a
        /// DataSet for the report.
        /// </summary>
        protected DataSet LoadData()
        {
            CasualAllowanceBALClient s = new CasualAllowanceBALClient();
            ArrayList alist = new ArrayList();
            BO.Casual criteria = new BO.Casual();
            List<BO.Casual> list = new List<BO.Casual>();
            DataSet ds = new DataSet();

            try
            {
                BO.AccessToken accToken = GetAccessToken();

                criteria.BATCHNO = ddlBatchNo.SelectedValue;
                criteria.PERIOD_OBJ.Year = LoginSession.Year;
                criteria.PERIOD = LoginSession.Period;
                criteria.CYCLE = ddlCycle.SelectedValue;
                list = s.LoadAllDataByBatchNo(criteria, accToken);
                DataTable dt = list.ToTable();
                // The report template finds this table by the name "dt".
                dt.TableName = "dt";
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Opens the Excel template, fills it through FlexCelReport with the batch data plus Date
        /// and UserID values, and returns the workbook. It returns null after showing a message
        /// when anything fails.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string xlsFilePath = @"../Upload/Template/CasualDataExport.xls";

                if (!string.IsNullOrEmpty(xlsFilePath))
                {
                    xls.Open(MapPath(xlsFilePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            // Current date and time in the server culture's short formats, joined
                            // by ": ".
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + ": " + DateTime.Now.ToShortTimeString());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                        }
                        else
                        {
                            return null;
                        }
                        fr.Run(xls);
                        return xls;
                    }
                }
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // A failure whose message contains "OutOfMemoryException" forces a garbage
                // collection and shows a data-size message instead of the raw error.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Writes the workbook from CreateReport to the response as an attachment, either as
        /// CasualData.xls or as an A4 PDF. Response.End finishes the request after the write. When
        /// CreateReport returns null, nothing is written, since that method has already shown its
        /// message.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    ReportFormat RptFormat = reportFormat;

                    switch (RptFormat)
                    {
                        case ReportFormat.Excel:
                            // Row heights are fitted to content before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);

                            // The stream is rewound so its whole length can be reported and
                            // written.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CasualData.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();

                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                pdf.Workbook.PrintToFit = true;
                                // Fit-to-page printing for the PDF; 0 vertical pages leaves the
                                // page count down the sheet unlimited.
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;

                                pdf.BeginExport(ms);

                                pdf.ExportSheet();

                                pdf.EndExport();
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CasualData.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion EXPORT EXCEL
        
                        
        /// <summary>
        /// Runs the search, or clears all filters first when __EVENTARGUMENT is "reset". It then
        /// recounts and rebinds, which moves to the last page of the filtered rows.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            string args = Request["__EVENTARGUMENT"];
            
            if (!string.IsNullOrEmpty(args) && args == "reset")
            {
                txtEmpNo.Text = string.Empty;
                txtEmpName.Text = string.Empty;
                txtDepartment.Text = string.Empty;
                txtSection.Text = string.Empty;
                txtSearchVoucher.Text = string.Empty;
                txtFromPdate.Text = string.Empty;
                txtToPdate.Text = string.Empty;

                hdnIsDirty.Value = "false";
            }

            // The flag is "true" only when some filter produced a condition, so a date box holding
            // unparsable text alone counts as not filtered.
            if (BuildSearchQuery() != string.Empty)
            {
                hdnIsDirty.Value = "true";
            }
            else
            {
                hdnIsDirty.Value = "false";
            }

            CalculatePageCount();
            BindGrid();
        }
    }
}
