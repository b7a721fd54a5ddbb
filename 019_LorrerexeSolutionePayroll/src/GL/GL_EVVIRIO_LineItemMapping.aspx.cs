/*
 * Maintains mappings from a line header and line item to SAP, MCST and MCH GL codes, shown in a
 * grid filtered by the selected line header. Every request first resolves the GL ID and the acting
 * user ID. Only the first load fills the code lists, the header list and the grid. Handlers open
 * the shared DbConn through the base page, work through GLAdapter and close it again. Save inserts
 * or updates a row from the modal fields after a duplicate check, and delete removes the rows
 * whose checkboxes were posted.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GL_EVVIRIO_LineItemMapping : EPayrollBasePage
    {
        /// <summary>
        /// glAdapter is replaced in several methods, and LoadGLCodeDropdowns uses the instance that
        /// GetCustomGLID created earlier in the same request.
        /// </summary>
        private GLAdapter glAdapter;
        private SetupAdapter setupAdapter;

        /// <summary>
        /// Used as the Created/Changed user on saves, and falls back to the login token's EmpNo
        /// when no EPayrollToken user is present.
        /// </summary>
        string epayrollUserID = string.Empty;
        string userID = string.Empty;
        string GLID = string.Empty;

        #region Loading

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, and opens and closes its own connection
            // before the first-load block opens another one.
            GetCustomGLID(ref GLID);

            if (Session["EPayrollToken"] != null)
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

            if (Session["LoginToken"] != null)
                userID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;

            if (string.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userID;

            if (!IsPostBack)
            {
                this.menu_lineitemmapping.Attributes.Add("class", "nav-link active");
                
                base.OpenDB();
                InitializeControls();
                base.CloseDB();
            }
        }

        private void GetCustomGLID(ref string glid)
        {
            base.OpenDB();
            glAdapter = new GLAdapter();
            glAdapter.GetCODE(ref DbConn, ref glid);
            base.CloseDB();
        }

        private void InitializeControls()
        {
            // Order matters: BindGrid filters by ddlLineHeader.SelectedValue, so the header list
            // must be bound before the grid.
            LoadGLCodeDropdowns();
            BindLineHeaderDropDown();
            BindGrid();
            
        }

        private void LoadGLCodeDropdowns()
        {
            // Reads every GL code into DbConn.dbDataSet under "Tbl_GLCODE", using the adapter
            // created in GetCustomGLID.
            glAdapter.GLCode_GetAll(ref DbConn, "Tbl_GLCODE", "", "");

            if (DbConn.dbDataSet.Tables["Tbl_GLCODE"] != null)
            {
                foreach (DataRow item in DbConn.dbDataSet.Tables["Tbl_GLCODE"].Rows)
                {
                    ListItem li = new ListItem();
                    li.Text = Convert.ToString(item["GLCODE"]);
                    li.Value = Convert.ToString(item["GLCODE"]);

                    // Each code goes to at most one list, chosen by its category; codes in any
                    // other category are left out of all three lists.
                    switch (Convert.ToString(item["GLCATEGORY"]))
                    {
                        case "SAP Account":
                            ddlSAPAccount.Items.Add(li);
                            break;
                        case "MRI Account for MCST":
                            ddlMCST.Items.Add(li);
                            break;
                        case "MRI Account for MCH":
                            ddlMCH.Items.Add(li);
                            break;
                        default:
                            break;
                    }


                }
            }
        }

        private void BindLineHeaderDropDown()
        {
            DataTable dt = new DataTable("LineHeader");
            setupAdapter = new SetupAdapter();
            // The LINEHEADER picklist is scoped to the GL ID resolved in Page_Load.
            setupAdapter.GetPicklistDataTable(DbConn, ref dt, "LINEHEADER", GLID, null);

            if (dt != null)
            {
                ddlLineHeader.DataSource = dt;
                ddlLineHeader.DataValueField = "ItemCode";
                ddlLineHeader.DataTextField = "ItemLabel";
                // The selected value is set before DataBind, and the list applies it when binding,
                // so a header typed into txtLineHeaderEntry is preselected if it exists among the
                // items.
                if (txtLineHeaderEntry.Text != "")
                {
                    ddlLineHeader.SelectedValue = txtLineHeaderEntry.Text;
                }
                ddlLineHeader.DataBind();
            }
        }

        private void BindGrid()
        {
            glAdapter = new GLAdapter();

            string tableName = "GL_EVVIRIO_LineItemMapping";

            // On first load this is the header selected after binding, so the grid opens already
            // filtered.
            bool isOk = glAdapter.LoadLineItemMappingForEVVIRIO(ref DbConn, tableName, ddlLineHeader.SelectedValue);

            if (isOk)
            {
                if (DbConn.dbDataSet.Tables[tableName] != null)
                {
                    gvLineItemMapping.DataSource = DbConn.dbDataSet.Tables[tableName];
                    gvLineItemMapping.DataBind();

                    // Holds the next sort number: with 4 rows shown it becomes "5"; if the load
                    // fails or no table comes back it keeps its previous value.
                    hdnLastSortNo.Value = Convert.ToString(DbConn.dbDataSet.Tables[tableName].Rows.Count + 1);
                }
            }
        }

        #endregion

        #region Events

        protected void ddlLineHeader_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OpenDB();
            BindGrid();
            this.CloseDB();
        }

        protected void gvLineItemMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
           
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            // Checkboxes sharing the name chkIDelete post their values comma-joined, so ticking
            // IDs 3 and 7 gives "3,7" and two separate deletes.
            if (Request.Params["chkIDelete"] != null)
            {
                string strCreditItemCode = Request.Params["chkIDelete"].ToString();
                string[] arrSeq = strCreditItemCode.Split(',');
                for (int i = 0; i < arrSeq.Length; i++)
                {
                    Dictionary<string, object> dictDelKey = new Dictionary<string, object>();
                    dictDelKey.Add("ID", arrSeq[i]);
                    glAdapter = new GLAdapter();
                    // A failed delete returns at once, so rows removed before it stay removed and
                    // neither the success message nor the rebind below runs.
                    if (!glAdapter.DoDelete(ref DbConn, true, "GL_EVVIRIO_LineItemMapping", dictDelKey))
                    {
                        return;
                    }
                }
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Line item deleted successfully!", false, null);
                this.BindGrid();
            }
            else
            {
                // Shown when no checkbox was ticked, since the field is then absent from the
                // request.
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Select one of the record to select.", false, null);
            }
            this.CloseDB();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Only validators in the "AddItem" group are checked; on failure the startup script
            // reopens the modal so the entries and error messages stay visible.
            Page.Validate("AddItem");
            if (!Page.IsValid)
            {
                ScriptManager.RegisterStartupScript(this, GetType(), "reopenModal", "$('#editModal').modal('show');", true);
                return;
            }

            // An empty hidden ID means a new row; otherwise it holds the ID of the row being
            // edited.
            string Id = hdnEditId.Value;
             glAdapter = new GLAdapter();
            Dictionary<string, object> dictInsert = new Dictionary<string, object>();

            this.OpenDB();

            // The header value is taken from the page's filter dropdown, so a saved item always
            // belongs to the header currently shown.
            dictInsert.Add("LineHeader", ddlLineHeader.SelectedValue.Trim());
            dictInsert.Add("LineItem", txtLineItemEntry.Text.Trim());
            dictInsert.Add("SortNo", txtSortNoEntry.Text.Trim());
            dictInsert.Add("SAPCode", ddlSAPAccount.SelectedValue.Trim());
            dictInsert.Add("MRI_MCST", ddlMCST.SelectedValue.Trim());
            dictInsert.Add("MRI_MCH", ddlMCH.SelectedValue.Trim());
            
            if (string.IsNullOrEmpty(Id))
            {
                // The insert path passes null as the last argument, while the update path passes
                // the edited row's own ID.
                bool isDuplicate = glAdapter.IsDuplicateLineItem(ref DbConn, ddlLineHeader.SelectedValue.Trim(), txtLineItemEntry.Text.Trim(), null);
                if (isDuplicate)
                {
                    string message = "Failed to add new line item. " + Environment.NewLine + "Combination of Line Header (" + ddlLineHeader.SelectedValue.Trim() + ") and Line Item (" + txtLineItemEntry.Text.Trim() + ") already exists!";

                    MsgBoxPayroll(Page, MessageIcon.Error, message, false, null);
                    this.CloseDB();
                    return;
                }
                dictInsert.Add("CreatedUserID", epayrollUserID);
                dictInsert.Add("CreatedDate", glAdapter.GetTodayDateTimeFormat());


                glAdapter.DoInsert(ref DbConn, true, dictInsert, "GL_EVVIRIO_LineItemMapping");
            }
            else
            {
                int IdTemp;
                // A non-numeric ID skips the update without a message, yet the grid is still
                // rebound and the modal hidden below.
                if (int.TryParse(Id, out IdTemp))
                {

                    bool isDuplicate = glAdapter.IsDuplicateLineItem(ref DbConn, ddlLineHeader.SelectedValue.Trim(), txtLineItemEntry.Text.Trim(), IdTemp.ToString());
                    if (isDuplicate)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Failed to add new line item." + Environment.NewLine + " Combination of Line Header (" + ddlLineHeader.SelectedValue.Trim() + ") and Line Item (" + txtLineItemEntry.Text.Trim() + ") already exists!", false, null);
                        this.CloseDB();
                        return;
                    }

                    dictInsert.Add("ChangedUserID", epayrollUserID);
                    dictInsert.Add("ChangedDate", glAdapter.GetTodayDateTimeFormat());

                    Dictionary<string, object> dictWhere = new Dictionary<string, object>();
                    dictWhere.Add("ID", IdTemp);
                    // The same dictionary serves as the SET values, now including the Changed
                    // fields, with the row matched by its numeric ID.
                    glAdapter.DoUpdate(ref DbConn, true, dictInsert, dictWhere, "GL_EVVIRIO_LineItemMapping");
                }
            }

            // The rebind must come before CloseDB because BindGrid reads through the open
            // connection.
            BindGrid();
            this.CloseDB();
            ScriptManager.RegisterStartupScript(this, GetType(), "hideModal", "$('#editModal').modal('hide');", true);
        }

        #endregion
    }
}
