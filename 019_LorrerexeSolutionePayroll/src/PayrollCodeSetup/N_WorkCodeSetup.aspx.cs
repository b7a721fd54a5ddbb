/*
 * A Web Forms page for keeping work codes, each a year, code, description and whole-number value.
 * It loads every code through WorkCodeBALClient with the caller's access token, keeps the list in
 * session under "vs_grid_data", binds it to gvYrCode and then greys out grid columns the user's
 * permissions forbid. One form panel (divAddNew) serves both adding and editing:
 * btnAddNew.CommandArgument set to "AddNew" means insert, anything else means update. For an
 * update, hidden fields carry the selected row's ID, year and code across postbacks. Duplicates
 * are checked by the service before any insert, and before an update only when year or code
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.WorkCodeService;
namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_WorkCodeSetup : EPayrollBasePage
    {
        SetupAdapter adtSetup = new SetupAdapter();
        private AUDIT auditmain;
        string sYear = string.Empty;
        DataTable dt = null;
        DataView dv = null;
        DataRow dr = null;
        int id = 0;
        string epayrollUserID = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = string.Empty;
        string userID = string.Empty;
        /// <summary>
        /// Session key for the cached list; GetAllYRCode and the save and delete handlers write the
        /// same literal string.
        /// </summary>
        string m_list_session = "vs_grid_data";

        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Page fields do not survive postbacks, so the token is fetched again on every request
            // before any click handler uses it.
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                GetAllYRCode();
                hfID.Value = "";
                txtYear.Text = sYear;
            }
            // Page_Load runs before the click handlers, so the form panel starts hidden on each
            // postback and a handler reopens it when it must stay open.
            divAddNew.Visible = false;
            btnSaveAndAddAnother.Visible = true;
            LoadValidationDialog(350, false);
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            adtSetup = null;
            CloseDB();
        }

        /// <summary>
        /// Applies add, edit and delete rights from the session token's access table for one node.
        /// It loops over the grid rows that exist now, so it must run after DataBind; GetAllYRCode
        /// calls it at its end.
        /// </summary>
        private void UserAccess()
        {
            DataTable DT = null;
            // With no token in session, or no row for the node, every control keeps its markup
            // state.
            if (Session["EPayrollToken"] != null)
            {
                DT = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView DV = new System.Data.DataView(DT);
                DV.RowFilter = "NODE_ID = '2070'";

                if (DV != null && DV.Count > 0)
                {
                    // Only the exact value "T" grants a right; any other value denies it.
                    if (DV[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Enabled = true;
                    }
                    else
                    {
                        btnAddNew.Enabled = false;
                    }

                    if (DV[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        // Column 1 holds the delete control and is gated by ALLOW_DELETE.
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[1].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[1].Enabled = false;
                            gvYrCode.Rows[i].Cells[1].ToolTip = "Access Denied";
                            gvYrCode.Rows[i].Cells[1].BackColor = System.Drawing.Color.Gray;
                        }
                    }

                    if (DV[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        // Column 0 holds the edit control and is gated by ALLOW_EDIT.
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[0].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvYrCode.Rows.Count; i++)
                        {
                            gvYrCode.Rows[i].Cells[0].Enabled = false;
                            gvYrCode.Rows[i].Cells[0].ToolTip = "Access Denied";
                            gvYrCode.Rows[i].Cells[0].BackColor = System.Drawing.Color.Gray;
                        }
                    }
                }
            }
        }

        private void AuditTrailInsert()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Insert rows carry no key column or key value, only the new field values.
            auditmain.Add("YRCODE", "YRCODE", "STRING", "", "", "", this.txtYear.Text.ToString());
            auditmain.Add("YRCODE", "CODE", "STRING", "", "", "", this.txtCode.Text.ToString());
            auditmain.Add("YRCODE", "DESCR", "STRING", "", "", "", this.txtDescription.Text.ToString());
            auditmain.Add("YRCODE", "VALUE", "STRING", "", "", "", this.txtValue.Text.ToString());
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }

        private void AuditTrailUpdate(int id)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Update rows are keyed by the record ID, so each field's change is tied to that
            // record.
            auditmain.Add("YRCODE", "YRCODE", "STRING", "ID", id.ToString(), "STRING", this.txtYear.Text.ToString());
            auditmain.Add("YRCODE", "CODE", "STRING", "ID", id.ToString(), "STRING", this.txtCode.Text.ToString());
            auditmain.Add("YRCODE", "DESCR", "STRING", "ID", id.ToString(), "STRING", this.txtDescription.Text.ToString());
            auditmain.Add("YRCODE", "VALUE", "STRING", "ID", id.ToString(), "STRING", this.txtValue.Text.ToString());
            auditmain.Generate(epayrollUserID, DateTime.Now, "", sPeriod, sCycle, "");
            auditmain = null;
        }

        private void AuditTrailDelete(string code, string yrcode)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("YRCODE", "YRCODE", "Delete" + code + "," + yrcode, "", epayrollUserID, DateTime.Now, "", "DELETE", "DELETE-WORK CODE SETUP", "", sPeriod, sCycle);
            auditmain = null;
        }

        /// <summary>
        /// Reloads from the service when the session entry has been cleared, for example after a
        /// delete or a save-and-add-another. That reload also rebinds the grid.
        /// </summary>
        public List<WorkCode> Session_ObjectList
        {
            get
            {
                if (Session[m_list_session] == null) { GetAllYRCode(); }
                return (List<WorkCode>)Session[m_list_session];
            }
        }
        protected void GetAllYRCode()
        {

           WorkCodeBALClient wcBLL = new WorkCodeBALClient();
            List<WorkCode> wcObj_List = new List<WorkCode>();
            wcObj_List = wcBLL.LoadAllWorkCode(accesstoken);

            // Replaces the cached list on every load, so edits made by other users appear on the
            // next reload.
            Session["vs_grid_data"] = wcObj_List;
            DataTable dtUnite = wcObj_List.ToTable();
            if (dtUnite != null)
            {
                gvYrCode.DataSource = dtUnite;
                gvYrCode.DataBind();
            }

            UserAccess();
        }

        protected void GetOneYRCode(int ID)
        {

            WorkCode TYPE_Obj = new WorkCode();
            // Looks in the cached list, not the service. If no item has this ID the form keeps
            // whatever it already held.
            TYPE_Obj = Session_ObjectList.Find(x => x.ID == ID);
            if (TYPE_Obj != null)
            {
                txtYear.Text = TYPE_Obj.YRCODE;
                txtCode.Text = TYPE_Obj.CODE;
                txtDescription.Text = TYPE_Obj.DESCR;
                txtValue.Text = TYPE_Obj.VALUE.ToString();

            }
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            btnAddNew.CommandArgument = "AddNew";
            divAddNew.Visible = true;
            divUpdate.Visible = false;
            btnSaveAndAddAnother.Visible = true;

        }

        /// <summary>
        /// Copies the form values onto the passed object before the service check; callers have
        /// already set the same values. A blank value becomes 0, and non-numeric text makes
        /// Convert.ToInt32 throw.
        /// </summary>
        protected bool CheckDuplicate(WorkCodeBALClient wcBAL,WorkCode obj)
        {
            obj.YRCODE = txtYear.Text;
            obj.CODE = txtCode.Text;
            obj.DESCR = txtDescription.Text;
            obj.VALUE = string.IsNullOrEmpty(txtValue.Text) ? 0 : Convert.ToInt32(txtValue.Text); ;

            return wcBAL.IsDuplicate(obj, accesstoken);
        }

        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            WorkCodeBALClient wcBAL = new WorkCodeBALClient();
            WorkCode wcObj = new WorkCode();
            wcObj.YRCODE = txtYear.Text;
            wcObj.CODE = txtCode.Text;
            wcObj.DESCR = txtDescription.Text;
            wcObj.VALUE = string.IsNullOrEmpty(txtValue.Text) ? 0 : Convert.ToInt32(txtValue.Text);
            wcObj.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            wcObj.Cycle.Code= Lorrerex.WebUtil.LoginSession.Cycle;

            // "AddNew" is set only by the Add New button. Selecting a grid row leaves it empty, so
            // the save becomes an update.
            if (btnAddNew.CommandArgument == "AddNew")
            {
                bool isDuplicate = CheckDuplicate(wcBAL, wcObj);
                
                if (isDuplicate)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate YR Code. Please check YEAR & CODE.", false);
                    divAddNew.Visible = true;
                    divUpdate.Visible = false;
                    return;
                }
                else
                {
                    wcBAL.Insert(wcObj, accesstoken);
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }
            else
            {
                // Trimmed, case-insensitive comparison against the selected row's original key. A
                // stored code "OT" and typed " ot " count as unchanged, so no duplicate check runs
                // and the record cannot clash with itself.
                if ((hfCODE.Value.Trim().ToUpper() != txtCode.Text.Trim().ToUpper()) || (hfYear.Value.ToUpper().Trim() != txtYear.Text.Trim().ToUpper()))
                {
                    bool isDuplicate = CheckDuplicate(wcBAL, wcObj);
                    if (isDuplicate)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate YR Code. Please check YEAR & CODE.", false);
                        divAddNew.Visible = true;
                        divUpdate.Visible = false;
                        // This button stays hidden on failure, so the form remains in edit mode.
                        btnSaveAndAddAnother.Visible = false;
                        return;
                    }

                }
                char[] charstoTrim = { ',' };
                // Trailing or leading commas are stripped from the hidden ID, so "15," becomes 15.
                // A row must have been selected: an empty value makes the conversion throw.
                id = Convert.ToInt32(hfID.Value.Trim(charstoTrim));
                wcObj.ID = id;
                wcBAL.Update(wcObj, accesstoken);
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            // The grid and cache are reloaded after either path, then the mode is reset and the
            // form closed.
            GetAllYRCode();
            btnAddNew.CommandArgument = "";
            Clear(false);
        }


        /// <summary>
        /// Resets the form fields and hidden ID. True keeps the form open for another entry; false
        /// closes it and shows the list panel.
        /// </summary>
        protected void Clear(bool b)
        {
            txtYear.Text = sYear;
            txtCode.Text = "";
            txtDescription.Text = "";
            txtValue.Text = "";
            divAddNew.Visible = b;
            divUpdate.Visible = !b;
            hfID.Value = "";
        }

        /// <summary>
        /// Always inserts, whatever the current mode. The row-selection handler hides this button,
        /// so it is only reachable while adding.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {

            try
            {
                WorkCodeBALClient wcBAL = new WorkCodeBALClient();
                WorkCode wcObj = new WorkCode();
                wcObj.YRCODE = txtYear.Text;
                wcObj.CODE = txtCode.Text;
                wcObj.DESCR = txtDescription.Text;
                wcObj.VALUE = string.IsNullOrEmpty(txtValue.Text) ? 0 : Convert.ToInt32(txtValue.Text);
                wcObj.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                wcObj.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;

                bool isDuplicate = CheckDuplicate(wcBAL, wcObj);
                if (isDuplicate)
                {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate YR Code. Please check YEAR & CODE.", false);
                        divAddNew.Visible = true;
                        divUpdate.Visible = false;
                        btnSaveAndAddAnother.Visible = false;
                        return;
                }
                // Clears the cache so the next read of Session_ObjectList fetches the list
                // including this insert. The grid itself is not rebound here.
                Session["vs_grid_data"] = null;
              
                wcBAL.Insert(wcObj, accesstoken);
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

                // Keeps the form open and empty for the next entry.
                Clear(true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Leaves add mode, closes the form and rebinds the grid, which also reapplies permissions.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            btnAddNew.CommandArgument = "";
            Clear(false);
            GetAllYRCode();
        }

        protected void gvYrCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The grid's DataKeys must include ID, YRCODE, CODE and ROWID, or these lookups fail.
            id = Extensions.ToInt(gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["ID"]);
            // The original year and code are kept so that a later save can tell whether the key
            // changed.
            hfYear.Value = gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["YRCODE"].ToString().Trim();
            hfCODE.Value= gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["CODE"].ToString().Trim();
            long iRowID = Convert.ToInt64(gvYrCode.DataKeys[gvYrCode.SelectedIndex].Values["ROWID"]);
            GetOneYRCode(id);
            hfID.Value = id.ToString();
            divUpdate.Visible = false;
            divAddNew.Visible = true;
            // Hidden while editing so that the only save path is an update.
            btnSaveAndAddAnother.Visible = false;
        }

        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button BT = sender as Button;
            // The delete button sits inside a grid row, so its naming container gives the row
            // index for the key lookup.
            GridViewRow grdRow = (GridViewRow)BT.NamingContainer;
            id = Convert.ToInt32(gvYrCode.DataKeys[grdRow.RowIndex].Values["ID"]);

            WorkCodeBALClient wcBAL = new WorkCodeBALClient();
            WorkCode wcObj = new WorkCode();
            wcObj.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            wcObj.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
            // The code and year are sent along with the ID, together with the login period and
            // cycle.
            wcObj.CODE = gvYrCode.DataKeys[grdRow.RowIndex].Values["CODE"].ToString();
            wcObj.YRCODE = gvYrCode.DataKeys[grdRow.RowIndex].Values["YRCODE"].ToString();
            try
            {
                wcObj.ID = id;
                wcBAL.Delete(wcObj, accesstoken);
                // Cleared before the reload so no stale list is served; GetAllYRCode then stores
                // the fresh list.
                Session["vs_grid_data"] = null;

                GetAllYRCode();
                Clear(false);
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
