/*
 * Lists report fields from a per-user SQL Server temp table, #TmpFieldSelection_ followed by the
 * trimmed, upper-cased session user id, and hides any field already in the matching
 * #TmpFieldSelected_ table. BindGridField runs the filtered, sorted query and binds
 * GridFieldSelection; the sort column and direction live in ViewState, and GetOrderByClause turns
 * them into ORDER BY text. On OK, ApplySelection moves each checked row from the selection table
 * to the selected table and rebinds, and FillInSelectedGrid reads the selected table back.
 * Page.Items carries request-scoped flags between this control and its page: ISRUN set to "TRUE"
 * triggers a reload on load, and SHOWEXTENDER is set when the header checkbox changes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class UCSelectField : System.Web.UI.UserControl
    {
        public bool isRunLoadTemp = false;
        public string isrunquery = "FALSE";
        public int notclose = 0; 
        protected void Page_Load(object sender, EventArgs e)
        {
            // Sort state gets its default on the first load and is kept across postbacks.
            if (ViewState["FldSortField"] == null) ViewState["FldSortField"] = "Field_desc";
            if (ViewState["FldSortDirect"] == null) ViewState["FldSortDirect"] =  "Asc";
            // Control events such as chkItemHeader_CheckedChanged fire after Page_Load, so
            // notclose is still 0 here unless it was set before this control loaded.
            if(notclose == 1)
            {
                // The first set stores the string "TRUE", but an existing key is overwritten with
                // the boolean false, so readers of SHOWEXTENDER can see either a string or a bool.
                if (this.Page.Items["SHOWEXTENDER"] == null)
                {
                    this.Page.Items.Add("SHOWEXTENDER", "TRUE");
                }
                else
                {
                    this.Page.Items["SHOWEXTENDER"] = false;
                }
            }
            
            if (Page.Items != null)
            {
                if (Page.Items.Count > 0)
                {
                    string Key = Page.Items.Keys.ToString().TrimEnd();
                    // Only the exact trimmed string "TRUE" triggers the reload; btnOK_Click writes
                    // that value after a selection is applied.
                    if (Page.Items["ISRUN"] != null)
                    {

                        isrunquery = Page.Items["ISRUN"].ToString().TrimEnd();
                        if (isrunquery == "TRUE")
                        {
                            // LoadDataFromTemp already ends by calling BindGridField, so on this
                            // path the grid is queried and bound twice.
                            LoadDataFromTemp();
                            BindGridField();
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Every sort click flips the direction, even when the column changes: Asc becomes Desc on
        /// the first click and Asc again on the next, and the new expression is stored before
        /// rebinding.
        /// </summary>
        protected void GridFieldSelection_Sorting(object sender, GridViewSortEventArgs e)
        {
            ViewState["FldSortField"] = e.SortExpression;
            if (ViewState["FldSortDirect"].ToString() == "Desc") ViewState["FldSortDirect"] = "Asc";
            else ViewState["FldSortDirect"] = "Desc";
            BindGridField();
        }

        /// <summary>
        /// Throws if the EPayrollToken session entry is missing. The NOT IN test compares
        /// RTRIM(Table_Name) + RTRIM(Field_Desc), so a field stays listed when its Table_Name and
        /// Field_Desc pair is not in the selected table.
        /// </summary>
        protected void BindGridField()
        {
            isRunLoadTemp = false;
            Lorrerex.DbUtil.DbToken xData = new Lorrerex.DbUtil.DbToken();
            xData = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetDataConnToken();

            System.Data.DataTable dt = new DataTable();

            string strUserid1 = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

            string strSelectAllFld = "Select Field_Name, Field_Desc, Table_Name from #TmpFieldSelection_" + strUserid1 + " Where RTRIM(Table_Name) + RTRIM(Field_Desc) not in " +
                    " ( " + 
                        " Select RTRIM(Table_Name) + RTRIM(Field_Desc) from #TmpFieldSelected_" + strUserid1 + " " +
                    " )   order by " + GetOrderByClause();
            dt = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.FillDataSetForReport(xData, strSelectAllFld, "TBLFIELDSELECTION");

            GridFieldSelection.DataSource = dt;
            GridFieldSelection.DataBind();
            dt.Dispose();
        }

        /// <summary>
        /// The column is wrapped by QuoteIdentifier, so "Field_desc" with direction "Desc" gives
        /// "[Field_desc] Desc"; any stored direction other than the exact string "Desc" falls back
        /// to "Asc".
        /// </summary>
        private string GetOrderByClause()
        {
            string sortField = ViewState["FldSortField"].ToString();
            string sortDirect = ViewState["FldSortDirect"].ToString() == "Desc" ? "Desc" : "Asc";
            using (SqlCommandBuilder builder = new SqlCommandBuilder())
            {
                return builder.QuoteIdentifier(sortField) + " " + sortDirect;
            }
        }

        public void LoadDataFromTemp()
        {

            Lorrerex.DbUtil.DbToken xData = new Lorrerex.DbUtil.DbToken();
            xData = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetDataConnToken();
            bool boolComand;
            string strUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

            string stmtSelect = "Select Field_Name, Field_Desc, Table_Name from #TmpFieldSelection_" + strUserId + " Where RTRIM(Table_Name) + RTRIM(Field_Desc) not in " +
                    " ( " + 
                        " Select RTRIM(Table_Name) + RTRIM(Field_Desc) from #TmpFieldSelected_" + strUserId + " " +
                    " )   order by " + GetOrderByClause();

            string stmtCmd = "";
            boolComand = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.UpdateQuery(xData, stmtCmd);

            isRunLoadTemp = false;
            BindGridField();
        }

        public void ApplySelection()
        {
            isRunLoadTemp = false;
            lblStatus.Text = "FALSE"; 
            isRunLoadTemp = false;
            Lorrerex.DbUtil.DbToken xData = new Lorrerex.DbUtil.DbToken();
            xData = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetDataConnToken();

            bool boolComand;

            string strUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();

            string stmtSelect = "Select Field_Name, Field_Desc, Table_Name from #TmpFieldSelection_" + strUserId + " Where RTRIM(Table_Name) + RTRIM(Field_Desc) not in " +
                    " ( " + 
                        " Select RTRIM(Table_Name) + RTRIM(Field_Desc) from #TmpFieldSelected_" + strUserId + " " +
                    " )   order by " + GetOrderByClause();
            
            string stmtCmd = stmtSelect;

            boolComand = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.UpdateQuery(xData, stmtSelect);

            // Both counters advance by one per pass, so j walks the rows in order: with 3 rows, j
            // takes 0, 1, 2 while i becomes 1, 2, 3, and the test 3 < 3 ends the loop; with 0 rows
            // the body never runs.
            for (int i = 0, j = 0; i < GridFieldSelection.Rows.Count; j = j + 1)
            {
                CheckBox chk = (CheckBox)GridFieldSelection.Rows[j].FindControl("chkItem");
                i = i + 1;
                if (chk.Checked == true)
                {

                    // Cells 1 and 2 must hold Field_Name and Field_Desc. Their trimmed texts, with
                    // single quotes doubled for the SQL literal, are joined and matched against
                    // RTRIM(Field_Name) + RTRIM(Field_Desc).
                    stmtCmd = "Insert into #TmpFieldSelected_" + strUserId +
                        "  (Field_Name, Field_Desc, Table_Name)  Select Field_Name, Field_Desc, Table_Name from #TmpFieldSelection_" + strUserId +
                        " Where RTRIM(Field_Name) + RTRIM(Field_Desc) =  '" + GridFieldSelection.Rows[j].Cells[1].Text.ToString().TrimEnd().Replace("'", "''") + GridFieldSelection.Rows[j].Cells[2].Text.ToString().TrimEnd().Replace("'", "''") + "' ";

                    boolComand = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.UpdateQuery(xData, stmtCmd);

                    // The delete must follow the insert, because the insert copies the row out of
                    // this same table; in the other order nothing would be copied.
                    stmtCmd = "Delete from #TmpFieldSelection_" + strUserId + 
                        " Where RTRIM(Field_Name) + RTRIM(Field_Desc) =  '" + GridFieldSelection.Rows[j].Cells[1].Text.ToString().TrimEnd().Replace("'", "''") + GridFieldSelection.Rows[j].Cells[2].Text.ToString().TrimEnd().Replace("'", "''") + "' "; 
                    
                    boolComand = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.UpdateQuery(xData, stmtCmd);
                }
            }
            
            BindGridField();
            isRunLoadTemp = false;
            lblStatus.Text = "FALSE"; 
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
        }

        protected void chkItem_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lets the host page attach its own handler to the header checkbox. It returns without
        /// attaching when the grid has no header row, for example before any bind, or when the
        /// header has no chkHeader control, so call it after GridFieldSelection is bound.
        /// </summary>
        public void HandlechkItemHeader_CheckedChanged(System.EventHandler handle)
        {
            if (GridFieldSelection.HeaderRow == null) return;
            if (((CheckBox)(GridFieldSelection.HeaderRow.FindControl("chkHeader"))) == null) return;
            CheckBox chckHeader = (CheckBox)(GridFieldSelection.HeaderRow.FindControl("chkHeader"));
            chckHeader.CheckedChanged += new System.EventHandler(handle);
        }

        /// <summary>
        /// Copies the header checkbox state to every row's chkItem, then records notclose = 1 and
        /// the SHOWEXTENDER flag for the page.
        /// </summary>
        protected void chkItemHeader_CheckedChanged(object sender, EventArgs e)
        {
            this.notclose = 1;
            if (((CheckBox)(sender)).Checked == true)
            {
                for (int i = 0; i < GridFieldSelection.Rows.Count; i++)
                {
                    ((CheckBox)(GridFieldSelection.Rows[i].FindControl("chkItem"))).Checked = true;
                }
            }
            else if (((CheckBox)(sender)).Checked == false)
            {
                for (int i = 0; i < GridFieldSelection.Rows.Count; i++)
                {
                    ((CheckBox)(GridFieldSelection.Rows[i].FindControl("chkItem"))).Checked = false;
                }
            }
            
            if (this.Page.Items["SHOWEXTENDER"] == null)
            {
                this.Page.Items.Add("SHOWEXTENDER", "TRUE");
            }
            else
            {
                this.Page.Items["SHOWEXTENDER"] = false;
            }
            
        }

         
        /// <summary>
        /// Static, so it reads the user id from the current HttpContext session; it returns every
        /// column of the selected-field temp table ordered by Field_desc.
        /// </summary>
        public static System.Data.DataTable FillInSelectedGrid()
        {
            Lorrerex.DbUtil.DbToken xData = new Lorrerex.DbUtil.DbToken();
            xData = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.GetDataConnToken();

            string strUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd().ToUpper();
            DataTable Tbl = Lorrerex.eSolution.ePayroll.Adapter.csReportFlex.FillGrid(xData, "Select * from #TmpFieldSelected_"   + strUserId + " order by Field_desc ", "TblGridSelected");

            return Tbl;
        }
        /// <summary>
        /// Clearing Page.Items also drops any SHOWEXTENDER flag. ISRUN is "FALSE" while
        /// ApplySelection runs and becomes "TRUE" afterward, so code that reads Page.Items later in
        /// this request sees that a selection was applied.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            this.Page.Items.Clear();
            this.Page.Items.Add("ISRUN", "FALSE");
            ApplySelection();
            this.Page.Items.Clear();
            this.Page.Items.Add("ISRUN", "TRUE");
        }
        protected void GridFieldSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

}}
