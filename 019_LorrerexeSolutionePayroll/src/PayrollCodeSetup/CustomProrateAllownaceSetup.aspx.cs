/*
 * Shows a grid of day ranges and percentage values for one allowance code, read from and written
 * to the database through SetupAdapter. BindAllowance fills the code dropdown, and BindGridData
 * loads the selected code's rows and pads them with blanks so new ranges can be typed in. Adding
 * or deleting a row rebuilds a DataTable from the posted text boxes so unsaved typing is kept.
 * Saving writes each complete row separately and then reloads from the database. The dropdown
 * handler, Save and Cancel each copy the dropdown value into _currentAllowCode before BindGridData
 * reads it, because instance fields are not kept between requests.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using System.Linq;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class CustomProrateAllownaceSetup : EPayrollBasePage
    {
        /// <summary>
        /// Table bound to the grid by the last BindGridData call, already padded with blank rows.
        /// </summary>
        private DataTable _originalData;
        /// <summary>
        /// Allowance code whose rows are shown or saved, copied from ddlAllowCode by the handlers
        /// that need it.
        /// </summary>
        private string _currentAllowCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The dropdown and grid keep their contents across postbacks, so they are bound only
            // on the first request.
            if (!IsPostBack)
            {
                BindAllowance();
                BindGridData();
            } 
        }

        /// <summary>
        /// load the allowance codes of the year into the dropdown
        /// </summary>
        protected void BindAllowance()
        {
            Period period = new Period();
            period.Year = Lorrerex.WebUtil.LoginSession.Year;
            DataTable dtTdll = new DataTable();
            AllowanceBALClient obj_Allowance_BALClient = new AllowanceBALClient();
            BO.AccessToken Accesstoken = GetAccessToken();

            // The first table of the returned DataSet holds the year's codes and descriptions.
            dtTdll = obj_Allowance_BALClient.LoadCodeandDescriptionbyYear(period, Accesstoken).Tables[0];
            if (dtTdll.Rows.Count > 0)
            {
                var Desc_code = dtTdll.Columns.Add("DESC_CODE");
                // Computed column joining description and code for display: DESC "Meal" with
                // ALLOW_CODE "A1" gives "Meal [A1]".
                Desc_code.Expression = dtTdll.Columns["DESC"].ColumnName + "+' ['+" + dtTdll.Columns["ALLOW_CODE"].ColumnName + "+']'";
                // The sort is set on DefaultView, which is what binding a DataTable uses, so the
                // list is ordered by the second column.
                dtTdll.DefaultView.Sort = dtTdll.Columns[1].ColumnName + " ASC";
            }
            ddlAllowCode.DataSource = dtTdll;
            ddlAllowCode.DataBind();
            // A blank first item is inserted after binding so that "no selection" has an empty
            // value, which btnSave_Click rejects.
            ddlAllowCode.Items.Insert(0, new ListItem("", ""));
        }


        /// <summary>
        /// create the empty data source of the prorate grid
        /// </summary>
        private DataTable CreateEmptyDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("FEATURE_ID", typeof(int));
            dt.Columns.Add("CODE", typeof(string));
            dt.Columns.Add("FROM_RANGES", typeof(decimal));
            dt.Columns.Add("TO_RANGES", typeof(decimal));
            dt.Columns.Add("VALUE", typeof(decimal));
            return dt;
        }

        private void AddEmptyRows(DataTable dt, int count)
        {
            for (int i = 0; i < count; i++)
            {
                dt.Rows.Add(dt.NewRow());
            }
        }

        /// <summary>
        /// Returns an empty table when the adapter throws; the error is shown and the connection is
        /// still closed.
        /// </summary>
        private DataTable GetAllowanceData(string allowCode)
        {
            SetupAdapter setupAdapter = new SetupAdapter();
            DataTable custombindRatetable = new DataTable();
            OpenDB();
            try
            {
               
                custombindRatetable = setupAdapter.GetCustomProrateSetup(ref DbConn, false, allowCode);
               
            }
            catch (Exception Ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, (Ex.Message + "\r\n" + setupAdapter.ErrMsg));
            }
            CloseDB();
            return custombindRatetable;
        }



        /// <summary>
        /// Ensures the grid always has at least five rows.
        /// </summary>
        private void BindGridData()
        {
            DataTable customtable = GetAllowanceData(_currentAllowCode);
           
            if (customtable != null && customtable.Rows.Count > 0)
            {
                // Padding goes onto a copy, so the table returned by the adapter is not changed.
                _originalData = customtable.Copy();
                // Example: 3 stored rows give 2 blank rows, for 5 in total; 7 stored rows give -2,
                // so nothing is added.
                int rowsToAdd = 5 - customtable.Rows.Count;

                if (rowsToAdd > 0)
                {
                    for (int i = 0; i < rowsToAdd; i++)
                    {
                        DataRow newRow = _originalData.NewRow();
                        _originalData.Rows.Add(newRow);
                    }
                }
                gvDataEntry.DataSource = _originalData;
                gvDataEntry.DataBind();
            }
            else
            {
                // With no rows, or a null table, the grid is bound to the bare schema plus five
                // blank rows.
                _originalData = CreateEmptyDataTable();

                for (int i = 0; i < 5; i++)
                {
                    DataRow newRow = _originalData.NewRow();
                    _originalData.Rows.Add(newRow);
                }

                gvDataEntry.DataSource = _originalData;
                gvDataEntry.DataBind();
            }
        }


        private void BindGrid(DataTable dt)
        {
            gvDataEntry.DataSource = dt;
            gvDataEntry.DataBind();
          
        }

        /// <summary>
        /// Reads the posted values first, so typed rows are kept, then appends one blank row.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            DataTable dt = GetCurrentGridData();
            dt.Rows.Add(dt.NewRow());
            BindGrid(dt);
         
        }

        /// <summary>
        /// Rebuilds the grid from the posted text boxes so typed but unsaved values survive adding
        /// or deleting a row. Values are read with GetDecimalOrNull, so text that is not a number
        /// becomes blank.
        /// </summary>
        private DataTable GetCurrentGridData()
        {
            DataTable dt = CreateEmptyDataTable();

            foreach (GridViewRow row in gvDataEntry.Rows)
            {
                DataRow dr = dt.NewRow();
              
                TextBox txtFromDays = (TextBox)row.FindControl("txtFromDays");
                TextBox txtToDays = (TextBox)row.FindControl("txtToDays");
                TextBox txtPercenTage = (TextBox)row.FindControl("txtPercenTage");

                // DataKeys is indexed by the grid row, so each rebuilt row keeps its stored ID, or
                // DBNull for a blank row.
                dr["ID"] = gvDataEntry.DataKeys[row.RowIndex].Value ?? DBNull.Value;
                dr["CODE"] = _currentAllowCode;
                dr["FROM_RANGES"] = GetDecimalOrNull(txtFromDays.Text);
                dr["TO_RANGES"] = GetDecimalOrNull(txtToDays.Text);
                dr["VALUE"] = GetDecimalOrNull(txtPercenTage.Text);
              
                dr["FEATURE_ID"] = 1;
                dt.Rows.Add(dr);
            }

            return dt;

        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            _currentAllowCode = ddlAllowCode.SelectedValue;

            // Covers the blank first item inserted by BindAllowance.
            if (string.IsNullOrEmpty(_currentAllowCode))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select an allowance code first.");
                return;
            }

            SetupAdapter setupAdapter = new SetupAdapter();

            try
            {
                OpenDB();
                _currentAllowCode = ddlAllowCode.SelectedValue;

                foreach (GridViewRow row in gvDataEntry.Rows)
                {
                    int rowIndex = row.RowIndex;
                    // A blank key, meaning a row that was never stored, is sent as ID 0; a stored
                    // key such as 12 is sent as 12.
                    int recordId = gvDataEntry.DataKeys[rowIndex].Value.ToString() == string.Empty ? 0 : Convert.ToInt32(gvDataEntry.DataKeys[rowIndex].Value ?? 0);
                    TextBox txtFromDays = (TextBox)row.FindControl("txtFromDays");
                    TextBox txtToDays = (TextBox)row.FindControl("txtToDays");
                    TextBox txtPercenTage = (TextBox)row.FindControl("txtPercenTage");


                    // Skip if any required field is empty
                    if (GetDecimalOrNull(txtFromDays.Text) == DBNull.Value ||
                        GetDecimalOrNull(txtToDays.Text) == DBNull.Value ||
                        GetDecimalOrNull(txtPercenTage.Text) == DBNull.Value)
                        continue;

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("ID", recordId);
                    parameters.Add("CODE", _currentAllowCode);
                    parameters.Add("FROM_RANGES", GetDecimalOrNull(txtFromDays.Text));
                    parameters.Add("TO_RANGES", GetDecimalOrNull(txtToDays.Text));
                    parameters.Add("VALUE", GetDecimalOrNull(txtPercenTage.Text));
                    parameters.Add("FEATURE_ID", 1);
                    setupAdapter.SaveCustomProrateSetup(ref DbConn, parameters);

                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                // Reloads from the database so stored IDs and the padding are current after
                // saving.
                BindGridData();

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, (ex.Message + "\r\n" + setupAdapter.ErrMsg));
                CloseDB();
            }
            CloseDB();


        }

        protected void ddlAllowCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentAllowCode = ddlAllowCode.SelectedValue;
            BindGridData();
        }
        /// <summary>
        /// Turns text or boxed values into a decimal or DBNull. Parsing uses NumberStyles.Any with
        /// the invariant culture, so "1,000.5" gives 1000.5 and "12,5" gives 125, because the comma
        /// is read as a group separator.
        /// </summary>
        private object GetDecimalOrNull(object value)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;

            if (value is decimal)
                return value;

            if (value is string str && string.IsNullOrWhiteSpace(str))
                return DBNull.Value;

            if (decimal.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result))
            {
                return result;
            }

            return DBNull.Value; // fallback if conversion fails
        }


        /// <summary>
        /// Drops unsaved edits by reloading the selected code's rows from the database.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e)
        {
           
             _currentAllowCode = ddlAllowCode.SelectedValue;

            BindGridData();

            

        }


        protected void gvDataEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
            }
        }

        /// <summary>
        /// The sender's NamingContainer is the GridViewRow that holds the button, which gives the
        /// index of the row to remove.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button btnDelete = (Button)sender;
            GridViewRow row = (GridViewRow)btnDelete.NamingContainer;
            // Get current grid data
            DataTable dt = GetCurrentGridData();

            SetupAdapter setupAdapter = new SetupAdapter();
            try
            {
                OpenDB();
                // The rebuilt table has the same row order as the grid, so the grid row index
                // addresses the same record.
                string txtID = dt.Rows[row.RowIndex]["ID"].ToString();
                // Only rows with a positive stored ID are deleted from the database; blank rows
                // are removed from the table alone.
                if (txtID != string.Empty && Convert.ToInt32(txtID) > 0)
                    setupAdapter.DeleteCustomProratSetup(ref DbConn, false, txtID);
              
                dt.Rows.RemoveAt(row.RowIndex);
                BindGrid(dt);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, (ex.Message + "\r\n" + setupAdapter.ErrMsg));
                CloseDB();
            }

            CloseDB();
        }
    }
}
