/*
 * Loads the saved column layout of one report into the edit grid, the four sort dropdowns and the
 * column header cells. BindColumnTable opens the database and builds a ReportWriterProfileItem
 * from the country code, the session period and the report id label. Two adpReportWriter calls
 * follow, and each can end the method early. The code after them reads the "ReportDetail",
 * "NullCheckDataTable" and "TempGetTranstype" tables from DbConn.dbDataSet. It sizes or hides
 * header cells by filtering NullCheckDataTable, binds GridView3, builds the sort choices, records
 * the first rows' table and column names and stores ReportDetail in ViewState. Last, it sets up
 * each grid row's controls according to the first row's report type, "T" or "F".
 */
#region Using Directives
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Core;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Class;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Data;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
#endregion
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        #region Declaration
        /// <summary>
        /// Cleared only when no report id is shown; otherwise BindColumnTable leaves its text as it
        /// is.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblResult;
              
        /// <summary>
        /// BindColumnTable does not style these fields; it fetches the header cells it styles by id
        /// through Page.FindControl.
        /// </summary>
        protected HtmlTableCell DESC;
        protected HtmlTableCell Width;
        protected HtmlTableCell USQL;

        protected HtmlTableCell USQL2;

        protected HtmlTableCell DateFromTo;
        /// <summary>
        /// Header text for the date column: set to "FROM/TO DATE" or emptied together with the show
        /// or hide of grid cell index 7.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblGrid3RWFromToDate;

        protected System.Web.UI.HtmlControls.HtmlTableCell PeriodFromTo;
        protected System.Web.UI.HtmlControls.HtmlTableCell Format;
        protected System.Web.UI.HtmlControls.HtmlTableCell DisplayHeader;
        /// <summary>
        /// Bound to the ReportDetail table; the per-row setup pairs GridView3.Rows[i] with
        /// ReportDetail row i, so the grid has to show every row in table order.
        /// </summary>
        protected GridView GridView3;
        /// <summary>
        /// Receives the ReportType of the first ReportDetail row; "T" and "F" choose between the
        /// two per-row setups.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblRptType;
        /// <summary>
        /// Holds the report id as text; an empty label leads to ReportId -1.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblRptID;
        /// <summary>
        /// The four sort dropdowns share one data table whose first item is blank, so after binding
        /// each shows no sort column.
        /// </summary>
        protected DropDownList ddlSortby1;
        protected DropDownList ddlSortby2;
        protected DropDownList ddlSortby3;
        protected DropDownList ddlSortby4;
        #endregion
        #region Method



        /// <summary>
        /// Rebinds everything from the database on each call, so values shown in GridView3 are
        /// replaced by the stored ones.
        /// </summary>
        protected void BindColumnTable()
        {
            // Opens DbConn; every adapter call and table read below goes through it.
            base.OpenDB();

            ReportWriterProfileItem TempReportItem = new ReportWriterProfileItem();
            TempReportItem.sCountryCode = sCountryCode;
            // Needs a LoginToken in session, since a missing entry makes this dereference throw;
            // the period is trimmed before it is passed on.
            TempReportItem.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            // Surrounding blanks are trimmed, but any other non-numeric text makes int.Parse throw
            // a FormatException.
            if (!string.IsNullOrEmpty(lblRptID.Text))
                TempReportItem.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            else
            {
                // -1 is used when no id is shown, and lblResult is cleared only in this case.
                TempReportItem.ReportId = -1;
                lblResult.Text = "";
            }

            // On false the method returns here, leaving GridView3, the sort dropdowns and the
            // header cells as the previous binding left them.
            bool blnResult = adpReportWriter.OpenReportDetailTempTable(ref DbConn, false, TempReportItem, "ReportDetail", "NullCheckDataTable");
            if (!blnResult) return;

            // Second gate; the per-row loops below read the "TempGetTranstype" table after this
            // call succeeds.
            bool blnResult1 = adpReportWriter.GetTranstype(ref DbConn, TempReportItem);
            if (!blnResult1) return;

            // FindControl gives null for an id it cannot find, and the Attributes calls below
            // would then throw, so each of these ids has to exist on the page.
            HtmlTableCell HTML_USQLPayroll = (HtmlTableCell)this.Page.FindControl("USQL");
            HtmlTableCell HTML_Desc = (HtmlTableCell)this.Page.FindControl("DESC");
            HtmlTableCell HTML_Header = (HtmlTableCell)this.Page.FindControl("Header");
            HtmlTableCell HTML_Width = (HtmlTableCell)this.Page.FindControl("Width");
            HtmlTableCell HTML_DateFromTo = (HtmlTableCell)this.Page.FindControl("DateFromTo");
            HtmlTableCell HTML_PeriodFromTo = (HtmlTableCell)this.Page.FindControl("PeriodFromTo");
            HtmlTableCell HTML_Cycle = (HtmlTableCell)this.Page.FindControl("Cycle");
            HtmlTableCell HTML_Format = (HtmlTableCell)this.Page.FindControl("Format");
            HtmlTableCell HTML_DisplayHeader = (HtmlTableCell)this.Page.FindControl("DisplayHeader");

            // Each RowFilter assignment replaces the previous one on the same DefaultView, so
            // every count below reflects only the current filter, and the view is left with the
            // table-name filter when the method ends. This first test asks whether any detail row
            // has a non-empty UserSQL.
            DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.RowFilter = "UserSQL IS NOT NULL AND UserSQL <> ''";
            if (DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.Count == 0)
            {
                // Attributes.Add under the same "Style" key replaces the earlier value, so a cell
                // keeps only the last style string given to it. This branch hides the USQL cell
                // and widens the others.
                HTML_USQLPayroll.Attributes.Add("Style", "display:none");
                HTML_Desc.Attributes.Add("Style", "Width:15%");
                HTML_Header.Attributes.Add("Style", "Width:10%");
                HTML_Width.Attributes.Add("Style", "Width:7%");
                HTML_DateFromTo.Attributes.Add("Style", "Width:20%");
                HTML_PeriodFromTo.Attributes.Add("Style", "Width:15%");
                HTML_Cycle.Attributes.Add("Style", "Width:12%");
                HTML_Format.Attributes.Add("Style", "Width: 7%");
                HTML_DisplayHeader.Attributes.Add("Style", "Width: 7%");
            }
            else
            {
                // The USQL cell gets "display:block" and then "Width:8%"; the second Add replaces
                // the first, so only the width remains in its style.
                HTML_USQLPayroll.Attributes.Add("Style", "display:block");
                HTML_USQLPayroll.Attributes.Add("Style", "Width:8%");
                HTML_Desc.Attributes.Add("Style", "Width:15%");
                HTML_Header.Attributes.Add("Style", "Width:11%");
                HTML_Width.Attributes.Add("Style", "Width:4%");
                HTML_DateFromTo.Attributes.Add("Style", "Width:14%");
                HTML_PeriodFromTo.Attributes.Add("Style", "Width:13%");
                HTML_Cycle.Attributes.Add("Style", "Width:12%");
                HTML_Format.Attributes.Add("Style", "Width:7%");
                HTML_DisplayHeader.Attributes.Add("Style", "Width: 7%");
            }


            // Second test: does any row have both DateFrom and DateTo? Its branches rewrite the
            // same cells and override the styles set just above. Those styles survive only when no
            // row has both dates and at least one row's TableName is in the list below.
            DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.RowFilter = "DateFrom IS NOT NULL AND DateTo IS NOT NULL ";
            if (DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.Count == 0)
            {
                // This table list is identical to the one used for grid column 7 further down;
                // keep the two in step so the header widths and the date column agree.
                DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.RowFilter = "TableName in ('EMPLEAVE','EMP_LVTX','LEAV_TRX','TRAINING','ACCIDENT','ACHIEVE','ACTIVITY','EMP_ALW','ASSETS','BENEFIT','DISC','EDUCATE','EMPLOYEE','EMPSERV','EMPLOYMT','FAMILY','INSURAN','JOB_EVAL','JOB_HIS','LOANS','MEDICAL','MEDINFO','EMPMISC','NSMAN','EMP_PROS','SHARE','SKILLS','TERMINATION','VACCINATION','EMP_PAYITEM_MY')";

                if (DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.Count == 0)
                {
                    // No dated rows and no listed tables: the date header cell is hidden and its
                    // width is shared among the other cells.
                    HTML_USQLPayroll.Attributes.Add("Style", "display:none");
                    HTML_USQLPayroll.Attributes.Add("Style", "Width:8%");
                    HTML_Desc.Attributes.Add("Style", "Width:18%");
                    HTML_Header.Attributes.Add("Style", "Width:12%");
                    HTML_Width.Attributes.Add("Style", "Width:5%");
                    HTML_DateFromTo.Attributes.Add("Style", "display:none");
                    HTML_PeriodFromTo.Attributes.Add("Style", "Width:15%");
                    HTML_Cycle.Attributes.Add("Style", "Width:11%");
                    HTML_Format.Attributes.Add("Style", "Width:9%");
                    HTML_DisplayHeader.Attributes.Add("Style", "Width: 8%");

                }
            }
            else
            {
                // At least one row has both dates, so the date cell gets 18% and the other cells
                // are resized around it.
                HTML_USQLPayroll.Attributes.Add("Style", "display:block");
                HTML_USQLPayroll.Attributes.Add("Style", "Width:8%");
                HTML_Desc.Attributes.Add("Style", "Width:15%");
                HTML_Header.Attributes.Add("Style", "Width:10%");
                HTML_Width.Attributes.Add("Style", "Width:5%");
                HTML_DateFromTo.Attributes.Add("Style", "Width:18%");
                HTML_PeriodFromTo.Attributes.Add("Style", "Width:15%");
                HTML_Cycle.Attributes.Add("Style", "Width:10%");
                HTML_Format.Attributes.Add("Style", "Width:8%");
                HTML_DisplayHeader.Attributes.Add("Style", "Width: 8%");
            }
            // Binding here creates GridView3.Rows from ReportDetail in table order; the visibility
            // changes and per-row setup below act on those rows.
            GridView3.DataSource = DbConn.dbDataSet.Tables["ReportDetail"];
            GridView3.DataBind();

            // Cell index 7 is the eighth grid column. It is shown only when some detail row comes
            // from one of the listed tables.
            DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.RowFilter = "TableName in ('EMPLEAVE','EMP_LVTX','LEAV_TRX','TRAINING','ACCIDENT','ACHIEVE','ACTIVITY','EMP_ALW','ASSETS','BENEFIT','DISC','EDUCATE','EMPLOYEE','EMPSERV','EMPLOYMT','FAMILY','INSURAN','JOB_EVAL','JOB_HIS','LOANS','MEDICAL','MEDINFO','EMPMISC','NSMAN','EMP_PROS','SHARE','SKILLS','TERMINATION','VACCINATION','EMP_PAYITEM_MY')";
            if (DbConn.dbDataSet.Tables["NullCheckDataTable"].DefaultView.Count == 0)
            {
                // HeaderRow is used only when the grid has rows; with an empty grid, the label and
                // column 7 keep their previous state.
                if (GridView3.Rows.Count > 0)
                {
                    lblGrid3RWFromToDate.Text = "";
                    this.GridView3.HeaderRow.Cells[7].Visible = false;

                    foreach (GridViewRow row in this.GridView3.Rows)
                    {
                        row.Cells[7].Visible = false;
                    }
                }
            }
            else
            {
                if (GridView3.Rows.Count > 0)
                {
                    lblGrid3RWFromToDate.Text = "FROM/TO DATE";
                    this.GridView3.HeaderRow.Cells[7].Visible = true;

                    foreach (GridViewRow row in this.GridView3.Rows)
                    {
                        row.Cells[7].Visible = true;
                    }
                }
            }

            // Builds the sort choices. A new table has no rows, so this check always adds the two
            // columns and one blank first row.
            DataTable tbl = new DataTable();

            if (tbl.Rows.Count == 0)
            {
                tbl.Columns.Add("ColumnName");
                tbl.Columns.Add("Value");
                tbl.Rows.Add();
            }

            // The loop starts at 1, so tbl row i holds detail row i-1 and row 0 stays the blank
            // entry. Example: detail rows (EMPLOYEE, NAME) and (JOB_HIS, GRADE) give the items "",
            // then "NAME" with value "EMPLOYEE.NAME", then "GRADE" with value "JOB_HIS.GRADE".
            for (int i = 1; i < DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count + 1; i++)
            {
                tbl.Rows.Add();

                tbl.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[i - 1]["ColumnName"].ToString();
                tbl.Rows[i]["Value"] = DbConn.dbDataSet.Tables["ReportDetail"].Rows[i - 1]["TableName"].ToString() + "." + DbConn.dbDataSet.Tables["ReportDetail"].Rows[i - 1]["ColumnName"].ToString();


            }
            // All four dropdowns bind to the same table; each shows the column name and carries
            // the "table.column" text as its value.
            ddlSortby1.DataSource = tbl;
            ddlSortby1.DataTextField = "ColumnName";
            ddlSortby1.DataValueField = "Value";
            ddlSortby1.DataBind();

            ddlSortby2.DataSource = tbl;
            ddlSortby2.DataTextField = "ColumnName";
            ddlSortby2.DataValueField = "Value";
            ddlSortby2.DataBind();

            ddlSortby3.DataSource = tbl;
            ddlSortby3.DataTextField = "ColumnName";
            ddlSortby3.DataValueField = "Value";
            ddlSortby3.DataBind();

            ddlSortby4.DataSource = tbl;
            ddlSortby4.DataTextField = "ColumnName";
            ddlSortby4.DataValueField = "Value";
            ddlSortby4.DataBind();

            // Records the first rows' table and column names. Row 0 is taken whenever there are
            // rows, but a later slot is filled only when the row count equals its position. With 3
            // rows, SecondTable and SecondColum stay empty while ThirdTable and ThirdColum get row
            // 2; with 5 rows only the first slot is filled.
            if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count == 0)
            {
                FirstTable = "";
                FirstColum = "";
                SecondTable = "";
                SecondColum = "";
                ThirdTable = "";
                ThirdColum = "";
                ForthTable = "";
                ForthColum = "";

            }
            else
            {
                FirstTable = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["TableName"].ToString();
                FirstColum = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0]["ColumnName"].ToString();

                if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count == 2)
                {
                    SecondTable = DbConn.dbDataSet.Tables["ReportDetail"].Rows[1]["TableName"].ToString();
                    SecondColum = DbConn.dbDataSet.Tables["ReportDetail"].Rows[1]["ColumnName"].ToString();
                }
                else
                {
                    SecondTable = "";
                    SecondColum = "";

                }

                if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count == 3)
                {
                    ThirdTable = DbConn.dbDataSet.Tables["ReportDetail"].Rows[2]["TableName"].ToString();
                    ThirdColum = DbConn.dbDataSet.Tables["ReportDetail"].Rows[2]["ColumnName"].ToString();
                }
                else
                {
                    ThirdTable = "";
                    ThirdColum = "";
                }

                if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count == 4)
                {
                    ForthTable = DbConn.dbDataSet.Tables["ReportDetail"].Rows[3]["TableName"].ToString();
                    ForthColum = DbConn.dbDataSet.Tables["ReportDetail"].Rows[3]["ColumnName"].ToString();
                }
                else
                {
                    ForthTable = "";
                    ForthColum = "";
                }


            }
            // Stores the detail table in ViewState so it goes out with the page and comes back on
            // the next postback; ViewState can hold it because DataTable is serializable.
            ViewState["ReportDetail"] = DbConn.dbDataSet.Tables["ReportDetail"];



            // The first row's ReportType decides the setup for every row; any value other than "T"
            // or "F" only sets lblRptType.
            if (DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
            {
                DataRow drom = DbConn.dbDataSet.Tables["ReportDetail"].Rows[0];
                lblRptType.Text = drom["ReportType"].ToString();
                if (drom["ReportType"].ToString() == "T")
                {
                    // Per-row setup for type "T". Index i addresses both ReportDetail and
                    // GridView3, so the grid has to hold one row per detail row in the same order.
                    for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count; i++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["ReportDetail"].Rows[i];

                        DropDownList ddlFormat = (DropDownList)GridView3.Rows[i].FindControl("ddlFormat");

                        // FindByValue gives null when no item has the stored value, IndexOf(null)
                        // gives -1, and setting SelectedIndex to -1 clears the selection rather
                        // than throwing.
                        ddlFormat.SelectedIndex = ddlFormat.Items.IndexOf(ddlFormat.Items.FindByValue(dr["CodeFlag"].ToString().Trim()));

                        DropDownList ddlDisplayHeader = (DropDownList)GridView3.Rows[i].FindControl("ddlDisplayHeader");

                        ddlDisplayHeader.SelectedIndex = ddlDisplayHeader.Items.IndexOf(ddlDisplayHeader.Items.FindByValue(dr["DisplayHeader"].ToString().Trim()));

                        DropDownList ddlAllowAmtType = (DropDownList)GridView3.Rows[i].FindControl("ddlAllowAmtType");

                        ddlAllowAmtType.SelectedIndex = ddlAllowAmtType.Items.IndexOf(ddlAllowAmtType.Items.FindByValue(dr["ALLOWAMT_TYPE"].ToString().Trim()));



                        // For type "T" the cycle box is always hidden. The range boxes are hidden
                        // unless the column is one of the two-column or sub-column operations
                        // below.
                        TextBox txtCycle = (TextBox)GridView3.Rows[i].FindControl("txtCycle");

                        txtCycle.Visible = false;

                        TextBox txtEditFrom = (TextBox)GridView3.Rows[i].FindControl("txtEditFrom");
                        TextBox txtEditTo = (TextBox)GridView3.Rows[i].FindControl("txtEditTo");

                        txtEditFrom.Visible = false;
                        txtEditTo.Visible = false;

                        // These are exact, case-sensitive matches on the untrimmed column name.
                        // For these operations the range boxes become visible and show PeriodFrom
                        // and PeriodTo.
                        if (dr["ColumnName"].ToString() == "TWO_COLUMN_ADD" || dr["ColumnName"].ToString() == "TWO_COLUMN_MINUS"
                            || dr["ColumnName"].ToString() == "TWO_COLUMN_MULTIPLY" || dr["ColumnName"].ToString() == "TWO_COLUMN_DIVISION"
                            || dr["ColumnName"].ToString() == "SUB_COLUMN_ADD" || dr["ColumnName"].ToString() == "SUB_COLUMN_MINUS")
                        {
                            txtEditFrom.Visible = true;
                            txtEditTo.Visible = true;
                            txtEditFrom.Text = dr["PeriodFrom"].ToString().Trim();
                            txtEditTo.Text = dr["PeriodTo"].ToString().Trim();
                        }

                        // A DBNull date converts to an empty string, so the labels are filled only
                        // when both dates are present. Each date is written as two-digit day,
                        // two-digit month and four-digit year, separated by slashes.
                        if (!dr["DateFrom"].ToString().Equals(string.Empty) &&
                            !dr["DateTo"].ToString().Equals(string.Empty))
                        {
                            Label lblFromDate1;
                            Label lblToDate1;

                            lblFromDate1 = (Label)GridView3.Rows[i].FindControl("lblFromDate");
                            lblToDate1 = (Label)GridView3.Rows[i].FindControl("lblToDate");
                            lblFromDate1.Text = Convert.ToDateTime(dr["DateFrom"]).ToString("dd/MM/yyyy").Trim();
                            lblToDate1.Text = Convert.ToDateTime(dr["DateTo"]).ToString("dd/MM/yyyy").Trim();


                        }

                        // The format choice is disabled for these three tables; the adapter calls
                        // further down receive ddlFormat after this assignment.
                        if (dr["TableName"].ToString().Trim() == "P_HTRX" || dr["TableName"].ToString().Trim() == "EMPMISC" ||
                             dr["TableName"].ToString().Trim() == "EMP_BNK")
                        {
                            ddlFormat.Enabled = false;
                        }

                        // Pay codes from TempGetTranstype are trimmed and empty ones dropped; the
                        // same list is rebuilt for each row.
                        DataTable dt = DbConn.dbDataSet.Tables["TempGetTranstype"];
                        List<string> paycodes = dt.AsEnumerable()
                                          .Select(row => row.Field<string>("paycode")?.Trim() ?? string.Empty)
                                          .Where(paycode => !string.IsNullOrEmpty(paycode))
                                          .ToList();

                        var columnName2 = "";
                        // Brackets are removed only when both "[" and "]" occur, and then every
                        // bracket is removed, so "[OT1]" becomes "OT1". The result is matched
                        // exactly against the pay codes.
                        if (dr["ColumnName"].ToString().Trim().Contains("[") == true && dr["ColumnName"].ToString().Trim().Contains("]") == true)
                            columnName2 = dr["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                        else
                            columnName2 = dr["ColumnName"].ToString().Trim();

                        var istrue = paycodes.Contains(columnName2);

                        // The header dropdown stays enabled only for P_HTRX rows whose column,
                        // without brackets, is one of the pay codes; every other row gets it
                        // disabled.
                        if (dr["TableName"].ToString().Trim() != "P_HTRX")
                        {
                            ddlDisplayHeader.Enabled = false;
                        }
                        else
                        {
                            if (dr["TableName"].ToString().Trim() == "P_HTRX" && istrue == false)
                            {
                                ddlDisplayHeader.Enabled = false;
                            }
                        }

                        // The salary and pay amount columns of EMP_PROS and EMPSERV get the format
                        // dropdown disabled.
                        if ((dr["TableName"].ToString().Trim() == "EMP_PROS" || dr["TableName"].ToString().Trim() == "EMPSERV") &&
                            (dr["ColumnName"].ToString().Trim() == "NEW_SALARY" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY1"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY2" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY3"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY4" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY5"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY6" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY7"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY8" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY9"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY10" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY11"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY12" || dr["ColumnName"].ToString().Trim() == "GROSS_PAY"
                            || dr["ColumnName"].ToString().Trim() == "OLD_SALARY" || dr["ColumnName"].ToString().Trim() == "INCREMENT_AMT"))
                        {
                            ddlFormat.Enabled = false;
                        }
                        if (dr["TableName"].ToString().Trim() == "EMPLOYEE" || dr["TableName"].ToString().Trim() == "EMPMISC" ||
                            dr["TableName"].ToString().Trim() == "TERMINATION" || dr["TableName"].ToString().Trim() == "JOB_HIS" ||
                            dr["TableName"].ToString().Trim() == "EMP_PAYITEM_MY" || dr["TableName"].ToString().Trim() == "EMPLEAVE")
                        {
                            // When ColumnMFlag is "1", the last character is dropped, so "ABC2"
                            // becomes "ABC". An empty trimmed name would make Substring throw, so
                            // flagged rows need a non-empty column name. Both the full name and
                            // the shortened name are passed to the adapter.
                            var ColmnName = dr["ColumnMFlag"].ToString().Trim() == "1" ? dr["ColumnName"].ToString().Trim().Substring(0, dr["ColumnName"].ToString().Trim().Length - 1) : dr["ColumnName"].ToString().Trim();
                            adpReportWriter.SetCodeFlagStatus(dr["ColumnName"].ToString().Trim(), ColmnName, ddlFormat);
                        }
                        if (dr["TableName"].ToString().Trim() == "APPR" || dr["TableName"].ToString().Trim() == "ACCIDENT" ||
                            dr["TableName"].ToString().Trim() == "ASSETS" || dr["TableName"].ToString().Trim() == "BENEFIT" ||
                            dr["TableName"].ToString().Trim() == "DISC" || dr["TableName"].ToString().Trim() == "EDUCATE" ||
                            dr["TableName"].ToString().Trim() == "FAMILY" || dr["TableName"].ToString().Trim() == "LOANS" ||
                            dr["TableName"].ToString().Trim() == "MEDICAL" || dr["TableName"].ToString().Trim() == "MEDINFO" ||
                            dr["TableName"].ToString().Trim() == "MEMBER" || dr["TableName"].ToString().Trim() == "NSMAN" ||
                            dr["TableName"].ToString().Trim() == "ACHIEVE" || dr["TableName"].ToString().Trim() == "INSURAN" ||
                            dr["TableName"].ToString().Trim() == "SKILLS" || dr["TableName"].ToString().Trim() == "ACTIVITY" ||
                            dr["TableName"].ToString().Trim() == "JOB_EVAL" || dr["TableName"].ToString().Trim() == "PROJECT" ||
                            dr["TableName"].ToString().Trim() == "SHARE" || dr["TableName"].ToString().Trim() == "TRAINING" || dr["TableName"].ToString().Trim() == "HR_ATTACHMENT" ||
                            dr["TableName"].ToString().Trim() == "VACCINATION")
                        {
                            // The name is shortened the same way as above, and the table name is
                            // also passed for this group of tables.
                            var ColmnName = dr["ColumnMFlag"].ToString().Trim() == "1" ? dr["ColumnName"].ToString().Trim().Substring(0, dr["ColumnName"].ToString().Trim().Length - 1) : dr["ColumnName"].ToString().Trim();
                            adpReportWriter.SetCodeFlagStatusForHRTable(dr["ColumnName"].ToString().Trim(), ColmnName, dr["TableName"].ToString().Trim(), ddlFormat);
                        }

                        // Runs after the table-specific adapter calls, with the row's FieldType
                        // and the same dropdown.
                        adpReportWriter.DisableCodeFlagStatus(dr["FieldType"].ToString().Trim(), ddlFormat);

                        // These two rules come last in the loop body. EMP_ALW rows other than
                        // CURR_CODE and EMP_LVTX rows other than LEAVE_CODE therefore end with the
                        // format dropdown disabled, whatever the adapter calls did.
                        if (dr["TableName"].ToString().Trim() == "EMP_ALW" && dr["ColumnName"].ToString().Trim() != "CURR_CODE")
                        {
                            ddlFormat.Enabled = false;
                        }
                        if (dr["TableName"].ToString().Trim() == "EMP_LVTX" && dr["ColumnName"].ToString().Trim() != "LEAVE_CODE")
                        {
                            ddlFormat.Enabled = false;
                        }

                    }
                    // Runs once, after every grid row has been set up.
                    HideSelectColumn();
                }
                // Type "F" repeats the row setup with these differences: the cycle and range boxes
                // stay visible and are filled from Cycle, PERIODFROM and PERIODTO, and
                // SetCodeFlagStatus gets an empty second argument. The P_HTRX, EMPMISC and EMP_BNK
                // disable also comes after the adapter calls instead of before them.
                if (drom["ReportType"].ToString() == "F")
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDetail"].Rows.Count; i++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["ReportDetail"].Rows[i];

                        DropDownList ddlFormat = (DropDownList)GridView3.Rows[i].FindControl("ddlFormat");

                        ddlFormat.SelectedIndex = ddlFormat.Items.IndexOf(ddlFormat.Items.FindByValue(dr["CodeFlag"].ToString().Trim()));

                        DropDownList ddlDisplayHeader = (DropDownList)GridView3.Rows[i].FindControl("ddlDisplayHeader");

                        ddlDisplayHeader.SelectedIndex = ddlDisplayHeader.Items.IndexOf(ddlDisplayHeader.Items.FindByValue(dr["DisplayHeader"].ToString().Trim()));

                        DropDownList ddlAllowAmtType = (DropDownList)GridView3.Rows[i].FindControl("ddlAllowAmtType");

                        ddlAllowAmtType.SelectedIndex = ddlAllowAmtType.Items.IndexOf(ddlAllowAmtType.Items.FindByValue(dr["ALLOWAMT_TYPE"].ToString().Trim()));

                        TextBox txtCycle = (TextBox)GridView3.Rows[i].FindControl("txtCycle");
                        TextBox txtEditFrom = (TextBox)GridView3.Rows[i].FindControl("txtEditFrom");
                        TextBox txtEditTo = (TextBox)GridView3.Rows[i].FindControl("txtEditTo");


                        // DataRow column lookup falls back to a case-insensitive match, so
                        // "PERIODFROM" reaches the same column that the "T" branch reads as
                        // "PeriodFrom" when only one such column exists.
                        txtCycle.Text = dr["Cycle"].ToString().Trim();
                        txtEditFrom.Text = dr["PERIODFROM"].ToString().Trim();
                        txtEditTo.Text = dr["PERIODTO"].ToString().Trim();

                        if (!dr["DateFrom"].ToString().Equals(string.Empty) &&
                            !dr["DateTo"].ToString().Equals(string.Empty))
                        {

                            Label lblFromDate1;
                            Label lblToDate1;

                            lblFromDate1 = (Label)GridView3.Rows[i].FindControl("lblFromDate");
                            lblToDate1 = (Label)GridView3.Rows[i].FindControl("lblToDate");
                            lblFromDate1.Text = Convert.ToDateTime(dr["DateFrom"]).ToString("dd/MM/yyyy").Trim();
                            lblToDate1.Text = Convert.ToDateTime(dr["DateTo"]).ToString("dd/MM/yyyy").Trim();


                        }

                        if (dr["TableName"].ToString().Trim() == "EMPLOYEE" || dr["TableName"].ToString().Trim() == "EMPMISC" ||
                            dr["TableName"].ToString().Trim() == "TERMINATION" || dr["TableName"].ToString().Trim() == "JOB_HIS" ||
                            dr["TableName"].ToString().Trim() == "EMP_PAYITEM_MY" || dr["TableName"].ToString().Trim() == "EMPLEAVE")
                        {
                            // Unlike the "T" branch, no shortened name is passed here, even when
                            // ColumnMFlag is "1".
                            adpReportWriter.SetCodeFlagStatus(dr["ColumnName"].ToString().Trim(), "", ddlFormat);
                        }
                        if (dr["TableName"].ToString().Trim() == "APPR" || dr["TableName"].ToString().Trim() == "ACCIDENT" ||
                            dr["TableName"].ToString().Trim() == "ASSETS" || dr["TableName"].ToString().Trim() == "BENEFIT" ||
                            dr["TableName"].ToString().Trim() == "DISC" || dr["TableName"].ToString().Trim() == "EDUCATE" ||
                            dr["TableName"].ToString().Trim() == "FAMILY" || dr["TableName"].ToString().Trim() == "LOANS" ||
                            dr["TableName"].ToString().Trim() == "MEDICAL" || dr["TableName"].ToString().Trim() == "MEDINFO" ||
                            dr["TableName"].ToString().Trim() == "MEMBER" || dr["TableName"].ToString().Trim() == "NSMAN" ||
                            dr["TableName"].ToString().Trim() == "ACHIEVE" || dr["TableName"].ToString().Trim() == "INSURAN" ||
                            dr["TableName"].ToString().Trim() == "SKILLS" || dr["TableName"].ToString().Trim() == "ACTIVITY" ||
                            dr["TableName"].ToString().Trim() == "JOB_EVAL" || dr["TableName"].ToString().Trim() == "PROJECT" ||
                            dr["TableName"].ToString().Trim() == "SHARE" || dr["TableName"].ToString().Trim() == "TRAINING" || dr["TableName"].ToString().Trim() == "HR_ATTACHMENT" ||
                            dr["TableName"].ToString().Trim() == "VACCINATION")
                        {
                            var ColmnName = dr["ColumnMFlag"].ToString().Trim() == "1" ? dr["ColumnName"].ToString().Trim().Substring(0, dr["ColumnName"].ToString().Trim().Length - 1) : dr["ColumnName"].ToString().Trim();
                            adpReportWriter.SetCodeFlagStatusForHRTable(dr["ColumnName"].ToString().Trim(), ColmnName, dr["TableName"].ToString().Trim(), ddlFormat);
                        }
                        if ((dr["TableName"].ToString().Trim() == "EMP_PROS" || dr["TableName"].ToString().Trim() == "EMPSERV") &&
                            (dr["ColumnName"].ToString().Trim() == "NEW_SALARY" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY1"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY2" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY3"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY4" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY5"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY6" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY7"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY8" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY9"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY10" || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY11"
                            || dr["ColumnName"].ToString().Trim() == "EXTRA_SALARY12" || dr["ColumnName"].ToString().Trim() == "GROSS_PAY"
                            || dr["ColumnName"].ToString().Trim() == "OLD_SALARY" || dr["ColumnName"].ToString().Trim() == "INCREMENT_AMT"))
                        {
                            ddlFormat.Enabled = false;
                        }
                        // Here the disable follows SetCodeFlagStatus, so for EMPMISC it is applied
                        // on top of that call's result; only DisableCodeFlagStatus and the last
                        // two rules run after it.
                        if (dr["TableName"].ToString().Trim() == "P_HTRX" || dr["TableName"].ToString().Trim() == "EMPMISC" ||
                            dr["TableName"].ToString().Trim() == "EMP_BNK")
                        {
                            ddlFormat.Enabled = false;
                        }

                        DataTable dt = DbConn.dbDataSet.Tables["TempGetTranstype"];

                        List<string> paycodes = dt.AsEnumerable()
                                         .Select(row => row.Field<string>("paycode")?.Trim() ?? string.Empty)
                                         .Where(paycode => !string.IsNullOrEmpty(paycode))
                                         .ToList();

                        var columnName2 = "";
                        if (dr["ColumnName"].ToString().Trim().Contains("[") == true && dr["ColumnName"].ToString().Trim().Contains("]") == true)
                            columnName2 = dr["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                        else
                            columnName2 = dr["ColumnName"].ToString().Trim();

                        // Same pay-code match as in the "T" branch: the header dropdown stays
                        // enabled only for matched P_HTRX columns.
                        var istrue = paycodes.Contains(columnName2);

                        if (dr["TableName"].ToString().Trim() != "P_HTRX")
                        {
                            ddlDisplayHeader.Enabled = false;
                        }
                        else
                        {
                            if (dr["TableName"].ToString().Trim() == "P_HTRX" && istrue == false)
                            {
                                ddlDisplayHeader.Enabled = false;
                            }
                        }

                        // From here the order is the same as in the "T" branch: the FieldType
                        // check, then the EMP_ALW and EMP_LVTX rules, which leave the dropdown
                        // disabled.
                        adpReportWriter.DisableCodeFlagStatus(dr["FieldType"].ToString().Trim(), ddlFormat);

                        if (dr["TableName"].ToString().Trim() == "EMP_ALW" && dr["ColumnName"].ToString().Trim() != "CURR_CODE")
                        {
                            ddlFormat.Enabled = false;
                        }
                        if (dr["TableName"].ToString().Trim() == "EMP_LVTX" && dr["ColumnName"].ToString().Trim() != "LEAVE_CODE")
                        {
                            ddlFormat.Enabled = false;
                        }



                    }

                    // Runs after the "F" row loop, as in the "T" branch.
                    HideSelectColumn();
                }

            }

        }

        #endregion
    }
}
