/*
 * Drives three paged grids on the import page: TABLE_REF rows, TABLE_REFPERM rows and time cards,
 * each with its own counters (no suffix, 2, 3). A pager button's CommandArgument (first, prev,
 * next or last) moves a 1-based page number. That number starts from the page dropdown's selected
 * index and is kept in ViewState, and the dropdown is moved in step with it. The handler then runs
 * the matching search between OpenDB and CloseDB. Search and SearchPerm first count the rows for
 * the file chosen in their import-view dropdown and put the count in ViewState before binding,
 * while SearchTC binds straight away.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        protected string[] colarr = new string[104];
        protected string amountfieldname = "";
        protected decimal tTotalAmt = 0;
        protected decimal tTotalFreq = 0;
        protected int tTotalCount = 0;
        /// <summary>
        /// Pager state for the TABLE_REF grid. rowcount is the count Search stores in ViewState,
        /// psize the page size, pcount the page total read back from ViewState, and startcount the
        /// current 1-based page.
        /// </summary>
        private int rowcount = 0;
        private int psize = 0;
        private int pstart = 0;
        private int pend = 0;
        private int pcount = 0;
        private int startcount = 1;

        /// <summary>
        /// Same pager state for the TABLE_REFPERM grid, used by PaginatePerm and SearchPerm.
        /// </summary>
        private int rowcount2 = 0;
        private int psize2 = 0;
        private int pstart2 = 0;
        private int pend2 = 0;
        private int pcount2 = 0;
        private int startcount2 = 1;

        /// <summary>
        /// Pager state for the time-card grid. It has no page-size field, and PaginateTC only reads
        /// pcount3 and moves startcount3.
        /// </summary>
        private int rowcount3 = 0;
        private int pstart3 = 0;
        private int pend3 = 0;
        private int pcount3 = 0;
        private int startcount3 = 1;

        /// <summary>
        /// Compared with "1" in Paginate to fix the TABLE_REF page size at 5.
        /// </summary>
        private string sQueryString = String.Empty;
        private string sId = String.Empty;

        protected void PaginateTC(object sender, CommandEventArgs e)
        {
            // Only the page total is restored from ViewState. If it is absent, pcount3 stays 0, so
            // 'next' never advances and 'last' sets the page to 0.
            if (ViewState["pcount3"] != null) pcount3 = (int)ViewState["pcount3"];

            // The current page comes from the dropdown, not from a saved value: selected index 2
            // gives page 3. It is written to ViewState before the button's step, so ViewState
            // holds the page as it was before the move.
            startcount3 = ddlPageTC.SelectedIndex + 1;
            ViewState["startcount3"] = startcount3;

            if (ViewState["startcount3"] != null) startcount3 = (int)ViewState["startcount3"];

            // cStartCount is the 0-based page used in the bounds checks. With pcount3 = 5 and page
            // 3 (cStartCount 2), 'next' passes 2 < 4 and moves to page 4 and dropdown index 3. On
            // page 5 (cStartCount 4) it does nothing, and 'prev' on page 1 likewise does nothing.
            int cStartCount = startcount3 - 1;
            // The argument is lowercased, so 'Next' and 'next' both match. Any other value keeps
            // the page taken from the dropdown and still rebinds.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount3 = 1;
                    ddlPageTC.SelectedIndex = 0;
                    break;
                case "prev":
                    if (cStartCount > 0)
                    {
                        startcount3 = startcount3 - 1;

                        if (ddlPageTC.SelectedIndex > 0)
                        {
                            ddlPageTC.SelectedIndex = ddlPageTC.SelectedIndex - 1;
                        }
                    }
                    break;
                case "next":
                    if (cStartCount < (pcount3 - 1))
                    {
                        startcount3 = startcount3 + 1;

                        if (ddlPageTC.SelectedIndex < ddlPageTC.Items.Count - 1)
                        {
                            ddlPageTC.SelectedIndex = ddlPageTC.SelectedIndex + 1;
                        }
                    }
                    break;
                case "last":
                    // The page comes from pcount3 but the dropdown index from its item count, so
                    // the two agree only when the dropdown lists exactly pcount3 pages.
                    startcount3 = pcount3;
                    ddlPageTC.SelectedIndex = ddlPageTC.Items.Count - 1;
                    break;
            }

            // The search runs between OpenDB and CloseDB so that binding has an open DbConn.
            OpenDB();
            SearchTC();
            CloseDB();
        }

        protected void Paginate(object sender, CommandEventArgs e)
        {                  
            // ddlPageSize is hidden in both branches. With sQueryString "1" the size is fixed at
            // 5; otherwise the hidden dropdown's value is still read.
            ddlPageSize.Visible = false;
            if (sQueryString == "1")
            {
                ddlPageSize.Visible = false;
                psize = 5;
            }
            else
            {
                // Convert.ToInt16 throws if the selected value is not a number within short range.
                psize = Convert.ToInt16(ddlPageSize.SelectedValue);
            }

            if (ViewState["pcount"] != null) pcount = (int)ViewState["pcount"];

            // Same scheme as PaginateTC: page = dropdown index + 1, recorded in ViewState before
            // the step is applied.
            startcount = ddlPages.SelectedIndex + 1;
            ViewState["startcount"] = startcount;

            if (ViewState["startcount"] != null) startcount = (int)ViewState["startcount"];

            int cStartCount = startcount - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount = 1;
                    ddlPages.SelectedIndex = 0;
                    break;
                case "prev":
                    if (cStartCount > 0)
                    {
                        startcount = startcount - 1;

                        if (ddlPages.SelectedIndex > 0)
                        {
                            ddlPages.SelectedIndex = ddlPages.SelectedIndex - 1;
                        }
                    }
                    break;
                case "next":
                    if (cStartCount < (pcount - 1))
                    {
                        startcount = startcount + 1;

                        if (ddlPages.SelectedIndex < ddlPages.Items.Count - 1)
                        {
                            ddlPages.SelectedIndex = ddlPages.SelectedIndex + 1;
                        }
                    }
                    break;
                case "last":
                    startcount = pcount;
                    ddlPages.SelectedIndex = ddlPages.Items.Count - 1;
                    break;
            }

            OpenDB();
            Search();
            CloseDB();
        }


        protected void PaginatePerm(object sender, CommandEventArgs e)
        {           
            // The TABLE_REFPERM page size is 6 whatever sQueryString holds.
            if (sQueryString == "1")
            {
                psize2 = 6;
            }
            else
            {
                psize2 = 6;
            }

            if (ViewState["pcount2"] != null) pcount2 = (int)ViewState["pcount2"];

            startcount2 = ddlPagesPerm.SelectedIndex + 1;
            ViewState["startcount2"] = startcount2;

            if (ViewState["startcount2"] != null) startcount2 = (int)ViewState["startcount2"];

            int cStartCount = startcount2 - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount2 = 1;
                    ddlPagesPerm.SelectedIndex = 0;
                    break;
                case "prev":
                    if (cStartCount > 0)
                    {
                        startcount2 = startcount2 - 1;

                        if (ddlPagesPerm.SelectedIndex > 0)
                        {
                            ddlPagesPerm.SelectedIndex = ddlPagesPerm.SelectedIndex - 1;
                        }
                    }
                    break;
                case "next":
                    if (cStartCount < (pcount2 - 1))
                    {
                        startcount2 = startcount2 + 1;

                        if (ddlPagesPerm.SelectedIndex < ddlPagesPerm.Items.Count - 1)
                        {
                            ddlPagesPerm.SelectedIndex = ddlPagesPerm.SelectedIndex + 1;
                        }
                    }
                    break;
                case "last":
                    startcount2 = pcount2;
                    ddlPagesPerm.SelectedIndex = ddlPagesPerm.Items.Count - 1;
                    break;
            }

            OpenDB();
            SearchPerm();
            CloseDB();
        }

        /// <summary>
        /// Unlike Search and SearchPerm, this stores no row count before binding.
        /// </summary>
        protected void SearchTC()
        {
            BindgvTimeCard();
        }

        protected void Search()
        {
            OpenDB();
            ReportFlexAdapter objReportAdapter = new ReportFlexAdapter();
            if (ddlFileImportView.Items.Count > 0)
            {
                // Counts the TABLE_REF rows whose DOCNAME, with trailing spaces trimmed, equals
                // the selected file name. Single quotes in the name are doubled so the SQL literal
                // stays closed, e.g. Q'1.xls becomes 'Q''1.xls'.
                rowcount = objReportAdapter.DlookUpInt2(ref DbConn, "Count(*)", "TABLE_REF", "RTRIM(DOCNAME)='" + ddlFileImportView.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' ");
            }
            else
            {
                // With no files listed, the count is set to 0 and no query is sent.
                rowcount = 0;
            }
            // Kept in ViewState so the count survives postbacks.
            ViewState["rowcount"] = rowcount;

            BindgvTableRef();
        }

        /// <summary>
        /// Same as Search for TABLE_REFPERM.
        /// </summary>
        protected void SearchPerm()
        {
            OpenDB();
            ReportFlexAdapter objReportAdapter = new ReportFlexAdapter();
            if (ddlFileImportViewPerm.Items.Count > 0)
            {
                // Counts rows in TABLE_REFPERM using the Perm dropdown's file name, with the same
                // quote doubling.
                rowcount2 = objReportAdapter.DlookUpInt2(ref DbConn, "Count(*)", "TABLE_REFPERM", "RTRIM(DOCNAME)='" + ddlFileImportViewPerm.SelectedItem.Text.TrimEnd().Replace("'", "''") + "' ");
            }
            else
            {
                rowcount2 = 0;
            }
            // Stored under its own key, so the two grids' counts never overwrite each other.
            ViewState["rowcount2"] = rowcount2;

            BindgvTableRefPerm();
        }


        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Returns landscape A4 for every report type; GetTPaperSize2 returns portrait A4 for every
        /// type.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.A4Rotated;
        }

        private TPaperSize GetTPaperSize2(ReportType reportType)
        {
            return TPaperSize.A4;
        }
    }
}
