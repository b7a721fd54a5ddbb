/*
 * Code-behind for an overtime setup page. It loads each employee's overtime figures for the login
 * period into a grid of text boxes, lets the user edit and save them, and can copy another
 * period's figures into the login period. BindGridView is the shared read path, used on first load
 * and after save, copy and cancel. gvEmployeeOT_RowDataBound fills the boxes and shows zero as
 * blank. GetCurrentData reads the boxes back, turning blank or unparsable text into zero, before
 * the adapter upserts the rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class OverTimeSetup : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup and binding happen only on the first request, so on postbacks the rows still
            // hold what the user typed when a button handler reads them.
            if (!IsPostBack)
            {
                menu_otsetup.Attributes.Add("class", "nav-link active");
                UserAccess();
                BindGridView();
            }

            // This runs on every request, including postbacks, not just the first load.
            JqueryConfirmDialog(120);
        }

        private void BindGridView()
        {
            OpenDB();
            PayrollAdapter adapter = new PayrollAdapter();
            Query pQry = new Query();
            // Builds the employee filter from the login period and the session and user queries;
            // only the XQuery string of pQry is used afterwards.
            pQry.XQuery = GetAllQueryToLastPaymentDate(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            // Each returned item becomes one grid row, and its text boxes are filled by
            // gvEmployeeOT_RowDataBound during DataBind.
            List<EmployeeOTData> employees = adapter.GetCombinedEmployeeOTData(DbConn, LoginSession.Period, pQry.XQuery);

            gvEmployeeOT.DataSource = employees;
            gvEmployeeOT.DataBind();

            CloseDB();
        }

        /// <summary>
        /// Rebuilds the save list from the text boxes rather than from the bound data, so it
        /// reflects the user's edits.
        /// </summary>
        private List<EmployeeOTData> GetCurrentData()
        {
            List<EmployeeOTData> updatedData = new List<EmployeeOTData>();

            foreach (GridViewRow row in gvEmployeeOT.Rows)
            {
                // Only data rows carry the text boxes being read.
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // Safely retrieve and convert column values
                    double fixOT1 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT1")).Text);
                    double fixOT2 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT2")).Text);
                    double fixOT3 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT3")).Text);
                    double fixOT4 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT4")).Text);
                    double fixOT5 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT5")).Text);
                    double fixOT6 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT6")).Text);
                    double fixOT7 = SafeConvertToDouble(((TextBox)row.FindControl("txtFixOT7")).Text);                    
                    double hours = SafeConvertToDouble(((TextBox)row.FindControl("txtHours")).Text);
                    double totalHours = fixOT1 + fixOT2 + fixOT3 + fixOT4 + fixOT5 + fixOT6 + fixOT7 + hours;

                    // Rows whose eight values sum to zero or less are left out of the save list.
                    // For example, FixOT1 "2" and Hours "1.5" with the rest blank give 3.5, so the
                    // row is kept. An all-blank row gives 0 and is dropped.
                    if (totalHours > 0)
                    {
                        EmployeeOTData emp = new EmployeeOTData
                        {
                            EmpNo = ((TextBox)row.FindControl("txtEmpNo")).Text,
                            Emp_Name = ((TextBox)row.FindControl("txtEmpName")).Text,
                            FixOT1 = fixOT1,
                            FixOT2 = fixOT2,
                            FixOT3 = fixOT3,
                            FixOT4 = fixOT4,
                            FixOT5 = fixOT5,
                            FixOT6 = fixOT6,
                            FixOT7 = fixOT7,
                            Hours = hours
                        };

                        updatedData.Add(emp);
                    }
                }
            }
            return updatedData;
        }

        // Helper method to safely convert input to double
        private double SafeConvertToDouble(object value)
        {
            // Handle null or DBNull as zero
            if (value == null || value == DBNull.Value)
                return 0;

            // Handle empty or invalid strings as zero
            if (value is string strValue && string.IsNullOrEmpty(strValue))
                return 0;

            // Convert valid input, returning zero on failure
            try
            {
                // For a string this parses with the current culture; text such as "abc" throws and
                // is turned into 0 by the catch.
                return Convert.ToDouble(value);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Writes zero as an empty box, which SafeConvertToDouble reads back as 0, so blank and
        /// zero round-trip the same. A control ID not found in the row is ignored.
        /// </summary>
        private void SetTextBoxValue(GridViewRow row, string controlID, double value)
        {
            TextBox txtBox = (TextBox)row.FindControl(controlID);
            if (txtBox != null)
            {
                txtBox.Text = value == 0 ? string.Empty : value.ToString();
            }
        }
        /// <summary>
        /// Hides each menu link whose node has a row with ALLOW_VIEW 'F' in the session token's
        /// access table. Without a token, every link stays visible.
        /// </summary>
        private void UserAccess()
        {
            Core.BaseAdapter adapter = new Core.BaseAdapter();
            if (Session["EPayrollToken"] != null)
            {
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                // The same DataView is reused: each RowFilter assignment replaces the previous
                // filter, so each Count check reflects only that node.
                dv.RowFilter = "PARENT_ID = '10080000' AND NODE_ID='10080010' AND ALLOW_VIEW='F'";
                if (dv.Count > 0)
                {
                    menu_otsetup.Visible = false;
                }

                dv.RowFilter = "PARENT_ID = '10080000' AND NODE_ID='10080020' AND ALLOW_VIEW='F'";
                if (dv.Count > 0)
                {
                    menu_dataentry.Visible = false;
                }

                dv.RowFilter = "PARENT_ID = '10080000' AND NODE_ID='10080030' AND ALLOW_VIEW='F'";
                if (dv.Count > 0)
                {
                    menu_process.Visible = false;
                }

                dv.RowFilter = "PARENT_ID = '10080000' AND NODE_ID='10080040' AND ALLOW_VIEW='F'";
                if (dv.Count > 0)
                {
                    menu_batch.Visible = false;
                }
            }
        }

        /// <summary>
        /// DataItem is an EmployeeOTData because the grid's data source is the list built in
        /// BindGridView.
        /// </summary>
        protected void gvEmployeeOT_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                EmployeeOTData data = (EmployeeOTData)e.Row.DataItem;

                // Use helper method to set TextBox values
                SetTextBoxValue(e.Row, "txtHours", data.Hours);
                SetTextBoxValue(e.Row, "txtFixOT1", data.FixOT1);
                SetTextBoxValue(e.Row, "txtFixOT2", data.FixOT2);
                SetTextBoxValue(e.Row, "txtFixOT3", data.FixOT3);
                SetTextBoxValue(e.Row, "txtFixOT4", data.FixOT4);
                SetTextBoxValue(e.Row, "txtFixOT5", data.FixOT5);
                SetTextBoxValue(e.Row, "txtFixOT6", data.FixOT6);
                SetTextBoxValue(e.Row, "txtFixOT7", data.FixOT7);
                SetTextBoxValue(e.Row, "txtHours", data.Hours);
            }
        }

        /// <summary>
        /// The header row is hidden with CSS rather than removed, so it is still rendered.
        /// HeaderRow can be null, for example when nothing has been bound, hence the check.
        /// </summary>
        protected void gvEmployeeOT_PreRender(object sender, EventArgs e)
        {
            if (gvEmployeeOT.HeaderRow != null)
            {
                gvEmployeeOT.HeaderRow.Style["display"] = "none";
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                PayrollAdapter adapter = new PayrollAdapter();

                OpenDB();

                List<EmployeeOTData> updatedData = GetCurrentData();

                // Upserts the rows collected from the grid for the login period on the connection
                // opened above.
                int result = adapter.BulkManageOTPERIOD(CrudAction.Upsert, LoginSession.Period, updatedData, DbConn);

                // When the adapter returns zero or less, the grid is not rebound and no message is
                // shown. CloseDB below runs after either branch or the catch.
                if (result > 0)
                {
                    BindGridView();
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message);
            }
            CloseDB();
        }

        protected void btnCopy_Click(object sender, EventArgs e)
        {
            if (txtFromPdate.Text.Trim() != String.Empty)
            {
                try
                {
                    // The period key is the year followed by a two-digit month, so month 3 of a
                    // year becomes that year plus "03". Text that is not a date throws here and is
                    // shown by the catch.
                    string period = Convert.ToDateTime(txtFromPdate.Text).Year.ToString() + Convert.ToDateTime(txtFromPdate.Text).Month.ToString().PadLeft(2, '0');
                    // Copying the login period onto itself is refused before any connection is
                    // opened.
                    if (period == LoginSession.Period)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "The selected period and login period are the same. Nothing will be copied.");
                        return;
                    }
                    PayrollAdapter adapter = new PayrollAdapter();
                    OpenDB();
                    // The commit runs whether or not rows were copied; the success message appears
                    // only when the copy count is positive.
                    DbConn.TransBegin();

                    if (adapter.CopyOTPeriodData(period, LoginSession.Period, DbConn) > 0)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Copy Successful.");
                    }

                    DbConn.TransCommit();
                    BindGridView();
                    CloseDB();
                    // The source date is cleared only after a successful commit; on an exception
                    // the catch closes the connection and the text stays.
                    txtFromPdate.Text = String.Empty;
                }
                catch (Exception ex)
                {
                    CloseDB();
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, ex.Message);
                }
            }

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Rebinds from the database, discarding any unsaved edits in the text boxes.
            BindGridView();
        }
    }
}
