/*
 * Keeps a list of global name/value pairs through PGlobalBALClient. LoadgvPGlobal binds the grid
 * from Session["tempexporttb"], loading from the service when that is null, and adds a hidden
 * placeholder row with key -1 when the table is empty; every handler checks for that key.
 * Button2_Click adds footer text to the session table only. Update and Delete write to the
 * service, then clear the session copy so the next bind rereads it. UserAccess runs after binding
 * because its button rules look at the grid's first key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PGlobalService;
using Lorrerex.Web;
namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class Global : EPayrollBasePage
    {
        PGlobal pglobal;
        PGlobalBALClient pglobalBAL;
        /// <summary>
        /// Scratch table that LoadPGlobal overwrites.
        /// </summary>
        DataTable dTable;

        /// <summary>
        /// Returns the first table of the service's global list.
        /// </summary>
        protected DataTable LoadPGlobal()
        {
            pglobalBAL = new PGlobalBALClient();
            dTable = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dTable = pglobalBAL.Load(accessToken).Tables[0];

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pglobalBAL = null;
            }
            return dTable;
        }
        /// <summary>
        /// Handler for the header checkbox: copies its state to every row's chkSelect. It assumes
        /// the header checkbox sits four parents below the GridView.
        /// </summary>
        protected void chkSelect_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkHeader = (CheckBox)sender;
            GridView theGrid = (GridView)chkHeader.Parent.Parent.Parent.Parent;
            for (int i = 0; i < theGrid.Rows.Count; i++)
            {
                CheckBox checkBox = ((CheckBox)theGrid.Rows[i].Cells[0].FindControl("chkSelect"));
                checkBox.Checked = chkHeader.Checked;

            }

        }
        private void LoadgvPGlobal()
        {
            DataTable dtData = new DataTable();
            // The loaded table object itself is stored in session, so later changes to dtData,
            // such as the placeholder row, are seen by the other handlers.
            if (Session["tempexporttb"] == null)
            {
                dtData = LoadPGlobal();
                Session["tempexporttb"] = dtData;
            }
            else
            {
                dtData = (DataTable)Session["tempexporttb"];
            }

            // An empty table gets a placeholder row (key -1, empty name and value) so the grid has
            // a row to bind. That row is hidden, and Delete, Update and Cancel are hidden because
            // there is nothing to act on.
            if (dtData.Rows.Count == 0)
            {
                btnDeleteGlobal.Visible = false;
                btnUpdateGlobal.Visible = false;
                btnCancel.Visible = false;
                dtData.Rows.Add(new object[] { -1, string.Empty, string.Empty });
                this.gvGlobal.DataSource = dtData;
                this.gvGlobal.DataBind();
                gvGlobal.Rows[0].Visible = false;
            }
            else
            {
                this.gvGlobal.DataSource = dtData;
                this.gvGlobal.DataBind();

                btnDeleteGlobal.Visible = true;
                btnUpdateGlobal.Visible = true;
                btnCancel.Visible = true;
            }
        }
        /// <summary>
        /// Add follows ALLOW_ADD on the row whose NODE_ID is '350006'. Delete and Update also need
        /// a non-empty grid whose first key is not the -1 placeholder. With no token or no matching
        /// row, visibility stays as LoadgvPGlobal set it.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '350006'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAdd.Visible = true;
                    }
                    else
                    {
                        btnAdd.Visible = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T" && gvGlobal.Rows.Count > 0 && Convert.ToInt32(gvGlobal.DataKeys[0].Value) != -1)
                    {
                        btnDeleteGlobal.Visible = true;
                    }
                    else
                    {
                        btnDeleteGlobal.Visible = false;
                    }
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T" && gvGlobal.Rows.Count > 0 && Convert.ToInt32(gvGlobal.DataKeys[0].Value) != -1)
                    {
                        btnUpdateGlobal.Visible = true;
                    }
                    else
                    {
                        btnUpdateGlobal.Visible = false;
                    }
                }
            }
        }

  
        protected void Page_Load(object sender, EventArgs e)
        {
            System.Web.UI.HtmlControls.HtmlAnchor node_350001_350006 = (System.Web.UI.HtmlControls.HtmlAnchor)Page.Master.FindControl("node_350001_350006");
            node_350001_350006.Attributes.Add("class", "nav-link active");

            if (!Page.IsPostBack)
            {
                // A first visit clears any session table left behind; CodeMapping uses the same
                // key.
                Session["tempexporttb"] = null;
                LoadgvPGlobal();
            }
            UserAccess();
        }


        protected void Page_Unload(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Saves each real row. Key -1 (the placeholder) is skipped, key 0 (added with Add) is
        /// inserted, and any other key updates the row with that PGID. Text is saved untrimmed. A
        /// visible footer is inserted too when either its name or its value is non-empty. The
        /// session copy is then dropped and the grid rebound from the service.
        /// </summary>
        protected void btnUpdateGlobal_Click(object sender, EventArgs e)
        {

            if (gvGlobal.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();

                pglobalBAL = new PGlobalBALClient();

                for (int i = 0; i < gvGlobal.Rows.Count; i++)
                {
                    if (Convert.ToInt32(gvGlobal.DataKeys[i].Value) != -1)
                    {
                        pglobal = new PGlobal();
                        pglobal.PGName = ((TextBox)gvGlobal.Rows[i].FindControl("txtPGName")).Text;
                        pglobal.PGValue = ((TextBox)gvGlobal.Rows[i].FindControl("txtPGValue")).Text;

                        if (Convert.ToInt32(gvGlobal.DataKeys[i].Value) != 0)
                        {
                            pglobal.PGID = Convert.ToInt32(gvGlobal.DataKeys[i].Value);

                            pglobalBAL.Update(pglobal, accessToken);
                        }
                        else
                        {

                            pglobalBAL.Insert(ref pglobal, accessToken);
                        }
                    }
                }
                if (gvGlobal.FooterRow.Visible)
                {
                    pglobal = new PGlobal();
                    pglobal.PGName = ((TextBox)gvGlobal.FooterRow.FindControl("txtPGName")).Text;
                    pglobal.PGValue = ((TextBox)gvGlobal.FooterRow.FindControl("txtPGValue")).Text;
                    if (!string.IsNullOrEmpty(pglobal.PGName) || !string.IsNullOrEmpty(pglobal.PGValue))
                    {
                        pglobalBAL.Insert(ref pglobal, accessToken);
                    }
                }
                Lorrerex.WebUtil.MsgBox.SaveSuccess(this.Page);

                Session["tempexporttb"] = null;
                LoadgvPGlobal();
            }
        }


        /// <summary>
        /// Deletes each checked row by PGID, then clears the session copy and rebinds. deleted
        /// picks between the two prompts.
        /// </summary>
        protected void btnDeleteGlobal_Click(object sender, EventArgs e)
        {
            bool deleted = false;
            if (gvGlobal.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();

                pglobalBAL = new PGlobalBALClient();

                for (int i = 0; i < gvGlobal.Rows.Count; i++)
                {
                    if (((CheckBox)gvGlobal.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        pglobal = new PGlobal();
                        pglobal.PGID = Convert.ToInt32(gvGlobal.DataKeys[i].Value);

                        pglobalBAL.Delete(pglobal, accessToken);
                        deleted = true;
                    }
                }
                Session["tempexporttb"] = null;
                LoadgvPGlobal();
            }

            if (!deleted)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "No Row Selected");
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Row Deleted");
            }
        }

        /// <summary>
        /// Cancel drops the session table, so unsaved rows disappear on the reload.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Session["tempexporttb"] = null;
            LoadgvPGlobal();
        }
        /// <summary>
        /// The first click only shows the footer and Update. Later clicks copy the footer text into
        /// a new row with key 0 in the session table and remove the -1 placeholder when it is the
        /// first row. An empty list therefore becomes one pending row, not two.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e)
        {

            if (gvGlobal.FooterRow.Visible)
            {

                DataTable dtData = (DataTable)Session["tempexporttb"];
                DataRow drTemp = dtData.NewRow();

                drTemp[0] = 0;
                drTemp[1] = ((TextBox)gvGlobal.FooterRow.FindControl("txtPGName")).Text;
                drTemp[2] = ((TextBox)gvGlobal.FooterRow.FindControl("txtPGValue")).Text;

                if (Convert.ToInt32(dtData.Rows[0][0]) == -1)
                {
                    dtData.Rows.RemoveAt(0);
                }

                dtData.Rows.Add(drTemp);
                Session["tempexporttb"] = dtData;

                LoadgvPGlobal();

            }

            this.btnUpdateGlobal.Visible = true;
            this.gvGlobal.FooterRow.Visible = true;
        }

    }
}
