/*
 * Maintains the table that maps report field IDs to pay items and their descriptions, shown in the
 * gvTDetail grid with inline edit, delete and a popup for adding rows. On first load, the list of
 * pay items for the login period, plus four fixed CPF entries, is loaded once and kept in
 * ViewState. Every dropdown on later postbacks binds from that cached list. The grid itself is
 * re-read from the mapping table on each rebind. Most handlers wrap their adapter calls between
 * OpenDB and CloseDB on the shared DbConn, which gvTDetail_DataBind expects to be open already.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;


using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using System.Net.Mail;
using Renci.SshNet;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayItemTemplateSetup : EPayrollBasePage
    {


        private string PayItem = string.Empty;
        /// <summary>
        /// The old values are kept in ViewState, one copy per page instance. This
        /// is what lets the values set in gvTDetail_RowEditing still be read in
        /// gvTDetail_RowUpdating on a later postback.
        /// </summary>
        private static String OrderID = string.Empty;
        private string oldFieldID { get { return (string)ViewState["oldFieldID"] ?? ""; } set { ViewState["oldFieldID"] = value; } }
        private string oldPayItem { get { return (string)ViewState["oldPayItem"] ?? ""; } set { ViewState["oldPayItem"] = value; } }

        private CostCentreTemplateMappingAdapter CstTemplateMappingAdapter;

        /// <summary>
        /// Returns the cached pay item list through TempTable, so callers get the sorted table
        /// built by LoadTable without another database query.
        /// </summary>
        protected DataTable LoadTableFromTemp()
        {
            return TempTable;
        }
        /// <summary>
        /// Backed by ViewState["Result"], which Page_Load fills on the first request. Later
        /// postbacks read the same sorted table from there.
        /// </summary>
        private DataTable TempTable
        {
            get { if (ViewState["Result"].Equals("")) LoadTable(); return (DataTable)ViewState["Result"]; }
            set { ViewState["Result"] = value; }
        }

        /// <summary>
        /// Reads the pay items for LoginSession.Period and appends four fixed CPF rows. It returns
        /// a copy sorted by PAYITEM, so the appended rows land in alphabetical order with the rest
        /// rather than at the end.
        /// </summary>
        protected DataTable LoadTable()
        {
            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();
            DataTable dtReturn = new DataTable();
            DataTable resultTable = new DataTable();
            try
            {
                dtReturn = CstTemplateMappingAdapter.P_HTRX_PAYITEM_OpenTable(ref DbConn, LoginSession.Period);
                DataRow dr = dtReturn.NewRow();
                dr["PAYITEM"] = "CPFEMPEE";
                dr["DESCRIPTION"] = "EMPLOYEE CPF";
                dtReturn.Rows.Add(dr);
                dr = dtReturn.NewRow();
                dr["PAYITEM"] = "CPFEMPER";
                dr["DESCRIPTION"] = "EMPLOYER CPF";
                dtReturn.Rows.Add(dr);
                dr = dtReturn.NewRow();
                dr["PAYITEM"] = "VOLEECPF";
                dr["DESCRIPTION"] = "EMPLOYEE VOLCPF";
                dtReturn.Rows.Add(dr);
                dr = dtReturn.NewRow();
                dr["PAYITEM"] = "VOLERCPF";
                dr["DESCRIPTION"] = "EMPLOYER VOLCPF";
                dtReturn.Rows.Add(dr);

                // DataView.ToTable builds a new table in the view's sort order, so resultTable is
                // sorted while dtReturn keeps its insertion order.
                DataView dv = new DataView(dtReturn);
                dv.Sort = "PAYITEM"; // For ascending order
                resultTable = dv.ToTable();

            }
            catch (Exception Exp)
            {
                throw Exp;
            }
            return resultTable;
        }
        #region Event Handlers
        /// <summary>
        /// Runs only on the first request. Postbacks rely on ViewState for both the cached pay item
        /// list and the grid's rendered state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The cached list is built and stored before the grid is bound, because binding
                // can reach gvTDetail_RowDataBound, which reads TempTable.
                ViewState["Result"] = null;
                OpenDB();
                DataTable dtReturn = this.LoadTable();
                ViewState["Result"] = dtReturn;
                gvTDetail_DataBind();
                CloseDB();
            }
        }

        /// <summary>
        /// Runs when the pay item dropdown in an edited grid row changes. It checks the chosen pay
        /// item with the adapter and, if that passes, copies the matching description from the
        /// cached list into the same row's description box.
        /// </summary>
        protected void ddlPayItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            string PayItem = ((DropDownList)sender).SelectedValue.Trim();

            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();

            // A false result stops the handler and shows the adapter's error text from
            // DbConn.ErrMsg; the description box is left unchanged.
            if (!CstTemplateMappingAdapter.PayItemDescription_CheckDuplicate(ref DbConn, PayItem))
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                CloseDB();
                // The dropdown's parent is its table cell and the cell's parent is the
                // GridViewRow, so this finds the description box in the same row as the dropdown.
                TextBox txtDescription = ((GridViewRow)((DropDownList)sender).Parent.Parent).Cells[4].FindControl("txtDescription") as TextBox;
                foreach (DataRow r in TempTable.Rows)
                {
                    // The first row whose trimmed PAYITEM equals the selection wins; if none
                    // matches, the description box keeps its text.
                    if (r["PAYITEM"].ToString().Trim() == PayItem)
                    {
                        txtDescription.Text = r["DESCRIPTION"].ToString().Trim();
                        break;
                    }
                }
            }
        }
        #endregion
        #region Task1

        /// <summary>
        /// Allows only one row in edit mode at a time. It captures the row's current field ID and
        /// pay item before switching it to edit mode, for comparison on update.
        /// </summary>
        protected void gvTDetail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            OpenDB();
            int editIndex = gvTDetail.EditIndex;
            int countVisibleRows = gvTDetail.Rows.Count;

            // An existing edit index together with a non-empty grid means another row is still
            // being edited, so the user is asked to finish it first.
            if (editIndex >= 0 && countVisibleRows != 0)
            {
                MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }
            else
            {
                // These controls come from the row's display template and are read before
                // rebinding, which rebuilds the row with its edit template.
                Label lblFieldID = gvTDetail.Rows[e.NewEditIndex].FindControl("lblFieldID") as Label;
                TextBox txtPayItem = gvTDetail.Rows[e.NewEditIndex].FindControl("txtPAYITEM") as TextBox;

              
                gvTDetail.EditIndex = e.NewEditIndex;
                gvTDetail.SelectedIndex = e.NewEditIndex;
                // Rebinding with the new EditIndex renders the row in edit mode;
                // gvTDetail_RowDataBound then fills and preselects its ddlPayItem.
                gvTDetail_DataBind();

                DropDownList ddlPayItem = (DropDownList)gvTDetail.Rows[e.NewEditIndex].FindControl("ddlPayItem");
                ddlPayItem.SelectedItem.Text = txtPayItem.Text.Trim();
                // Saved in ViewState so gvTDetail_RowUpdating, on a later postback, can tell
                // whether the user changed either value.
                oldFieldID = lblFieldID.Text.Trim();
                oldPayItem = txtPayItem.Text.Trim();

                gvTDetail.EditIndex = e.NewEditIndex;
                gvTDetail.SelectedIndex = e.NewEditIndex;
            }

            CloseDB();
        }

        protected void gvTDetail_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=''");
            }
        }

        /// <summary>
        /// Saves an edited row. The row key ID from DataKeys identifies the record, and the field
        /// ID, selected pay item text and description form the new column values.
        /// </summary>
        protected void gvTDetail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();
            TextBox txtFieldID = gvTDetail.Rows[e.RowIndex].FindControl("txtFieldID") as TextBox;
            DropDownList ddlPayItem = (DropDownList)gvTDetail.Rows[e.RowIndex].FindControl("ddlPayItem");
            TextBox txtDescription = gvTDetail.Rows[e.RowIndex].FindControl("txtDescription") as TextBox;

            Dictionary<string, object> condition = new Dictionary<string, object>();
            condition.Add("ID", gvTDetail.DataKeys[e.RowIndex]["ID"].ToString());

            

            Dictionary<string, object> columns = new Dictionary<string, object>();
            columns.Add("FIELDID", txtFieldID.Text.Trim());
            columns.Add("PAYITEM", ddlPayItem.SelectedItem.Text.ToString());
            columns.Add("DESCRIPTION", txtDescription.Text.Trim());
            OpenDB();

            if (txtDescription.Text == string.Empty)
            {
                MsgBox.MsgPrompt(this, "Description should not be blank.");
                return;
            }
            
            // The field ID duplicate check runs only when the value differs from the one captured
            // in gvTDetail_RowEditing, so saving a row with its own unchanged ID is not rejected.
            if (oldFieldID!=txtFieldID.Text.Trim())
            {
                if (!CstTemplateMappingAdapter.FieldID_CheckDuplicate(ref DbConn, txtFieldID.Text.Trim()))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            // The pay item check likewise runs only on change. Both values are compared trimmed,
            // matching how oldPayItem was stored.
            if (oldPayItem != ddlPayItem.SelectedItem.Text.ToString().Trim())
            {
                if (!CstTemplateMappingAdapter.PayItemDescription_CheckDuplicate(ref DbConn, ddlPayItem.SelectedItem.Text.Trim()))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
                
            bool blnDone = false;
            blnDone = CstTemplateMappingAdapter.PAYITEM_UpdateTable(ref DbConn, true, columns, condition);

            if (!blnDone)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Clearing both indexes leaves edit mode before the rebind, so the grid renders every
            // row read-only again.
            gvTDetail.EditIndex = -1;
            gvTDetail.SelectedIndex = -1;
            gvTDetail_DataBind();
            CloseDB();
            MsgBox.UpdateSuccess(this.Page);
        }

        /// <summary>
        /// Discards the edit by leaving edit mode and rebinding from the database, so nothing typed
        /// in the row is kept.
        /// </summary>
        protected void gvTDetail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            OpenDB();
            gvTDetail.EditIndex = -1;
            gvTDetail.SelectedIndex = -1;
            gvTDetail_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Fills the pay item dropdown only for the row in edit mode. The state is tested bitwise
        /// because an edited row can also carry Alternate, as in Edit | Alternate.
        /// </summary>
        protected void gvTDetail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if ((e.Row.RowState & DataControlRowState.Edit) > 0)
                {
                    DropDownList ddlPayItem = (DropDownList)e.Row.FindControl("ddlPayItem");
                    OpenDB();
                    // Text and value are both the PAYITEM code, so SelectedValue can be set
                    // straight from the row's stored PAYITEM.
                    ddlPayItem.DataSource = TempTable;
                    ddlPayItem.DataTextField = "PAYITEM";
                    ddlPayItem.DataValueField = "PAYITEM";
                    ddlPayItem.DataBind();
                    DataRowView drb = e.Row.DataItem as DataRowView;
                    ddlPayItem.SelectedValue = drb["PAYITEM"].ToString();
                }
            }
        }

        /// <summary>
        /// Reloads the mapping rows into DbConn.dbDataSet under the name TEMPLATE_MAPPING_PAYITEM
        /// and binds them to the grid. It needs DbConn opened by the caller and leaves it open.
        /// </summary>
        private void gvTDetail_DataBind()
        {
            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();

            DataTable dtTDetail;
            bool blnTDetail = false;
            blnTDetail = CstTemplateMappingAdapter.TEMPLATE_MAPPING_PAYITEM_OpenTable(ref DbConn, "TEMPLATE_MAPPING_PAYITEM");
            dtTDetail = DbConn.dbDataSet.Tables["TEMPLATE_MAPPING_PAYITEM"];

            // On failure the error is shown and the grid keeps whatever it last rendered.
            if (!blnTDetail)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }

            gvTDetail.DataSource = dtTDetail;
            gvTDetail.DataBind();
        }

        /// <summary>
        /// The clicked button sits in a cell of a GridViewRow, two parents up, whose index picks
        /// the row's ID from DataKeys.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button ib = sender as Button;
            GridViewRow row = ib.Parent.Parent as GridViewRow;

            Dictionary<string, object> condition = new Dictionary<string, object>();
            condition.Add("ID", gvTDetail.DataKeys[row.RowIndex]["ID"].ToString());

            OpenDB();
            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();
            // PAYITEM_Delete has already shown the error and closed the connection when it returns
            // false, so this handler only stops.
            if (!PAYITEM_Delete(ref DbConn, CstTemplateMappingAdapter, condition))
                return;

            gvTDetail.EditIndex = -1;
            gvTDetail.SelectedIndex = -1;
            gvTDetail_DataBind();
            CloseDB();            
            MsgBox.DeletSuccess(this.Page);
        }

        /// <summary>
        /// Deletes the record matching condition. On failure it reports DbConn.ErrMsg, closes the
        /// connection itself and returns false; on success it leaves the connection open for the
        /// caller.
        /// </summary>
        private bool PAYITEM_Delete(ref DbConnect DbConn, CostCentreTemplateMappingAdapter CstTemplateMappingAdapter, Dictionary<string, object> condition)
        {
            if (!CstTemplateMappingAdapter.DeleteTEMPLATE_MAPPING_PAYITEM(ref DbConn, false, condition))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Resets the add popup: rebinds its pay item list from the cache, clears the description
        /// and restores the save button's text.
        /// </summary>
        protected void btnCancelPAYITRM_Click(object sender, EventArgs e)
        {
            OpenDB();

            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();

                DataTable dt = TempTable;
                ddlPayItemPopup.DataSource = dt;
                ddlPayItemPopup.DataTextField = "PAYITEM";
                // The value field is DESCRIPTION, so SelectedValue on this dropdown yields the
                // description rather than the pay item code.
                ddlPayItemPopup.DataValueField = "DESCRIPTION";
                ddlPayItemPopup.DataBind();
                txtDescription.Text = "";
                btnAddPAYITEM.Text = "Save";
        }

        /// <summary>
        /// Copies the selected pay item's description, held in the item's value, into the
        /// description box.
        /// </summary>
        protected void ddlPayItemPopup_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtDescription.Text = ddlPayItemPopup.SelectedValue.ToString().Trim();
            // The popup is shown again because the dropdown's postback would otherwise leave it
            // closed.
            mpePayItem.Show();
        }

        /// <summary>
        /// Adds a new mapping row from the popup. Unlike the row update, both duplicate checks
        /// always run, because there are no earlier values to compare with.
        /// </summary>
        protected void btnAddPAYITEM_Click(object sender, EventArgs e)
        {
            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();
            OpenDB();

            Dictionary<string, object> dicColumns = new Dictionary<string, object>();
            dicColumns.Add("FIELDID", txtFieldID.Text.Trim());
            // The pay item code is read from the item text, because this dropdown's value holds
            // the description.
            dicColumns.Add("PAYITEM", ddlPayItemPopup.SelectedItem.Text.Trim());
            dicColumns.Add("DESCRIPTION", txtDescription.Text.Trim());
            
            if (!CstTemplateMappingAdapter.FieldID_CheckDuplicate(ref DbConn, txtFieldID.Text.Trim()))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            if (!CstTemplateMappingAdapter.PayItemDescription_CheckDuplicate(ref DbConn, ddlPayItemPopup.SelectedItem.Text.Trim()))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            if (!CstTemplateMappingAdapter.InsertTEMPLATE_MAPPING_PAYITEM(ref DbConn, false, dicColumns))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            MsgBox.SaveSuccess(this.Page);
            gvTDetail_DataBind();
        }

        /// <summary>
        /// Opens the add popup, prefilled with a suggested field ID, the cached pay item list and
        /// the first item's description.
        /// </summary>
        protected void btnAddTDetail_Click(object sender, EventArgs e)
        {
            mpePayItem.Show();
            OpenDB();
            DataTable dtTDetail;
            bool blnTDetail = false;
            CstTemplateMappingAdapter = new CostCentreTemplateMappingAdapter();          
            blnTDetail = CstTemplateMappingAdapter.TEMPLATE_MAPPING_PAYITEM_OpenTable(ref DbConn, "TEMPLATE_MAPPING_PAYITEM");
            dtTDetail = DbConn.dbDataSet.Tables["TEMPLATE_MAPPING_PAYITEM"];
            // The suggestion is the current row count plus one: with 5 mapping rows the field ID
            // box shows 6. It is only a suggestion, and the field ID check on save still applies.
            int lblsequence = dtTDetail.Rows.Count;
            DataTable dt = TempTable;
            ddlPayItemPopup.DataSource = dt;
            ddlPayItemPopup.DataTextField = "PAYITEM";
            ddlPayItemPopup.DataValueField = "DESCRIPTION";
            ddlPayItemPopup.DataBind();
            // After DataBind the first list item is selected, so this is that item's description,
            // read from the value field.
            txtDescription.Text = ddlPayItemPopup.SelectedValue.ToString().Trim();

            lblsequence = lblsequence + 1;

            txtFieldID.Text = lblsequence.ToString().Trim();
        }
    }
}
