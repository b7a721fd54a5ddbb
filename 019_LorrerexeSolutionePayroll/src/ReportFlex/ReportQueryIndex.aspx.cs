/*
 * Lets a signed-in user build, edit, save, verify and preview query reports over employee columns.
 * Employee columns are listed in GridView1 (paged and sortable) or, after a search, in GridView2.
 * Selecting one of them first writes back every edit made in GridView3, then inserts a new detail
 * row, and BindColumnTable reloads GridView3 with the query's filter rows. The current query id,
 * the selected row, the selected field id and the popup's target line are carried between
 * postbacks in the labels lblRptID, lblRowID, lblColumnID and lblLine. Data work goes through
 * base.OpenDB and the shared DbConn, whose DataSet holds each adapter result under a named table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex;
using ReportCodeProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportCodeProfileItem;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ReportQueryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Handles nearly all query storage for the page: main query records, detail filter rows,
        /// column ordering and running the query itself. Every call passes the page's DbConn by
        /// reference and reads results back from DbConn.dbDataSet.
        /// </summary>
        private ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();
        private EmployeeAdapter adpTrnEmployee = new EmployeeAdapter();
        /// <summary>
        /// Used only by EmployeeByFilterBind to search report codes of type "EMP".
        /// </summary>
        private ReportCodeAdapter adpReportCode = new ReportCodeAdapter();
        private PeriodAdapter adpPeriod = new PeriodAdapter();

        /// <summary>
        /// Holds the upper-cased user id, re-read on every request. It is stamped onto new main and
        /// detail records and used to list the user's own queries.
        /// </summary>
        protected String sUserId = String.Empty;
    
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on postbacks too, because the field is not kept in ViewState. The page
            // requires an EPayrollToken in session; without one, the cast yields null and the
            // property access throws.
            sUserId = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Wires the client-side EnterTextBox function to key presses in the search box,
            // passing the id of btnFind.
            txtQuery.Attributes.Add("onkeypress", "EnterTextBox('btnFind')");
            // When the user declines the confirm dialog, the handler returns false on the client,
            // so no delete postback is sent.
            btnDelete.Attributes.Add("onclick", "if(confirm('Are you sure to delete?')){}else{return false}");

            // Sorting state is seeded only on the first load. Employee_Sorting and
            // EmployeeColumnBind both read these ViewState keys, so they must exist before any
            // sort or rebind.
            if (!Page.IsPostBack)
            {
               // The first bind sorts by ID ascending. The search grid stays hidden until btnFind
               // shows it.
               ViewState["SortField"] = "ID";
               ViewState["SortDirect"] = "ASC";
               EmployeeColumnBind();
               GridView2.Visible = false;                                  
            } 
        }
        //hide the checkbox
        protected void HideSelectColumn()
        {
            // The row-count checks keep HeaderRow access away from an empty grid. Columns[1] hides
            // a whole field, while cells 2, 5 and 6 are hidden cell by cell on the header and on
            // each row. The selection handlers still read Cells[5] and Cells[6] by index.
            if (GridView1.Rows.Count > 0)
            {
                GridView1.Columns[1].Visible = false; //checkbox;
                GridView1.HeaderRow.Cells[2].Visible = false;
                GridView1.HeaderRow.Cells[5].Visible = false;
                GridView1.HeaderRow.Cells[6].Visible = false;
                foreach (GridViewRow row in GridView1.Rows)
                {
                    row.Cells[2].Visible = false;
                    row.Cells[5].Visible = false;
                    row.Cells[6].Visible = false;
                }
            }
            if (GridView2.Rows.Count > 0)
            {
                GridView2.Columns[1].Visible = false;
                GridView2.HeaderRow.Cells[2].Visible = false;
                GridView2.HeaderRow.Cells[5].Visible = false;
                GridView2.HeaderRow.Cells[6].Visible = false;
                foreach (GridViewRow row in GridView2.Rows)
                {
                    row.Cells[2].Visible = false;
                    row.Cells[5].Visible = false;
                    row.Cells[6].Visible = false;
                }
            }
            // In GridView3, cell 1 holds the field id, cell 10 the field type and cell 11 the
            // column name. The save, delete and reorder handlers read these cells by index even
            // though they are hidden on screen.
            if (GridView3.Rows.Count > 0)
            {
                GridView3.Columns[1].Visible = false;
                GridView3.HeaderRow.Cells[10].Visible = false;
                GridView3.HeaderRow.Cells[11].Visible = false;
                foreach (GridViewRow row in GridView3.Rows)
                {
                    row.Cells[1].Visible = false;
                    row.Cells[10].Visible = false;
                    row.Cells[11].Visible = false;
                }
            }
        }

        // get employee columns
        protected void EmployeeColumnBind()
        {
            // SortField in ViewState is only ever set to "ID" in Page_Load, and Employee_Sorting
            // changes only SortDirect. So paging through this method sorts by ID in whichever
            // direction was last toggled.
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.SortField = ViewState["SortField"].ToString();
            itemReportWriter.SortDirect = ViewState["SortDirect"].ToString();

            EmployeeColumnBindBySorting(itemReportWriter);
        }

        protected void EmployeeColumnBindBySorting(ReportWriterProfileItem itemReportWriter)
        {
            // The adapter fills the table named "EmpColumnBySorting". HideSelectColumn has to run
            // after DataBind, because the header and rows it hides exist only once binding is
            // done.
            base.OpenDB();

            adpReportWriter.OpenTableEmployeeByUsingSorting(ref DbConn,false,"EmpColumnBySorting", itemReportWriter);
            GridView1.DataSource = DbConn.dbDataSet.Tables["EmpColumnBySorting"];
            GridView1.DataBind();

            HideSelectColumn();
        }
        //get employee columns by searching
        protected Boolean EmployeeByFilterBind(String sQueryStr)
        {
            // Searches report codes of type "EMP" for the given text. The caller has already
            // doubled any single quotes.
            base.OpenDB();

            ReportCodeProfileItem itemCode = new ReportCodeProfileItem();
            itemCode.Code = sQueryStr;
            itemCode.CodeType = "EMP";
            Boolean isSuccess = adpReportCode.OpenTableReportCodeByFilter(ref DbConn, false, "ReportCodeTable", itemCode);
            // Returns false on adapter failure or when nothing matches, leaving GridView2
            // unchanged. btnFind relies on this false to fall back to the full column list.
            if (!isSuccess) return false;
            if (DbConn.dbDataSet.Tables["ReportCodeTable"].Rows.Count == 0) return false;

            GridView2.DataSource = DbConn.dbDataSet.Tables["ReportCodeTable"];
            GridView2.DataBind();

            HideSelectColumn();
            return true;
        }

        //binding checkbox field table
        protected void BindColumnTable()
        {
            // Reloads GridView3 from the query's working detail rows of report type "Q", then
            // copies each data row's stored values into that grid row's template controls.
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            // Callers must have put a numeric id in lblRptID; int.Parse throws on an empty or
            // non-numeric label.
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString());
            itemReportWriter.ReportType = "Q";
            base.OpenDB();
            adpReportWriter.OpenReportDtlTempTableByFilter(ref DbConn, false, itemReportWriter, "ReportDtlTable");

            GridView3.DataSource = DbConn.dbDataSet.Tables["ReportDtlTable"];
            GridView3.DataBind();

            if (DbConn.dbDataSet.Tables["ReportDtlTable"].Rows.Count > 0)
            {
                // Data row i is paired with GridView3.Rows[i]. This assumes every data row appears
                // as a grid row in the same order.
                for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTable"].Rows.Count; i++)
                {
                    DataRow rowReportDetail = DbConn.dbDataSet.Tables["ReportDtlTable"].Rows[i];

                    //binding text of field leftflag
                    TextBox txtLeftFlag = (TextBox)GridView3.Rows[i].FindControl("txtLeftFlag");
                    txtLeftFlag.Text = rowReportDetail["LeftFlag"].ToString();

                    //binding value of field operateflag
                    DropDownList ddlOp = (DropDownList)GridView3.Rows[i].FindControl("ddlOp");
                    // An empty or blank stored operator is shown as "=". Any other stored value
                    // must match an item in ddlOp.
                    if (rowReportDetail["OperateFlag"].ToString().Trim() == "")
                    {
                        ddlOp.SelectedValue = "=";
                    }
                    else
                    {
                        ddlOp.SelectedValue = rowReportDetail["OperateFlag"].ToString();
                    }

                    //binding value of field reltype
                    DropDownList ddlRel = (DropDownList)GridView3.Rows[i].FindControl("ddlRel");
                    // The trimmed RelType must match one of ddlRel's item values.
                    ddlRel.SelectedValue = rowReportDetail["RelType"].ToString().Trim();

                    //binding value of field fieldvalue
                    TextBox txtFieldValue = (TextBox)GridView3.Rows[i].FindControl("txtFieldValue");
                    txtFieldValue.Text = rowReportDetail["FieldValue"].ToString().Trim();
                    // Date fields with no stored value show the placeholder "dd/MM/yyyy". All date
                    // fields are drawn in italic BlueViolet so they stand out from ordinary
                    // values.
                    if (rowReportDetail["FieldType"].ToString().Trim() == "DATETIME")
                    {
                        txtFieldValue.Text = rowReportDetail["FieldValue"].ToString().Trim();
                        if (rowReportDetail["FieldValue"].ToString().Trim() == "")
                        {
                            txtFieldValue.Text = "dd/MM/yyyy";
                        }
                        txtFieldValue.Font.Italic = true;
                        txtFieldValue.ForeColor = System.Drawing.Color.BlueViolet;
                    }

                    //binding text of field rightflag
                    TextBox txtRightFlag = (TextBox)GridView3.Rows[i].FindControl("txtRightFlag");
                    txtRightFlag.Text = rowReportDetail["RightFlag"].ToString();

                    // Overrides the stored RelType for the final row only. With three rows, rows 0
                    // and 1 show their saved relation and row 2 shows "---".
                    if (i == DbConn.dbDataSet.Tables["ReportDtlTable"].Rows.Count - 1) ddlRel.SelectedValue = "---";

                }
            }
            HideSelectColumn();
        }

        //add a new filed row
        protected void Employee_SelectIndexChanged(object sender, EventArgs e)
        {
            // Adding a column needs a current query; without an id in lblRptID, the handler only
            // shows a browser alert.
            if (lblRptID.Text.ToString().Trim() == "")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Create a new query or select one existed query!')</script>");
                return;
            }

            // Every GridView3 row's current edits are written back by report id and field id
            // first. The BindColumnTable call at the end reloads from storage, so unsaved typing
            // would otherwise be lost.
            base.OpenDB();
            ReportWriterProfileItem itemReportWriter;

            //update this grid to the table
            for (int i = 0; i < GridView3.Rows.Count; i++)
            {
                itemReportWriter = new ReportWriterProfileItem();

                itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                itemReportWriter.FieldId = int.Parse(GridView3.Rows[i].Cells[1].Text.ToString().Trim());
                TextBox txtLeftFlag = (TextBox)GridView3.Rows[i].FindControl("txtLeftFlag");
                itemReportWriter.LeftFlag = txtLeftFlag.Text.Trim().ToString();
                itemReportWriter.ColumnName = GridView3.Rows[i].Cells[3].Text.ToString();
                DropDownList ddlOp = (DropDownList)GridView3.Rows[i].FindControl("ddlOp");
                itemReportWriter.OperateFlag = ddlOp.SelectedItem.Value.ToString().Trim();
                TextBox txtFieldValue = (TextBox)GridView3.Rows[i].FindControl("txtFieldValue");
                // Single quotes are doubled before storing, so a value of O'Neil is passed as
                // O''Neil.
                itemReportWriter.FieldValue = txtFieldValue.Text.ToString().Trim().Replace("'", "''");
                TextBox txtRightFlag = (TextBox)GridView3.Rows[i].FindControl("txtRightFlag");
                itemReportWriter.RightFlag = txtRightFlag.Text.Trim().ToString();
                itemReportWriter.CodeFlag = "0";
                itemReportWriter.Cycle = "";
                itemReportWriter.PeriodFrom = "";
                itemReportWriter.PeriodTo = "";
                DropDownList ddlRel = (DropDownList)GridView3.Rows[i].FindControl("ddlRel");
                itemReportWriter.RelType = ddlRel.SelectedItem.Value.ToString().Trim();

                adpReportWriter.UpdateReportDetailByQueryFilter(ref DbConn,false, itemReportWriter);
            }

            // SelectedRow is set by the "Select$" postback that GridEmp_RowDataBound attaches to
            // each row.
            GridViewRow gvRow = GridView1.SelectedRow;
            itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            itemReportWriter.UserId = sUserId;
            // The new field id comes from the adapter, using the report id and the user id. The
            // cell mapping is 6 for column name, 3 for header, 4 for description and 5 for field
            // type.
            itemReportWriter.FieldId = adpReportWriter.GetReportDetailIdByFilter(ref DbConn,false, itemReportWriter);
            itemReportWriter.TableName = "EMPLOYEE";
            itemReportWriter.LeftFlag = "";
            itemReportWriter.ColumnName = gvRow.Cells[6].Text.ToString().Trim();
            itemReportWriter.Header = gvRow.Cells[3].Text.ToString().Trim().Replace("'", "''");
            itemReportWriter.ColumnDescr = gvRow.Cells[4].Text.ToString().Trim().Replace("'", "''");
            itemReportWriter.OperateFlag = "";
            itemReportWriter.FieldType = gvRow.Cells[5].Text.ToString().Trim();
            itemReportWriter.FieldValue = "";
            itemReportWriter.RightFlag = "";
            itemReportWriter.CodeFlag = "0";
            itemReportWriter.RelType = "";
            itemReportWriter.Cycle = "";
            itemReportWriter.PeriodFrom = "";
            itemReportWriter.PeriodTo = "";
            // New columns start with width 16, DelFlag "0" (not deleted), and empty operator,
            // value and relation, which BindColumnTable shows as "=".
            itemReportWriter.Width = 16;
            itemReportWriter.DelFlag = "0";

            // The row goes into the "TEMP" set; BindColumnTable then rereads it so the new column
            // appears in GridView3.
            adpReportWriter.InsertReportDetailTable(ref DbConn,false,itemReportWriter, "TEMP");                     
            BindColumnTable();
            base.CloseDB();
        }

        //bind next page
        protected void Employee_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // GridView does not rebind itself for manual data sources, so the new page index only
            // takes effect after EmployeeColumnBind.
            GridView1.PageIndex = e.NewPageIndex;
            EmployeeColumnBind();
        }

        //bind sorting
        protected void Employee_Sorting(object sender, GridViewSortEventArgs e)
        {
            String sortField = e.SortExpression;

            // Exact string toggle: "Desc" becomes "ASC", and anything else, including the initial
            // "ASC", becomes "Desc". So the first header click sorts descending.
            if (ViewState["SortDirect"].ToString() == "Desc") ViewState["SortDirect"] = "ASC";
            else ViewState["SortDirect"] = "Desc";

            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            // The clicked sort expression is used for this bind only and is not saved to
            // ViewState.
            itemReportWriter.SortField = sortField;
            itemReportWriter.SortDirect = ViewState["SortDirect"].ToString();

            EmployeeColumnBindBySorting(itemReportWriter);
        }

        //add a new field row
        protected void EmpByFilter_SelectIndexChanged(object sender, EventArgs e)
        {
            // Mirrors Employee_SelectIndexChanged, but takes the column from the search results in
            // GridView2.
            if (lblRptID.Text.ToString().Trim() == "")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Create a new query or select one existed query!')</script>");
                return;
            }
            // update this grid to the table
            base.OpenDB(); 
            ReportWriterProfileItem itemReportWriter;
            for (int i = 0; i < GridView3.Rows.Count; i++)
            {
                itemReportWriter = new ReportWriterProfileItem();

                itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                itemReportWriter.FieldId = int.Parse(GridView3.Rows[i].Cells[1].Text.ToString().Trim());
                TextBox txtLeftFlag = (TextBox)GridView3.Rows[i].FindControl("txtLeftFlag");
                itemReportWriter.LeftFlag = txtLeftFlag.Text.Trim().ToString();
                itemReportWriter.ColumnName = GridView3.Rows[i].Cells[3].Text.ToString();
                DropDownList ddlOp = (DropDownList)GridView3.Rows[i].FindControl("ddlOp");
                itemReportWriter.OperateFlag = ddlOp.SelectedItem.Value.ToString().Trim();
                TextBox txtFieldValue = (TextBox)GridView3.Rows[i].FindControl("txtFieldValue");
                itemReportWriter.FieldValue = txtFieldValue.Text.ToString().Trim().Replace("'", "''");
                TextBox txtRightFlag = (TextBox)GridView3.Rows[i].FindControl("txtRightFlag");
                itemReportWriter.RightFlag = txtRightFlag.Text.Trim().ToString();

                itemReportWriter.CodeFlag = "0";
                itemReportWriter.Cycle = "";
                itemReportWriter.PeriodFrom = "";
                itemReportWriter.PeriodTo = "";
                DropDownList ddlRel = (DropDownList)GridView3.Rows[i].FindControl("ddlRel");
                itemReportWriter.RelType = ddlRel.SelectedItem.Value.ToString().Trim();

                adpReportWriter.UpdateReportDetailByQueryFilter(ref DbConn, false, itemReportWriter);
            }

            // GridView2 uses the same cell layout as GridView1: 3 header, 4 description, 5 field
            // type, 6 column name.
            GridViewRow gvRow = GridView2.SelectedRow;
            itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            itemReportWriter.UserId = sUserId;
            itemReportWriter.FieldId = adpReportWriter.GetReportDetailIdByFilter(ref DbConn, false, itemReportWriter);
            itemReportWriter.TableName = "EMPLOYEE";
            itemReportWriter.LeftFlag = "";
            itemReportWriter.ColumnName = gvRow.Cells[6].Text.ToString().Trim();
            itemReportWriter.Header = gvRow.Cells[3].Text.ToString().Trim().Replace("'", "''");
            itemReportWriter.ColumnDescr = gvRow.Cells[4].Text.ToString().Trim().Replace("'", "''");
            itemReportWriter.OperateFlag = "";
            itemReportWriter.FieldType = gvRow.Cells[5].Text.ToString().Trim();
            itemReportWriter.FieldValue = "";
            itemReportWriter.RightFlag = "";
            itemReportWriter.CodeFlag = "0";
            itemReportWriter.RelType = "";
            itemReportWriter.Cycle = "";
            itemReportWriter.PeriodFrom = "";
            itemReportWriter.PeriodTo = "";
            itemReportWriter.Width = 16;
            itemReportWriter.DelFlag = "0";

            base.OpenDB();
            adpReportWriter.InsertReportDetailTable(ref DbConn, false, itemReportWriter, "TEMP");
            BindColumnTable();
        }
        //bind next page
        protected void EmpByFilter_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Reruns the search with the text currently in txtQuery, quotes doubled. If the box
            // changed since the last search, the new page shows the new text's results.
            GridView2.PageIndex = e.NewPageIndex;
            EmployeeByFilterBind(txtQuery.Text.Trim().ToString().Replace("'","''"));
        }

        //delete a field row
        protected void GridField_RowCommand(object sender, GridViewCommandEventArgs e)
        {         
            // CommandArgument carries the grid row index. The field id in that row's cell 1
            // identifies the detail row.
            if (e.CommandName == "DeleteCommand")
            {
                if (lblRptID.Text.ToString().Trim() == "") return;
                int index = System.Convert.ToInt32(e.CommandArgument);
                GridViewRow gvRow = GridView3.Rows[System.Convert.ToInt32(e.CommandArgument)];
       
                ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
                itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                itemReportWriter.FieldId = int.Parse(gvRow.Cells[1].Text.ToString().Trim());
                // Deletion is a flag change to "1", not a row removal. btnUndo sets the flag back
                // to "0".
                itemReportWriter.DelFlag = "1";

                base.OpenDB();
                adpReportWriter.UpdateReportDetailFlagByFilter(ref DbConn, false, itemReportWriter);
                BindColumnTable();
            }
                   
        }

        protected void Grid_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // Make sure we aren't in the header row, and that there is a table
            if (e.Row.DataItemIndex > -1)
            {  
                e.Row.Attributes.Add("onmouseover", "currentcolor=this.style.backgroundColor;this.style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=currentcolor");
            }
        }

        protected void GridEmp_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // Make sure we aren't in the header row, and that there is a table
            if (e.Row.DataItemIndex > -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=this.style.backgroundColor;this.style.cursor='pointer';this.style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=currentcolor");

                // Clicking anywhere on the row posts back "Select$" plus the row index. GridView1
                // then selects that row and raises the selection event handled by
                // Employee_SelectIndexChanged.
                e.Row.Attributes["onclick"] =
                Page.ClientScript.GetPostBackClientHyperlink
                (GridView1, "Select$" + e.Row.RowIndex.ToString());
            }
        }

        protected void GridFilter_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // Make sure we aren't in the header row, and that there is a table
            if (e.Row.DataItemIndex > -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=this.style.backgroundColor;this.style.cursor='pointer';this.style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=currentcolor");

                // Same row-click selection as for GridView1, posting to GridView2 so that
                // EmpByFilter_SelectIndexChanged runs.
                e.Row.Attributes["onclick"] =
                Page.ClientScript.GetPostBackClientHyperlink
                (GridView2, "Select$" + e.Row.RowIndex.ToString());
            }
        }

        //creative a new query
        protected void btnNewQuery_Click(object sender, EventArgs e)
        {
            // Opens the new-query popup and empties GridView3 by binding null. lblRptID keeps the
            // previous id until btnReportNewSave_Click succeeds.
            ModalPopupExtenderNewQuery.Show();
            GridView3.DataSource = null;
            GridView3.DataBind();

            txtNewQueryName.Text = "";
            txtNewQueryDescr.Text = "";
        }

        //clicking ok button in the panel
        protected void btnReportNewSave_Click(object sender, EventArgs e)
        {
            base.OpenDB(); 
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.UserId = sUserId;
            // The new id comes from GetReportMainIdByFilter before the name check, so a rejected
            // name simply leaves that id unused.
            itemReportWriter.ReportId = int.Parse(adpReportWriter.GetReportMainIdByFilter(ref DbConn, false).ToString());
            itemReportWriter.ReportName = txtNewQueryName.Text.ToString().Trim();
            itemReportWriter.ReportDescr = txtNewQueryDescr.Text.ToString().Trim().Replace("'", "''");
            itemReportWriter.ReportType = "Q";
            // CheckReportMainTable returning false is treated as a duplicate name: the popup
            // reopens with the name cleared and nothing is inserted.
            if (!(adpReportWriter.CheckReportMainTable(ref DbConn, false, itemReportWriter)))
            {
                MsgBox.MsgPrompt(Page, "The name already existed!");
                ModalPopupExtenderNewQuery.Show();
                txtNewQueryName.Text = "";
            }
            else
            {
                // New queries start unshared, with IsShared 0. Only Save As or the existing-query
                // dialog changes sharing.
                itemReportWriter.IsShared = 0;
                adpReportWriter.InsertReportMainTable(ref DbConn, false, itemReportWriter);
                lblRptID.Text = itemReportWriter.ReportId.ToString();
                lblRptName.Text = itemReportWriter.ReportName.ToString().Trim();
                lblRptDescr.Text = itemReportWriter.ReportDescr.ToString().Trim();
                // For name Staff and description active, the result reads " Query Name : Staff
                // (active)". With no description, the bracketed part is left off.
                lblResult.Text = " Query Name : " + itemReportWriter.ReportName.ToString();
                if (itemReportWriter.ReportDescr.ToString().Trim() != "")
                {
                    lblResult.Text = lblResult.Text.ToString() + " (" + itemReportWriter.ReportDescr.ToString().Trim() + ")";
                }
                base.CloseDB();
            }
        }

        //clicking no button in the panel
        protected void btnReportNewCancel_Click(object sender, EventArgs e)
        {
        }

        //saving query as
        protected void btnSaveAs_Click(object sender, EventArgs e)
        {
            // The popup is shown before the guards, so it opens even when there is no current
            // query or GridView3 is empty.
            ModalPopupExtenderSaveAs.Show();
            if (lblRptID.Text.ToString() == "") return;
            if (GridView3.Rows.Count == 0) return;                   

            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString());
            base.OpenDB();
            adpReportWriter.OpenReportMainByFilter(ref DbConn, false, itemReportWriter, "ReportMainByID");
            if (DbConn.dbDataSet.Tables["ReportMainByID"].Rows.Count == 0)
            {
                lblResult.Text = " Please Create A New Query First!";
                return;
            }
            else 
            {
                DataRow row = DbConn.dbDataSet.Tables["ReportMainByID"].Rows[0];
                lblUpdateReportId.Text = row["REPORTID"].ToString();
                txtSaveName.Text = row["REPORTNAME"].ToString();
                txtSaveDescr.Text = row["REPORTDESCR"].ToString();
                // ISSHARED "1" selects index 0 and anything else selects index 1, so
                // ddlSaveShare's first item stands for shared.
                if (row["ISSHARED"].ToString().Trim() == "1") ddlSaveShare.SelectedIndex = 0;
                else ddlSaveShare.SelectedIndex = 1;
            }
        }       

        // Save as data
        protected void btnSaveAsSave_Click(object sender, EventArgs e)
        {
            // The branch depends on whether the current report already has stored detail rows.
            // With none, the grid is written as the report's detail rows and the "IN" set is
            // deleted. Otherwise a new main record is created and the grid is copied under its id.
            if (GridView3.Rows.Count == 0) return;

            base.OpenDB();
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            if (lblRptID.Text.ToString() == "") return;
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());

            adpReportWriter.OpenReportDetailTableByFilter(ref DbConn, false, itemReportWriter,"ReportDtlTable");
            if (DbConn.dbDataSet.Tables["ReportDtlTable"].Rows.Count == 0)
            {
                for (int i = 0; i < GridView3.Rows.Count; i++)
                {
                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                    itemReportWriter.FieldId = int.Parse(GridView3.Rows[i].Cells[1].Text.ToString());
                    itemReportWriter.UserId = sUserId;
                    itemReportWriter.TableName = "EMPLOYEE";
                    TextBox txtLeftFlag = (TextBox)GridView3.Rows[i].FindControl("txtLeftFlag");
                    itemReportWriter.LeftFlag = txtLeftFlag.Text.ToString().Trim();
                    // In this branch, the column name comes from the hidden cell 11 and the field
                    // type from cell 10.
                    itemReportWriter.ColumnName = GridView3.Rows[i].Cells[11].Text.ToString().Trim();
                    itemReportWriter.ColumnDescr = GridView3.Rows[i].Cells[4].Text.ToString().Trim().Replace("'", "''");
                    itemReportWriter.Header = GridView3.Rows[i].Cells[3].Text.ToString().Trim().Replace("'", "''");
                    DropDownList ddlOp = (DropDownList)GridView3.Rows[i].FindControl("ddlOp");
                    itemReportWriter.OperateFlag = ddlOp.SelectedItem.Value.ToString().Trim();

                    ReportCodeProfileItem itemCode = new ReportCodeProfileItem();
                    itemCode.Code = itemReportWriter.ColumnName.ToString().Trim();
                    itemCode.CodeType = "EMP";
                    itemCode.Country = "SG";

                    itemReportWriter.FieldType = GridView3.Rows[i].Cells[10].Text.ToString().Trim();
                    TextBox txtFieldValue = (TextBox)GridView3.Rows[i].FindControl("txtFieldValue");
                    itemReportWriter.FieldValue = txtFieldValue.Text.ToString().Trim().Replace("'", "''");
                    TextBox txtRightFlag = (TextBox)GridView3.Rows[i].FindControl("txtRightFlag");
                    itemReportWriter.RightFlag = txtRightFlag.Text.ToString().Trim();
                    itemReportWriter.CodeFlag = "0";
                    DropDownList ddlRel = (DropDownList)GridView3.Rows[i].FindControl("ddlRel");
                    itemReportWriter.RelType = ddlRel.SelectedItem.Value.ToString().Trim();
                    itemReportWriter.Width = 0;
                    itemReportWriter.DelFlag = "0";
                    // The empty-string target writes the stored detail rows, in contrast to the
                    // "TEMP" set used when adding columns.
                    adpReportWriter.InsertReportDetailTable(ref DbConn, false, itemReportWriter, "");
                }
                itemReportWriter = new ReportWriterProfileItem();
                itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, itemReportWriter, "IN");
            }
            else
            {                     
                itemReportWriter = new ReportWriterProfileItem();
                itemReportWriter.UserId = sUserId;
                // The copy receives a fresh id, with name, description and sharing taken from the
                // Save As dialog. lblRptID switches to it, so later actions work on the copy.
                itemReportWriter.ReportId = int.Parse(adpReportWriter.GetReportMainIdByFilter(ref DbConn, false).ToString());
                itemReportWriter.ReportName = txtSaveName.Text.ToString().Trim();
                itemReportWriter.ReportDescr = txtSaveDescr.Text.ToString().Trim().Replace("'", "''");
                itemReportWriter.ReportType = "Q";
                itemReportWriter.IsShared = int.Parse(ddlSaveShare.SelectedItem.Value.ToString());
                adpReportWriter.InsertReportMainTable(ref DbConn, false, itemReportWriter);
                lblRptID.Text = itemReportWriter.ReportId.ToString();

                for (int i = 0; i < GridView3.Rows.Count; i++)
                {
                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                    itemReportWriter.FieldId = int.Parse(GridView3.Rows[i].Cells[1].Text.ToString());
                    itemReportWriter.UserId = sUserId;
                    itemReportWriter.TableName = "EMPLOYEE";
                    TextBox txtLeftFlag = (TextBox)GridView3.Rows[i].FindControl("txtLeftFlag");
                    itemReportWriter.LeftFlag = txtLeftFlag.Text.ToString().Trim();
                    // Here the column name is looked up from the header text in cell 3 rather than
                    // read from cell 11.
                    itemReportWriter.ColumnName = adpReportWriter.GetColumnNameByHeader(ref DbConn, false, "EMP", GridView3.Rows[i].Cells[3].Text.ToString().Trim());
                    itemReportWriter.ColumnDescr = GridView3.Rows[i].Cells[4].Text.ToString().Trim().Replace("'", "''");
                    itemReportWriter.Header = GridView3.Rows[i].Cells[3].Text.ToString().Trim().Replace("'", "''");
                    DropDownList ddlOp = (DropDownList)GridView3.Rows[i].FindControl("ddlOp");
                    itemReportWriter.OperateFlag = ddlOp.SelectedItem.Value.ToString().Trim();

                    itemReportWriter.FieldType = GridView3.Rows[i].Cells[10].Text.ToString().Trim();
                    TextBox txtFieldValue = (TextBox)GridView3.Rows[i].FindControl("txtFieldValue");
                    itemReportWriter.FieldValue = txtFieldValue.Text.ToString().Trim().Replace("'", "''");
                    TextBox txtRightFlag = (TextBox)GridView3.Rows[i].FindControl("txtRightFlag");
                    itemReportWriter.RightFlag = txtRightFlag.Text.ToString().Trim();
                    itemReportWriter.CodeFlag = "0";
                    DropDownList ddlRel = (DropDownList)GridView3.Rows[i].FindControl("ddlRel");
                    itemReportWriter.RelType = ddlRel.SelectedItem.Value.ToString().Trim();
                    itemReportWriter.Width = 0;
                    itemReportWriter.DelFlag = "0";
                    adpReportWriter.InsertReportDetailTable(ref DbConn, false, itemReportWriter, "");
                }        
            }
        }

        protected void btnSaveAsCancel_Click(object sender, EventArgs e)
        {
        }

        //preview the report
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            // The report id and the query name are placed in session before the redirect.
            if (lblRptID.Text.ToString().Trim() == "") return;
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString());
            Session["ReportId"] = itemReportWriter.ReportId;
            Session["QueryParam"] = lblRptName.Text.ToString().Trim();

            base.OpenDB();

            try
            {
                // When the "TRY" run returns false, the detail rows are imported with mode "IN".
                // Any exception stops here with a red error and no redirect.
                if (!adpReportWriter.OpenQueryReport(ref DbConn, false, itemReportWriter, "TRY"))
                {
                    adpReportWriter.ImportToRptDtlTable(ref DbConn, false, itemReportWriter, "IN");
                }
            }
            catch (System.Exception)
            {
                lblResult.Text = "Invalid Parameters!";
                lblResult.ForeColor = System.Drawing.Color.Red;
                return;
            }
            // Response.Redirect sits outside the try, so its end-of-response abort is not reported
            // as "Invalid Parameters!".
            adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, itemReportWriter, "IN");
            lblResult.Text = "";
            Response.Redirect("ReportQueryReport.aspx");
        }

        //open existed query list by this user
        protected void btnExistedQuery_Click(object sender, EventArgs e)
        {
            // Lists the user's "Q" queries. After binding, the first item is selected, so its
            // description and sharing fill the dialog straight away.
            ModalPopupExtenderQueryList.Show();
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.UserId = sUserId;
            itemReportWriter.ReportType = "Q";

            base.OpenDB();
            adpReportWriter.OpenReportMainTable(ref DbConn, false, itemReportWriter, "ReportMain");
            ddlExistedReport.DataSource = DbConn.dbDataSet.Tables["ReportMain"];
            ddlExistedReport.DataTextField = "REPORTNAME";
            ddlExistedReport.DataValueField = "REPORTID";
            ddlExistedReport.DataBind();

            // An empty list returns here, leaving the description and sharing controls as they
            // were.
            if (ddlExistedReport.SelectedItem == null) return;
            itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());
            ReportWriterProfileItem tempItem = new ReportWriterProfileItem();
            tempItem = adpReportWriter.GetReportMainProfileByFilter(ref DbConn,false, itemReportWriter);
            txtEDescr.Text = tempItem.ReportDescr;
            // IsShared 0 selects the "No" item; any other value selects "Yes".
            if (tempItem.IsShared == 0) ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("No"));
            else
            {
                ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("Yes"));
            }
            base.CloseDB();
        }

        // Open the grid and show data
        protected void btnExistedQueryOK_Click(object sender, EventArgs e)
        {
            if (ddlExistedReport.SelectedItem == null) return;

            // Makes the chosen query current, then rebuilds the result text.
            lblRptID.Text = ddlExistedReport.SelectedItem.Value.ToString();
            lblRptName.Text = ddlExistedReport.SelectedItem.Text.ToString();
            lblRptDescr.Text = txtEDescr.Text.ToString().Trim();
            lblResult.Text = " Query Name : " + lblRptName.Text.ToString().Trim();
            if (lblRptDescr.Text.ToString() != "")
            {
                // The text is trimmed before the description is added, so Staff with description
                // active becomes "Query Name : Staff(active)" without the leading space.
                lblResult.Text = lblResult.Text.ToString().Trim() + "(" + lblRptDescr.Text.ToString().Trim() + ")";
            }
            lblResult.ForeColor = System.Drawing.Color.Black;

            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString());
            itemReportWriter.ReportType = "Q";

            base.OpenDB();
            // The report's "IN" rows are removed before ImportToRptDtlTable runs. BindColumnTable
            // then shows the working rows.
            adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, itemReportWriter, "IN");
            adpReportWriter.ImportToRptDtlTable(ref DbConn, false, itemReportWriter, "");
            BindColumnTable();
        }

        //clicking delete button in the panel
        protected void btnExistedQueryDelete_Click(object sender, EventArgs e)
        {
            // Deletes the selected main record, rebinds the list, then shows the new first item's
            // details, or clears the description when no query is left.
            base.OpenDB();
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            if (ddlExistedReport.SelectedItem == null) return;

            itemReportWriter.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());
            adpReportWriter.DeleteReportMainTableByFilter(ref DbConn, false, itemReportWriter);
            itemReportWriter.UserId = sUserId;
            itemReportWriter.ReportType = "Q";
            adpReportWriter.OpenReportMainTable(ref DbConn, false, itemReportWriter, "ReportMain");
            ddlExistedReport.DataSource = DbConn.dbDataSet.Tables["ReportMain"];
            ddlExistedReport.DataTextField = "REPORTNAME";
            ddlExistedReport.DataValueField = "REPORTID";
            ddlExistedReport.DataBind();
            if (ddlExistedReport.SelectedItem == null)
            {
                txtEDescr.Text = "";
            }
            else
            {
                itemReportWriter = new ReportWriterProfileItem();
                itemReportWriter.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());
                ReportWriterProfileItem tempItem = new ReportWriterProfileItem();
                tempItem = adpReportWriter.GetReportMainProfileByFilter(ref DbConn, false, itemReportWriter);
                txtEDescr.Text = tempItem.ReportDescr;
                if (tempItem.IsShared == 0) ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("No"));
                else
                {
                    ddlIsShared.SelectedIndex = ddlIsShared.Items.IndexOf(ddlIsShared.Items.FindByText("Yes"));
                }
            }
        }

        protected void btnExistedQuerySave_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            if (ddlExistedReport.SelectedItem == null) return;
            itemReportWriter.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());
            // Only description and sharing are updated. ddlIsShared's item values must parse as
            // integers.
            itemReportWriter.ReportDescr = txtEDescr.Text.Trim().ToString().Replace("'", "''");
            itemReportWriter.IsShared = int.Parse(ddlIsShared.SelectedItem.Value.ToString());
            adpReportWriter.UpdateReportMainTableByFilter(ref DbConn, false, itemReportWriter);
            base.CloseDB();
            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Saved Successfully!')</script>");
        }
        
        //close panel
        protected void btnExistedQueryClose_Click(object sender, EventArgs e)
        {
        }

        protected void ddlExistedQuerys_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlExistedReport.SelectedItem == null) return;

            base.OpenDB();
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(ddlExistedReport.SelectedItem.Value.ToString());
            adpReportWriter.OpenReportMainByFilter(ref DbConn, false, itemReportWriter, "Temp");

            // Assumes a main record exists for the selected id; Rows[0] throws otherwise.
            DataRow itemDataReport = DbConn.dbDataSet.Tables["Temp"].Rows[0];
            txtEDescr.Text = itemDataReport["ReportDescr"].ToString();
            // lblRptID changes here, before OK is pressed. Later actions then use this query even
            // if the dialog is closed without OK.
            lblRptID.Text = ddlExistedReport.SelectedItem.Value.ToString();
        }

        protected void btnNewQuerySave_Click(object sender, EventArgs e)
        {
            // Saves the grid as the current query's stored detail rows. Both the "IN" and stored
            // sets are deleted, then each grid row is inserted again.
            if (lblRptID.Text.ToString() == "") return;
            if (GridView3.Rows.Count == 0) return;
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString());
            base.OpenDB();
            bool isSuccess = adpReportWriter.OpenReportMainByFilter(ref DbConn,false, itemReportWriter, "ReportMainByID");
            if (DbConn.dbDataSet.Tables["ReportMainByID"].Rows.Count == 0)
            {
                lblResult.Text = " Please Create A New Query First!";
                return;
            }
            else
            {
                base.OpenDB();
                itemReportWriter = new ReportWriterProfileItem();
                itemReportWriter.UserId = sUserId;
                itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, itemReportWriter, "IN");
                adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, itemReportWriter, "");
                for (int i = 0; i < GridView3.Rows.Count; i++)
                {
                    // One item object is reused for every row. Each field is overwritten per
                    // iteration, and UserId stays as set above.
                    itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
                    itemReportWriter.TableName = "EMPLOYEE";
                    itemReportWriter.FieldId = int.Parse(GridView3.Rows[i].Cells[1].Text.ToString().Trim());
                    TextBox txtLeftFlag = (TextBox)GridView3.Rows[i].FindControl("txtLeftFlag");
                    // Full-width brackets become ASCII ones, so a left flag typed as "（（" is
                    // stored as "((". The same is done for ")" in the right flag.
                    itemReportWriter.LeftFlag = txtLeftFlag.Text.ToString().Trim().Replace("（", "(");
                    itemReportWriter.ColumnName = adpReportWriter.GetColumnNameByHeader(ref DbConn, false,"EMP", GridView3.Rows[i].Cells[3].Text.ToString().Trim());
                    itemReportWriter.ColumnDescr = GridView3.Rows[i].Cells[4].Text.ToString().Replace("'", "''");
                    itemReportWriter.Header = GridView3.Rows[i].Cells[3].Text.ToString().Trim().Replace("'", "''");
                    DropDownList ddlOp = (DropDownList)GridView3.Rows[i].FindControl("ddlOp");
                    itemReportWriter.OperateFlag = ddlOp.SelectedItem.Value.ToString().Trim();
                    
                    ReportCodeProfileItem itemCode = new ReportCodeProfileItem();
                    itemCode.Code = itemReportWriter.ColumnName.ToString().Trim();
                    itemCode.CodeType = "EMP";
                    itemCode.Country = "SG";

                    itemReportWriter.FieldType = GridView3.Rows[i].Cells[10].Text.ToString().Trim();
                    TextBox txtFieldValue = (TextBox)GridView3.Rows[i].FindControl("txtFieldValue");
                    itemReportWriter.FieldValue = txtFieldValue.Text.ToString().Trim().Replace("'", "''");
                    TextBox txtRightFlag = (TextBox)GridView3.Rows[i].FindControl("txtRightFlag");
                    itemReportWriter.RightFlag = txtRightFlag.Text.ToString().Trim().Replace("）", ")");
                    DropDownList ddlRel = (DropDownList)GridView3.Rows[i].FindControl("ddlRel");
                    itemReportWriter.RelType = ddlRel.SelectedItem.Value.ToString().Trim();
                    itemReportWriter.Width = 0;
                    itemReportWriter.DelFlag = "0";
                    adpReportWriter.InsertReportDetailTable(ref DbConn, false, itemReportWriter, "");
                    // This only changes what the last row shows; its relation was already saved
                    // from the selected value above.
                    if (i == GridView3.Rows.Count - 1)
                    {
                        ddlRel.SelectedIndex = ddlRel.Items.IndexOf(ddlRel.Items.FindByText("---"));
                    }
                }
            }
            lblResult.Text = " Query Name : " + lblRptName.Text.ToString().Trim();
            if (lblRptDescr.Text.ToString().Trim() != "")
            {
                lblResult.Text = lblResult.Text + "(" + lblRptDescr.Text.ToString().Trim() + ")";
            }
            // For Staff with description active, the text becomes " Query Name : Staff(active)
            // saved successfully!".
            lblResult.Text = lblResult.Text + " saved successfully!";
            lblResult.ForeColor = System.Drawing.Color.Black;
        }  

        //choose one line
        protected void GridView3_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            // Marks the chosen row orange and all others white. It records the row index and field
            // id that btnUp_Click and btnDown_Click read.
            GridViewRow gvRow = GridView3.Rows[e.NewSelectedIndex];
            for (int i = 0; i < GridView3.Rows.Count;i++)
            {
                GridView3.Rows[i].BackColor = System.Drawing.Color.White;               
            }
            GridView3.Rows[e.NewSelectedIndex].BackColor = System.Drawing.Color.Orange;
            lblRowID.Text = e.NewSelectedIndex.ToString();
            lblColumnID.Text = gvRow.Cells[1].Text.ToString().Trim(); 
        }

        protected void GridView3_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Handlers added in code do not survive a postback. RowCreated runs again whenever
            // rows are rebuilt, which lets the button's Click be raised.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.FindControl("btnItem") != null)
                {
                    Button btnItem = (Button)e.Row.FindControl("btnItem");
                    btnItem.Click +=new EventHandler(GridViewbtnItem_Click);
                }
            }
        }

        protected void GridViewbtnItem_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            // The button's parent is its cell and the cell's parent the row, so the button must
            // sit directly inside a template cell.
            GridViewRow row = (GridViewRow)button.Parent.Parent;

            base.OpenDB();
            ReportWriterProfileItem itemReportdetail = new ReportWriterProfileItem();
            itemReportdetail.ColumnName = adpReportWriter.GetColumnNameByHeader(ref DbConn, false,"EMP", GridView3.Rows[row.RowIndex].Cells[3].Text.ToString().Trim());
            
            // OpenFieldValueTable fills "ColumnData" and returns the value kind; it runs once per
            // check. "CODE" shows gridFieldValue, "EMPLOYEE" shows gridFieldValue2, and "CALENDAR"
            // writes the date placeholder. lblLine remembers which GridView3 row to fill.
            if (adpReportWriter.OpenFieldValueTable(ref DbConn, false, itemReportdetail, "ColumnData") == "CODE")
            {
                ModalPopupExtenderCodeDetail.Show();
                gridFieldValue2.Visible = false;
                gridFieldValue.Visible = true;
                gridFieldValue.DataSource = DbConn.dbDataSet.Tables["ColumnData"];
                gridFieldValue.DataBind();
                lblLine.Text = row.RowIndex.ToString();
                lblColumnName.Text = itemReportdetail.ColumnName;
            }
            if (adpReportWriter.OpenFieldValueTable(ref DbConn, false, itemReportdetail, "ColumnData") == "EMPLOYEE")
            {
                ModalPopupExtenderCodeDetail.Show();
                gridFieldValue.Visible = false;
                gridFieldValue2.Visible = true;
                gridFieldValue2.DataSource = DbConn.dbDataSet.Tables["ColumnData"];
                gridFieldValue2.DataBind();
                lblLine.Text = row.RowIndex.ToString();
                lblColumnName.Text = itemReportdetail.ColumnName;
            }
            if (adpReportWriter.OpenFieldValueTable(ref DbConn, false, itemReportdetail, "ColumnData") == "CALENDAR")
            {
                TextBox txtFieldValue = (TextBox)GridView3.Rows[row.RowIndex].FindControl("txtFieldValue");
                txtFieldValue.Text = "dd/MM/yyyy";
                txtFieldValue.Font.Italic = true;
                txtFieldValue.ForeColor = System.Drawing.Color.Blue;
            }
            base.CloseDB();
        }

        protected void CodeGrid_SelectIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            // Copies cell 1 of the chosen code row into the value box of GridView3 row lblLine.
            GridViewRow gvRow = gridFieldValue.Rows[e.NewSelectedIndex];

            int line = int.Parse(lblLine.Text.ToString().Trim());
            TextBox txtFieldValue = (TextBox)GridView3.Rows[line].FindControl("txtFieldValue");
            txtFieldValue.Text = gvRow.Cells[1].Text.ToString().Trim();
        }

        protected void CodeGrid2_SelectIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            GridViewRow gvRow = gridFieldValue2.Rows[e.NewSelectedIndex];

            int line = int.Parse(lblLine.Text.ToString().Trim());
            TextBox txtFieldValue = (TextBox)GridView3.Rows[line].FindControl("txtFieldValue");
            // Which cell is copied depends on the column: EMP_NO takes cell 1 and EMP_NAME takes
            // cell 2. Any other column leaves the value box unchanged.
            if (lblColumnName.Text.ToString().Trim() == "EMP_NO")
            {
                txtFieldValue.Text = gvRow.Cells[1].Text.ToString().Trim();
            }
            if (lblColumnName.Text.ToString().Trim() == "EMP_NAME")
            {
                txtFieldValue.Text = gvRow.Cells[2].Text.ToString().Trim();
            }
        }

        protected void btnCodeDtlClose_Click(object sender, EventArgs e)
        {
        }

        protected void Calendar_SelectionChanged(object sender, EventArgs e)
        {
            int line = int.Parse(lblLine.Text.ToString().Trim());
            TextBox txtFieldValue = (TextBox)GridView3.Rows[line].FindControl("txtFieldValue");
            // Day and month are written with two digits; the "/" in the format is replaced by the
            // current culture's date separator.
            txtFieldValue.Text = CalendarItem.SelectedDate.ToString("dd/MM/yyyy");
            ModalPopupExtenderCalendar.Hide();
        }

        protected void btnCalendarClose_Click(object sender, EventArgs e)
        {
        }

        protected void btnFind_Click(object sender, EventArgs e)
        {
            // Switches to the search grid. With no match, an alert is shown and GridView1 is
            // rebound, but it stays hidden because of the Visible setting above.
            GridView1.Visible = false;
            GridView2.Visible = true;
            String sQueryStr = txtQuery.Text.Trim().ToString().Replace("'", "''");

            if (!EmployeeByFilterBind(sQueryStr))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('No matched records!')</script>");
                EmployeeColumnBind();
            }           
        }

        protected void btnContent_Click(object sender, EventArgs e)
        {
            // Returns to the full, sortable column list.
            GridView1.Visible = true;
            GridView2.Visible = false;
            EmployeeColumnBind();
        }

        protected void btnUp_Click(object sender, EventArgs e)
        {
            // Needs a selected row. Row 0 cannot move up, and a near id of 0 means there is no
            // neighbour.
            if (lblRowID.Text.ToString().Trim() == "") return;
            int rowID = int.Parse(lblRowID.Text.ToString()); 
            if (rowID == 0) return;
            int columnID = int.Parse(lblColumnID.Text.ToString());
            ReportWriterProfileItem itemReportDetail = new ReportWriterProfileItem();
            itemReportDetail.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            base.OpenDB();
            int nearColumnID = adpReportWriter.GetNearID(ref DbConn, false, itemReportDetail,columnID,"TOP");
            if (nearColumnID == 0) return;

            // For example, if row 2 has field id 7 and the neighbour above has id 5, the labels
            // become row 1 and id 5. After the rebind, row 1 is highlighted.
            bool isSuccessed = adpReportWriter.AdjustColumnID(ref DbConn, false, itemReportDetail, nearColumnID, columnID);
            lblColumnID.Text = nearColumnID.ToString();
            lblRowID.Text = Convert.ToString(rowID - 1);

            BindColumnTable();
            GridView3.Rows[rowID - 1].BackColor = System.Drawing.Color.Orange;
        }

        protected void btnDown_Click(object sender, EventArgs e)
        {
            if (lblRowID.Text.ToString().Trim() == "") return;
            int rowID = int.Parse(lblRowID.Text.ToString());

            ReportWriterProfileItem itemReportDetail = new ReportWriterProfileItem();
            itemReportDetail.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            base.OpenDB();
            int columnID = int.Parse(lblColumnID.Text.ToString());
            // The row holding the highest field id cannot move down. Otherwise the neighbour below
            // is found and both ids are passed to AdjustColumnID.
            if (columnID == adpReportWriter.GetMaxColumnID(ref DbConn, false, itemReportDetail)) return;
            int nearColumnID = adpReportWriter.GetNearID(ref DbConn, false, itemReportDetail, columnID,"");
            if (nearColumnID == 0) return;
            bool isSuccessed = adpReportWriter.AdjustColumnID(ref DbConn, false, itemReportDetail, nearColumnID, columnID);
            lblColumnID.Text = nearColumnID.ToString();
            lblRowID.Text = Convert.ToString(rowID + 1);

            BindColumnTable();
            // The highlight moves to rowID + 1, following the moved row after the rebind.
            GridView3.Rows[rowID + 1].BackColor = System.Drawing.Color.Orange;
        }

        protected void btnUndo_Click(object sender, EventArgs e)
        {
            if (lblRptID.Text.ToString().Trim() == "") return;
            ReportWriterProfileItem itemReportDetail = new ReportWriterProfileItem();
            itemReportDetail.ReportId = int.Parse(lblRptID.Text.ToString().Trim());
            // No field id is set, unlike the delete command. The flag update covers the report's
            // detail rows, bringing soft-deleted rows back.
            itemReportDetail.DelFlag = "0";
            base.OpenDB();
            adpReportWriter.UpdateReportDetailFlagByFilter(ref DbConn, false, itemReportDetail);
            BindColumnTable();
        }

        //verify the parameters
        protected void btnVerifySQL_Click(object sender, EventArgs e)
        {
            if (lblRptID.Text.Trim() == "")
            {
                lblResult.Text = "Please choose one report first!";
                return;
            }

            Boolean isSuccess = false;
            base.OpenDB();
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();
            itemReportWriter.ReportId = int.Parse(lblRptID.Text.ToString());
            try
            {
                // Runs the query in "VerifySQL" mode. Both a thrown exception and a false result
                // show a red "Invalid Parameters!", while success resets the color to black.
                isSuccess = adpReportWriter.OpenQueryReport(ref DbConn, false, itemReportWriter, "VerifySQL");
            }
            catch (System.Exception)
            {
                lblResult.Text = "Invalid Parameters!";
                lblResult.ForeColor = System.Drawing.Color.Red;
                return;
            }
            if (!isSuccess)
            {
                lblResult.Text = "Invalid Parameters!";
                lblResult.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblResult.ForeColor = System.Drawing.Color.Black;
                lblResult.Text = "The Parameters are correct!";
            }
        }        
    }
}
