/*
 * A code-behind page that maintains report code rows, either employee columns (code type "EMP") or
 * columns of the table picked in ddlTable, for the current session's country. Page_Load sets the
 * country code on every request, and on the first request it also sets the sort state and binds
 * the employee grid. Each grid event changes the sort state, page index or selection, or sends an
 * add, update, delete or use-flag change through ReportCodeAdapter. After each change, the
 * matching bind method reloads that grid through ReportWriterAdapter. Two pairs of ViewState keys
 * hold sort state: SortField and SortDirect for GridView1, and SortField2 and SortDirect2 for
 * GridView2.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using ReportCodeProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportCodeProfileItem;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ReportCode : EPayrollBasePage
    {
        /// <summary>
        /// Writes report code rows: insert, update, delete, use-flag changes and the ID lookup
        /// before an insert.
        /// </summary>
        ReportCodeAdapter adpReportCode = new ReportCodeAdapter();

        /// <summary>
        /// Reads the sorted column lists that fill GridView1 and GridView2.
        /// </summary>
        ReportWriterAdapter adpReportWriter = new ReportWriterAdapter();


        /// <summary>
        /// Country code sent with every row item; "SG" unless Page_Load matches Indonesia or
        /// Malaysia.
        /// </summary>
        string sCountryCode = "SG";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Recomputed on every request, postbacks included, because the field starts again at
            // "SG" with each new page instance. Page_Load runs before postback event handlers, so
            // they always see the mapped value. For example, CountryCode "IDN" gives "ID", and
            // Country "MALAYSIA" gives "MY".
            if (EPayrollSession.CountryCode == "IDN") sCountryCode = "ID";
            else if (EPayrollSession.Country == "MALAYSIA") sCountryCode = "MY";
           

           // The sort keys are set only once, and ViewState then carries them across postbacks.
           // Every bind and sort handler calls ToString on these keys, so they must exist before
           // those handlers run.
           if (!Page.IsPostBack)
           {
               ViewState["SortField"] = "ID";
               ViewState["SortDirect"] = "ASC";

               ViewState["SortField2"] = "ID";
               ViewState["SortDirect2"] = "ASC";



               EmployeeColumnBind();



               MultiView1.ActiveViewIndex = 0;
           }


        }



        /// <summary>
        /// Builds the employee query from the stored sort state and country, binds GridView1 and
        /// shows the first view. Every employee change handler calls it to reload the grid.
        /// </summary>
        protected void EmployeeColumnBind()
        {
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            itemReportWriter.SortField = ViewState["SortField"].ToString();
            itemReportWriter.SortDirect = ViewState["SortDirect"].ToString();
            itemReportWriter.sCountryCode = sCountryCode;


            EmployeeColumnBindBySorting(itemReportWriter);

            MultiView1.ActiveViewIndex = 0;
        }


        /// <summary>
        /// Opens the database, fills the "EmpColumnBySorting" table in DbConn's dataset, and binds
        /// GridView1 to it. The table name passed to the adapter must match the name read back
        /// here.
        /// </summary>
        protected void EmployeeColumnBindBySorting(ReportWriterProfileItem itemReportWriter)
        {
            base.OpenDB();

            adpReportWriter.OpenTableEmployeeBySorting(ref DbConn, false, "EmpColumnBySorting", itemReportWriter);

           
            GridView1.DataSource = DbConn.dbDataSet.Tables["EmpColumnBySorting"];
            GridView1.DataBind();
        }

        protected void EmpGrid_Sorting(object sender, GridViewSortEventArgs e)
        {
            ViewState["SortField"] = e.SortExpression;

            // Flips the direction on every click, even when a new column is clicked. Starting from
            // "ASC", the first click gives "Desc", the second gives "ASC" again.
            if (ViewState["SortDirect"].ToString() == "Desc")  //  DESC이면 ASC로 SortDirection 지정해준다.
                ViewState["SortDirect"] = "ASC";
            else
                ViewState["SortDirect"] = "Desc";

            // The item is built from ViewState after the update, so the new field and direction
            // are used at once.
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            itemReportWriter.SortField = ViewState["SortField"].ToString();
            itemReportWriter.SortDirect = ViewState["SortDirect"].ToString();
            itemReportWriter.sCountryCode = sCountryCode;

            EmployeeColumnBindBySorting(itemReportWriter);
        }

        protected void EmpGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // PageIndex must be set before rebinding, or the grid redraws the old page.
            GridView1.PageIndex = e.NewPageIndex;
            // Shows the zero-based index, so the second page reads "1".
            lblPage.Text = GridView1.PageIndex.ToString();
            EmployeeColumnBind();
        }

      

        /// <summary>
        /// Each command takes CommandArgument as an index into GridView1.Rows and reads the code
        /// from cell 2. The row is then matched by code, type "EMP" and country, not by ID.
        /// </summary>
        protected void EmpGrid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteCommand")
            {
                ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

                GridViewRow gvr = GridView1.Rows[Convert.ToInt32(e.CommandArgument)];

                itemReport.Code = gvr.Cells[2].Text.ToString().Trim();
                itemReport.CodeType = "EMP";
                itemReport.Country = sCountryCode;

                base.OpenDB();

                adpReportCode.DeleteTableReportCodeByFilter(ref DbConn, false, itemReport);

                EmployeeColumnBind();
         
                  
            }


            if (e.CommandName == "UseCommand")
            {
                ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

                GridViewRow gvr = GridView1.Rows[Convert.ToInt32(e.CommandArgument)];


                // "1" marks the code as in use, while NoUseCommand below sends "0" through the
                // same adapter method.
                itemReport.IsUse = "1";
                itemReport.Code = gvr.Cells[2].Text.ToString().Trim();
                itemReport.CodeType = "EMP";
                itemReport.Country = sCountryCode;



                base.OpenDB();

                adpReportCode.UpdateReportCodeIsUsing(ref DbConn, false, itemReport);

                EmployeeColumnBind();


            }


            if (e.CommandName == "NoUseCommand")
            {
                ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

                GridViewRow gvr = GridView1.Rows[Convert.ToInt32(e.CommandArgument)];


                itemReport.IsUse = "0";
                itemReport.Code = gvr.Cells[2].Text.ToString().Trim();
                itemReport.CodeType = "EMP";
                itemReport.Country = sCountryCode;

                base.OpenDB();

                adpReportCode.UpdateReportCodeIsUsing(ref DbConn, false, itemReport);

                EmployeeColumnBind();


            }

        }

        
        /// <summary>
        /// Copies the chosen row into the update form: cell 1 holds the ID, 2 the code, 3 the
        /// description, 4 the header and 5 the data type. The selected data type must be a value in
        /// ddlEUDataType's list.
        /// </summary>
        protected void EmpGrid_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            GridViewRow selectedRow = GridView1.Rows[e.NewSelectedIndex];

          

            lblUEID.Text = selectedRow.Cells[1].Text.ToString();
            lblUECode.Text = selectedRow.Cells[2].Text.ToString();



            ddlEUDataType.SelectedValue = selectedRow.Cells[5].Text.ToString().Trim();
            txtEUDescr.Text = selectedRow.Cells[3].Text.ToString().Trim();
            txtEUHeader.Text = selectedRow.Cells[4].Text.ToString().Trim();

          


        }
        /// <summary>
        /// Adds an employee code that is in use at once, then reloads GridView1.
        /// </summary>
        protected void btnEmpAdd_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

            itemReport.Code = txtEACode.Text.Trim().ToString();
            // Doubles each single quote, so "Emp's" is stored from "Emp''s".
            itemReport.Descr = txtEADesc.Text.Trim().ToString().Replace("'", "''");
            itemReport.Header = txtEAHeader.Text.Trim().ToString().Replace("'", "''");

            itemReport.DataType = ddlEADataType.SelectedItem.Value;




            itemReport.CodeType = "EMP";
            itemReport.Country = sCountryCode;
            itemReport.IsUse = "1";

            adpReportCode.InsertTableReportCodeProfile(ref DbConn, false, itemReport);

            EmployeeColumnBind();

        }


        /// <summary>
        /// Finds the row by the ID shown in lblUEID, which EmpGrid_SelectedIndexChanging fills. If
        /// no row was selected first, int.Parse gets no number and throws.
        /// </summary>
        protected void btnEmpUpdate_Click(object sender, EventArgs e)
        {
            ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

            itemReport.ID = int.Parse(lblUEID.Text.ToString().Trim());
            itemReport.Descr = txtEUDescr.Text.ToString().Trim().Replace("'", "''");
            itemReport.Header = txtEUHeader.Text.ToString().Trim().Replace("'", "''");
            itemReport.DataType = ddlEUDataType.SelectedItem.Value;


            itemReport.Country = sCountryCode;
            itemReport.CodeType = "EMP"; 

            base.OpenDB();

            adpReportCode.UpdateTableReportCodeByFilter(ref DbConn, false, itemReport);

            EmployeeColumnBind();
        }


        /// <summary>
        /// "EMP" shows the employee grid. Any other value is passed on as the table type for
        /// GridView2's query and its code rows.
        /// </summary>
        protected void ddlTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlTable.SelectedValue.Trim() == "EMP")
            {
               

                MultiView1.ActiveViewIndex = 0;

                EmployeeColumnBind();
            }


            else
            {
               

                MultiView1.ActiveViewIndex = 1;

                OtherTableColumnBind();

            }

           
        }

        /// <summary>
        /// Uses the second pair of sort keys, so the two grids keep separate sort state. A table
        /// switch does not reset this pair, so the last sort carries over to the next table.
        /// </summary>
        protected void OtherTableColumnBind()
        {
            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            itemReportWriter.SortField = ViewState["SortField2"].ToString();
            itemReportWriter.SortDirect = ViewState["SortDirect2"].ToString();
            itemReportWriter.FieldType = ddlTable.SelectedValue.Trim();


            base.OpenDB();

            // Fills the "OtherColumnBySorting" table, which GridView2 then reads by the same name.
            adpReportWriter.OpenOtherColumnBySorting(ref DbConn, false, "OtherColumnBySorting", itemReportWriter);

            GridView2.DataSource = DbConn.dbDataSet.Tables["OtherColumnBySorting"];

            GridView2.DataBind();
            base.CloseDB();
        }



        protected void OtherGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Shows the second view, which holds GridView2, so the grid stays visible when it is
            // rebound.
            MultiView1.ActiveViewIndex = 1;

            GridView2.PageIndex = e.NewPageIndex;
            lblPage2.Text = GridView2.PageIndex.ToString();

            OtherTableColumnBind(); 
        }

        /// <summary>
        /// Only DeleteCommand is handled here, and the row is matched by code, the chosen table
        /// type and country.
        /// </summary>
        protected void OtherGrid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            MultiView1.ActiveViewIndex = 1;

            if (e.CommandName == "DeleteCommand")
            {
                ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

                GridViewRow gvr = GridView2.Rows[Convert.ToInt32(e.CommandArgument)];

                itemReport.Code = gvr.Cells[2].Text.ToString().Trim();
                itemReport.CodeType = ddlTable.SelectedValue.Trim();
                itemReport.Country = sCountryCode;

                base.OpenDB();

               
                adpReportCode.DeleteTableReportCodeByFilter(ref DbConn, false, itemReport);
              
              

                OtherTableColumnBind();


          

            }

        }

        /// <summary>
        /// Fills the table update form from cells 1 to 4. Unlike the employee form, the data type
        /// list is not set from the row.
        /// </summary>
        protected void OtherGrid_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            MultiView1.ActiveViewIndex = 1;

            GridViewRow selectedRow = GridView2.Rows[e.NewSelectedIndex];



            lblUTID.Text = selectedRow.Cells[1].Text.ToString().Trim();
            lblUTCode.Text = selectedRow.Cells[2].Text.ToString().Trim();
            txtTUDescr.Text = selectedRow.Cells[3].Text.ToString().Trim();
            txtTUHeader.Text = selectedRow.Cells[4].Text.ToString().Trim();

        }

        /// <summary>
        /// Toggles SortDirect2 the same way as EmpGrid_Sorting, then queries and binds inline with
        /// the new values instead of calling OtherTableColumnBind.
        /// </summary>
        protected void OtherGrid_Sorting(object sender, GridViewSortEventArgs e)
        {
            ViewState["SortField2"] = e.SortExpression;

            if (ViewState["SortDirect2"].ToString() == "Desc")  //  DESC이면 ASC로 SortDirection 지정해준다.
                ViewState["SortDirect2"] = "ASC";
            else
                ViewState["SortDirect2"] = "Desc";

            ReportWriterProfileItem itemReportWriter = new ReportWriterProfileItem();

            itemReportWriter.SortField = ViewState["SortField2"].ToString();
            itemReportWriter.SortDirect = ViewState["SortDirect2"].ToString();
            itemReportWriter.FieldType = ddlTable.SelectedValue.Trim();

            base.OpenDB();

            adpReportWriter.OpenOtherColumnBySorting(ref DbConn, false, "OtherColumnBySorting", itemReportWriter);

            GridView2.DataSource = DbConn.dbDataSet.Tables["OtherColumnBySorting"];

            GridView2.DataBind();

            base.CloseDB();
        }
       

        /// <summary>
        /// Code, type and country must be set before the ID lookup, because the adapter is given
        /// this same item.
        /// </summary>
        protected void btnOtherCodeAdd_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

            itemReport.Code = txtTACode.Text.Trim().ToString();
            itemReport.Descr = txtTADescr.Text.Trim().ToString().Replace("'", "''");
            itemReport.Header = txtTAHeader.Text.Trim().ToString().Replace("'", "''");


            itemReport.DataType = ddlTADataType.SelectedItem.Value;
            itemReport.CodeType = ddlTable.SelectedValue.Trim(); 
            itemReport.Country = sCountryCode;

            // The returned ID is stored on the item and is inserted with the row below.
            itemReport.ID = adpReportCode.GetReportCodeIDByFilter(ref DbConn, false, itemReport); 



            itemReport.IsUse = "1";

            adpReportCode.InsertTableReportCodeProfile(ref DbConn, false, itemReport);

            OtherTableColumnBind();
        }


        /// <summary>
        /// Finds the row by the ID in lblUTID, which OtherGrid_SelectedIndexChanging fills. The
        /// data type comes from ddlTUDataType's current choice.
        /// </summary>
        protected void btnOtherCodeUpdate_Click(object sender, EventArgs e)
        {
            ReportCodeProfileItem itemReport = new ReportCodeProfileItem();

            itemReport.ID = int.Parse(lblUTID.Text.ToString().Trim().ToString());

            itemReport.Descr = txtTUDescr.Text.ToString().Trim().Replace("'", "''");
            itemReport.Header = txtTUHeader.Text.ToString().Trim().Replace("'", "''");
            itemReport.DataType = ddlTUDataType.SelectedItem.Value;


            itemReport.Country = sCountryCode;
            itemReport.CodeType = ddlTable.SelectedValue.Trim(); 

            base.OpenDB();

            adpReportCode.UpdateTableReportCodeByFilter(ref DbConn, false, itemReport);

            OtherTableColumnBind();
        }
    }
}
