/*
 * Maintains back-pay records in a paged, searchable grid, with a modal form for adding and editing
 * and a delete button on each row. Every grid refresh goes through gvBackPay_DataBind, which
 * builds ORDER BY and WHERE text from the sort, search-by and search-box controls. It then asks
 * ReportWriterAdapter for the matching row count and for one page of rows between pstart and pend.
 * Paging values live in page fields for one request and are carried between postbacks in ViewState
 * by GetPage and read back by Paginate. The caption of btnAddBackPay doubles as the form mode, and
 * database work is bracketed by OpenDB and CloseDB around each bind.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Text.RegularExpressions;
using System.Text;



namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class BackPay : EPayrollBasePage
    {
        /// <summary>
        /// Created anew inside each handler that touches the database, so no adapter state carries
        /// over between calls.
        /// </summary>
        ReportWriterAdapter reportWriterAdapter;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Grid and pay-code list are bound only on the first request; on postbacks their
            // contents come back from view state.
            if (!IsPostBack)
            {
                OpenDB();              
                gvBackPay_DataBind();
                // Binds the pay-code list after the grid, inside the same open connection, because
                // ddlPAYCODE_DataBind does not open one itself.
                ddlPAYCODE_DataBind();
                
                CloseDB();
            }
        }
        #endregion        

        protected void btnAddBackPay_Click(object sender, EventArgs e)
        {
            reportWriterAdapter = new ReportWriterAdapter();
            // Field values keyed by column name, shared by the insert and the update calls below.
            Dictionary<string, object> iDict = new Dictionary<string, object>();
            iDict.Add("PAYCODE", ddlPAYCODE.SelectedValue);
            iDict.Add("DESCRIPTION", txtDESCRIPTION.Text.Trim());
            iDict.Add("GROUP", txtGROUP.Text.Trim());
            iDict.Add("EXCLUDEFROM", ddlEXCLUDEFROM.SelectedValue);
            OpenDB();
            // The button caption is the mode flag: gvBackPay_SelectedIndexChanged sets it to
            // "Update", and a successful update, cancel or delete sets it back to "Save".
            if (this.btnAddBackPay.Text != "Update")
            {
                // On failure the adapter's error text is shown and the handler returns early,
                // leaving the form filled so the user can correct it.
                if (!reportWriterAdapter.BACKPAY_Insert(ref DbConn, true, iDict))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                JqueryMsgBox(Page, true, EPayrollBasePage.MsgBoxMessageType.Save, "BACK PAY", false);
            }
            else
            {
                Dictionary<string, object> iKeyParams = new Dictionary<string, object>();
                // Takes the record key from the grid's selected row, so SelectedIndex must still
                // point at the row that was loaded into the form.
                iKeyParams.Add("ID", gvBackPay.DataKeys[gvBackPay.SelectedIndex].Values["ID"].ToInt());
                if (!reportWriterAdapter.BACKPAY_Update(ref DbConn, true, iDict, iKeyParams))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Switching the caption back returns the form to insert mode for the next entry.
                this.btnAddBackPay.Text = "Save";
                JqueryMsgBox(Page, true, EPayrollBasePage.MsgBoxMessageType.Update, "BACK PAY", false);
            }
            // Rebinding runs before ClearControls because ClearControls resets SelectedIndex,
            // which the update branch above still needed.
            gvBackPay_DataBind();
            ClearControls();
            CloseDB();
        }

        protected void btnCancelBackPay_Click(object sender, EventArgs e)
        {
            ClearControls();
            // Cancel also leaves update mode, so the next save inserts a new record.
            btnAddBackPay.Text = "Save";
        }

        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Blocks searching while a grid row is in edit mode, so a half-edited row is not lost
            // by the rebind.
            if (gvBackPay.EditIndex >= 0 && gvBackPay.Rows.Count != 0)
            {
                MsgBox.MsgPrompt(Page, "Please finish current record.");
                return;
            }

            // Both branches rebind; the search text itself is applied inside gvBackPay_DataBind
            // through its LIKE filter.
            if (this.txtSearch.Text == String.Empty)
            {
                OpenDB();
                gvBackPay_DataBind();
                CloseDB();
            }
            else
            {
                OpenDB();
                gvBackPay_DataBind();
                CloseDB();
            }
        }


        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            // Clearing the search box makes the LIKE filter match every value, e.g. WHERE
            // [PAYCODE] LIKE '%'.
            this.txtSearch.Text = string.Empty;
            OpenDB();
            gvBackPay_DataBind();
            CloseDB();

        }

        protected void ddlSortyBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvBackPay.EditIndex >= 0 && gvBackPay.Rows.Count != 0)
            {
                MsgBox.MsgPrompt(Page, "Please finish current record.");
                return;
            }
            OpenDB();
            // The sort column is read from ddlSortyBy inside gvBackPay_DataBind, so a plain rebind
            // applies the new order.
            gvBackPay_DataBind();
            CloseDB();
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {
        }

        protected void gvBackPay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loads the selected row's values from DataKeys, the key fields kept in view state,
            // rather than from the rendered cells.
            string strTemp = gvBackPay.DataKeys[gvBackPay.SelectedIndex].Values["PAYCODE"].ToString().Trim();
            if (ddlPAYCODE.Items.FindByValue(strTemp) != null)
            {
                ddlPAYCODE.SelectedValue = strTemp;
            }
            else
            {
                // A pay code not present in the list falls back to the blank item that
                // ddlPAYCODE_DataBind inserts at index 0.
                ddlPAYCODE.SelectedValue = "";
            }
            this.txtGROUP.Text = gvBackPay.DataKeys[gvBackPay.SelectedIndex].Values["GROUP"].ToString().Trim();
            this.txtDESCRIPTION.Text = gvBackPay.DataKeys[gvBackPay.SelectedIndex].Values["DESCRIPTION"].ToString().Trim();
            this.ddlEXCLUDEFROM.SelectedValue = gvBackPay.DataKeys[gvBackPay.SelectedIndex].Values["EXCLUDEFROM"].ToString().Trim();
            // Opens the modal form already filled and in update mode.
            this.mpeBackPay.Show();
            btnAddBackPay.Text = "Update";
        }

        protected void imgDelete_Click(object sender, EventArgs e)
        {
            reportWriterAdapter = new ReportWriterAdapter();
            // The clicked button's naming container is its grid row, which gives the row index
            // used to look up the record ID.
            GridViewRow gRow = (GridViewRow)((sender as Button).NamingContainer);
            int IdNo = gvBackPay.DataKeys[gRow.RowIndex].Values["ID"].ToInt();
            Dictionary<string, object> iKeyParams = new Dictionary<string, object>();
            iKeyParams.Add("ID", IdNo);
            OpenDB();
            if (!reportWriterAdapter.BACKPAY_Delete(ref DbConn, iKeyParams, true))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            gvBackPay_DataBind();
            ClearControls();
            btnAddBackPay.Text = "Save";
            CloseDB();
            JqueryMsgBox(Page, true, EPayrollBasePage.MsgBoxMessageType.Delete, "BACK PAY", false);
        }

        #region Data Server control Highlighting
        /// <summary>
        /// Returns InputTxt HTML-encoded with every occurrence of any search word wrapped in a
        /// highlight span; the search-by column only decides which branch builds the
        /// case-insensitive pattern.
        /// </summary>
        public string Highlight(string InputTxt)
        {
            Regex RegExp = null;
            if (ddlSearchBy.SelectedValue == "PAYCODE")
            {
                RegExp = new Regex(GetSearchPattern(), RegexOptions.IgnoreCase);
                return HighlightMatches(RegExp, InputTxt);
            }
            else if (ddlSearchBy.SelectedValue == "DESCRIPTION")
            {
                RegExp = new Regex(GetSearchPattern(), RegexOptions.IgnoreCase);
                return HighlightMatches(RegExp, InputTxt);
            }
            else if (ddlSearchBy.SelectedValue == "GROUP")
            {
                RegExp = new Regex(GetSearchPattern(), RegexOptions.IgnoreCase);
                return HighlightMatches(RegExp, InputTxt);
            }
            else if (ddlSearchBy.SelectedValue == "EXCLUDEFROM")
            {
                RegExp = new Regex(GetSearchPattern(), RegexOptions.IgnoreCase);
                return HighlightMatches(RegExp, InputTxt);
            }
            else
            {
                return HighlightMatches(RegExp, InputTxt);
            }
        }
        public string ReplaceKeyWords(Match m)
        {
            // The matched text is encoded before wrapping, so only the span tag itself is emitted
            // as markup.
            return "<span class=highlight>" + HttpUtility.HtmlEncode(m.Value) + "</span>";
        }

        private string GetSearchPattern()
        {
            // Splits the search box on single spaces and escapes each word, then joins them as
            // alternatives; e.g. "a.b c" becomes a\.b|c, which matches either word literally.
            string[] words = txtSearch.Text.ToString().Split(' ');
            return string.Join("|", Array.ConvertAll<string, string>(words, Regex.Escape)).Trim();
        }

        private string HighlightMatches(Regex regExp, string InputTxt)
        {
            // Walks the matches in order, copying the encoded text between them and the
            // highlighted match itself; e.g. "Back pay" with search "pay" gives Back <span
            // class=highlight>pay</span>.
            StringBuilder sb = new StringBuilder();
            int last = 0;
            foreach (Match m in regExp.Matches(InputTxt))
            {
                sb.Append(HttpUtility.HtmlEncode(InputTxt.Substring(last, m.Index - last)));
                sb.Append(ReplaceKeyWords(m));
                last = m.Index + m.Length;
            }
            // Appends whatever follows the last match, or the whole input when there are no
            // matches.
            sb.Append(HttpUtility.HtmlEncode(InputTxt.Substring(last)));
            return sb.ToString();
        }
        #endregion

        #region gvBackPay_DataBind
        private void gvBackPay_DataBind()
        {
            // Requires DbConn to be open; callers wrap this method in OpenDB and CloseDB.
            reportWriterAdapter = new ReportWriterAdapter();
            // Doubling ] keeps a column name inside its square-bracket quoting in the generated
            // SQL text.
            string sSortColumn = ddlSortyBy.SelectedValue.Replace("]", "]]");
            string sSearchColumn = this.ddlSearchBy.SelectedValue.Replace("]", "]]");
            string sOrderByField = " [" + sSortColumn + "]";
            string sOrderClause = " ORDER BY [" + sSortColumn + "]";
            // Prefix search: search text OT on column PAYCODE yields WHERE [PAYCODE] LIKE 'OT%',
            // with any single quote in the text doubled.
            string sFilterClause = " WHERE [" + sSearchColumn + "] LIKE '" + this.txtSearch.Text.Replace("'", "''") + "%'";

            if (!reportWriterAdapter.BACKPAY_GetRowCount(ref DbConn, "RowCount", sFilterClause, sOrderClause))
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // The count is stored before GetPage runs, because GetPage reads it back from
            // ViewState to compute the page bounds.
            ViewState["rowcount"] = DbConn.dbDataSet.Tables["RowCount"].Rows.Count;
            GetPage();
            // Fetches only the rows numbered pstart to pend as set by GetPage, so the grid holds
            // one page, not the whole result.
            if (!reportWriterAdapter.BACKPAY_GetAll(ref DbConn, "Result", sFilterClause, sOrderByField, pstart, pend))
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            gvBackPay.DataSource = DbConn.dbDataSet.Tables["Result"];
            gvBackPay.DataBind();
            // The grid's built-in pager row is hidden once rows exist; page navigation comes from
            // the separate first, previous, next and last buttons and the ddlPages list.
            if (gvBackPay.Rows.Count != 0)
                gvBackPay.BottomPagerRow.Attributes.Add("style", "display:none");
        }

        #endregion

        #region ClearControls
        /// <summary>
        /// Resets the form and drops the grid selection; the pay code is set to the blank item at
        /// index 0 that ddlPAYCODE_DataBind inserts.
        /// </summary>
        private void ClearControls()
        {
            this.txtDESCRIPTION.Text = "";
            this.txtGROUP.Text = "";
            lblAddNewErrMsg.Text = "";
            lblAddNewMsg.Text = "";
            gvBackPay.SelectedIndex = -1;
            ddlPAYCODE.SelectedValue = "";
        }

        #endregion

        #region ddlPAYCODE_DataBind
        private void ddlPAYCODE_DataBind()
        {
            // Fills the list with each distinct pay code from P_HTRX, trimmed of trailing spaces.
            string sqlCmd = "SELECT DISTINCT RTRIM(PAYCODE) PAYCODE FROM P_HTRX ORDER BY PAYCODE";
            if (!DbConn.OpenTable(sqlCmd, "Temp"))
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                return;
            }
            this.ddlPAYCODE.DataSource = DbConn.dbDataSet.Tables["Temp"];
            this.ddlPAYCODE.DataBind();
            // The blank first item lets the form start with no pay code chosen and is the fallback
            // value used elsewhere on this page.
            this.ddlPAYCODE.Items.Insert(0, new ListItem("", ""));
        }
        #endregion


        #region PageCount
        /// <summary>
        /// Total number of pages, computed in GetPage and saved to ViewState for Paginate.
        /// </summary>
        int pcount;
        /// <summary>
        /// Rows per page, read from ddlPageSize.
        /// </summary>
        int psize;
        /// <summary>
        /// First and last 1-based row numbers of the current page, passed to BACKPAY_GetAll.
        /// </summary>
        int pstart;
        int pend;
        int rowcount;
        /// <summary>
        /// Current 1-based page number; because the field is reset to 1 on each request, any rebind
        /// that does not set it returns to page 1.
        /// </summary>
        int startcount = 1;

        #endregion

        /// <summary>
        /// Runs during DataBind; rebuilds the page list and sets the enabled state and style of
        /// each navigation button.
        /// </summary>
        protected void gvBackPay_DataBound(object sender, EventArgs e)
        {
            GridViewRow row = gvBackPay.BottomPagerRow;
            if (row == null)
                return;
            row.Visible = true;
            // Aligns the grid's PageIndex with the 1-based startcount, e.g. page 3 gives PageIndex
            // 2.
            gvBackPay.PageIndex = startcount - 1;

            if (ddlPages != null)
            {
                ddlPages.Items.Clear();
                for (int n = 0; n < pcount; n++)
                {
                    int pageno = n + 1;
                    ListItem liPage = new ListItem(pageno.ToString(), pageno.ToString());
                    ddlPages.Items.Add(liPage);
                    if (n == gvBackPay.PageIndex)
                        liPage.Selected = true;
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
            // A single page disables all four buttons and returns, so the first-page and last-page
            // checks below do not re-enable any.
            if (ddlPages.Items.Count == 1) // one page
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
            if (gvBackPay.PageIndex == 0) // page 1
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
            // On the last page only next and last are disabled; e.g. with pcount 3 this applies
            // when PageIndex is 2.
            if (gvBackPay.PageIndex + 1 == pcount) //Last page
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

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvBackPay.EditIndex >= 0 && gvBackPay.Rows.Count != 0)
            {
                MsgBox.MsgPrompt(Page, "Please finish current record.");
                return;
            }
            // GetPage reads the size from ddlPageSize, so the new size takes effect on this
            // rebind, starting from page 1.
            gvBackPay.PageSize = Convert.ToInt16(ddlPageSize.SelectedValue);
            OpenDB();
            gvBackPay_DataBind();
            CloseDB();
        }

        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvBackPay.EditIndex >= 0 && gvBackPay.Rows.Count != 0)
            {
                MsgBox.MsgPrompt(Page, "Please finish current record.");
                return;
            }
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            // The list is 1-based in text but 0-based in index, so the selected index plus one is
            // the page number.
            startcount = ddlPages.SelectedIndex + 1;
            OpenDB();
            gvBackPay_DataBind();
            CloseDB();
        }
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (gvBackPay.EditIndex >= 0 && gvBackPay.Rows.Count != 0)
            {
                MsgBox.MsgPrompt(Page, "Please finish current record.");
                return;
            }

            // Page count and current page are restored from ViewState because the fields hold
            // their defaults on each new request.
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            if (ViewState["pcount"] != null)
                pcount = (int)ViewState["pcount"];
            if (ViewState["startcount"] != null)
                startcount = (int)ViewState["startcount"];
            int index = startcount - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    break;
                case "prev":
                    // Previous and next stay within 1..pcount; e.g. with pcount 3 and startcount
                    // 3, "next" leaves it at 3.
                    if (index > 0)
                        startcount -= 1;
                    break;
                case "next":
                    if (index < pcount - 1)
                        startcount += 1;
                    break;
                case "last":
                    startcount = pcount;
                    break;
            }
            OpenDB();
            gvBackPay_DataBind();
            CloseDB();
        }

        private void GetPage()
        {
            psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            if (ViewState["rowcount"] != null)
                rowcount = (int)ViewState["rowcount"];
            // Whole pages first, plus one for any remainder: rowcount 23 with psize 10 gives 23 /
            // 10 = 2, then 23 % 10 = 3, so pcount becomes 3.
            pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount / psize)));
            if (rowcount % psize != 0)
                pcount += 1;
            ViewState["pcount"] = pcount;
            // Page 2 with psize 10 gives pstart 11 and pend 20; both are 1-based and inclusive.
            pstart = ((startcount - 1) * psize) + 1;
            pend = pstart - 1 + psize;
            // Saved so the next Paginate postback can step forward or back from the current page.
            ViewState["startcount"] = startcount;
            lblFoundRecord.Text = rowcount + " Record found.";
        }
    }
}
