/*
 * Lets a user maintain header rows and their detail rows in two linked grids, loading each through
 * its service client and caching the bound tables in session under "tempexporttb" (headers) and
 * "tempexporttb2" (details of the selected header). Rows added on the page stay in those session
 * tables with key 0 until an update button saves them. Rows that already exist are updated
 * instead. An empty table gets a hidden placeholder row keyed -1, and that key is skipped wherever
 * rows are saved or permissions are checked. Page_Load clears both caches on first load, and
 * UserAccess sets button visibility from the user's rights after every rebind.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.PHeaderService;
using Lorrerex.eSolution.ePayroll.PDetailService;
using Lorrerex.eSolution.ePayroll.TConditionService;
using Lorrerex.eSolution.ePayroll.PLogicService;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class Scheduler : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        private PHeaderBALClient pheaderBAL;
        /// <summary>
        /// Each Load method reassigns and returns this shared table, so callers keep the returned
        /// reference rather than reading the field afterwards.
        /// </summary>
        private DataTable dTable;
        private PDetailBALClient pdetailBAL;
        private TConditionBALClient tconditionBAL;
        private PLogicBALClient plogicBAL;
        /// <summary>
        /// Scratch business objects, rebuilt for each row inside the save and delete loops and
        /// handed to the service clients.
        /// </summary>
        private BO.PHeader pheader;
        private BO.PDetail pdetail;
        /// <summary>
        /// Returns the logic list ordered by PLName. LoadgvPheader takes the first row's PLID as
        /// the placeholder's value, so with this sort that is the alphabetically first logic.
        /// </summary>
        protected DataTable LoadPLogic()
        {
            plogicBAL = new PLogicBALClient();
            dTable = new DataTable();

            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();

                dTable = plogicBAL.Load(accessToken).Tables[0];
                // The sort only affects the view, so ToTable below is what turns it into a table
                // whose Rows are actually in name order.
                dTable.DefaultView.Sort = "PLName ASC";
                dTable = dTable.DefaultView.ToTable();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The client reference is dropped whether the load succeeded or threw, and the
                // next call creates a new client.
                plogicBAL = null;
            }
            return dTable;
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Returns the first table of the condition service's result. LoadgvPDetail uses its first
        /// TCID as the placeholder row's condition.
        /// </summary>
        protected DataTable LoadCondition()
        {
            tconditionBAL = new TConditionBALClient();
            dTable = new DataTable();

            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();

                dTable = tconditionBAL.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                tconditionBAL = null;
            }
            return dTable;
        }

        /// <summary>
        /// Only PHID is set on the header passed in by LoadgvPDetail, so the service filters
        /// details by that id alone.
        /// </summary>
        private DataTable LoadPDetail(Lorrerex.eSolution.ePayroll.BO.PHeader pheader)
        {
            pdetailBAL = new PDetailBALClient();
            dTable = new DataTable();

            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();

                dTable = pdetailBAL.LoadbyPHeader(pheader, accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pdetailBAL = null;
            }
            return dTable;
        }

        private DataTable LoadPHeader()
        {
            pheaderBAL = new PHeaderBALClient();
            dTable = new DataTable();

            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();

                dTable = pheaderBAL.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pheaderBAL = null;
            }
            return dTable;
        }

        /// <summary>
        /// Binds the header grid from the session cache, fetching from the service only when the
        /// cache is empty. Any code that changes headers nulls the cache first to force a fresh
        /// read.
        /// </summary>
        private void LoadgvPheader()
        {
            DataTable tempTB = new DataTable();

            if (Session["tempexporttb"] == null)
            {
                tempTB = LoadPHeader();
                Session["tempexporttb"] = tempTB;
            }
            else
            {
                tempTB = (DataTable)Session["tempexporttb"];
            }

            // With no data the grid would produce no footer row, and btnAddPH_Click reads that
            // footer. A hidden dummy row keyed -1 keeps the footer available. It is added to the
            // cached table itself, so it stays in session until btnAddPH_Click removes it.
            if (tempTB.Rows.Count == 0)
            {
                // Values are positional and must follow the loaded table's column order: id, name,
                // file name, logic id, run flag, automated flag. btnAddPH_Click fills a row in the
                // same order.
                tempTB.Rows.Add(-1, string.Empty, string.Empty, LoadPLogic().Rows[0]["PLID"], false, false);

                gvPHeader.DataSource = tempTB;
                gvPHeader.DataBind();

                gvPHeader.Rows[0].Visible = false;

                btnDeletePH.Visible = false;
                btnUpdatePH.Visible = false;
                btnCancelPH.Visible = false;
            }
            else
            {
                gvPHeader.DataSource = tempTB;
                gvPHeader.DataBind();

                btnDeletePH.Visible = true;
                btnUpdatePH.Visible = true;
                btnCancelPH.Visible = true;

                UserAccess();
            }

            // With no header selected there are no details to show, so the detail grid is emptied
            // and its footer area hidden.
            if (gvPHeader.SelectedDataKey == null)
            {
                gvPdetail.DataSource = null;
                gvPdetail.DataBind();

                divFooter.Visible = false;
            }
        }

        /// <summary>
        /// Needs a selected header row, because SelectedDataKey is read without a null check. The
        /// detail cache holds only that header's rows, which is why selecting another header clears
        /// it first.
        /// </summary>
        private void LoadgvPDetail()
        {
            DataTable tempTB = new DataTable();
            pheader = new BO.PHeader();

            pheader.PHID = Convert.ToInt32(gvPHeader.SelectedDataKey.Value);

            if (Session["tempexporttb2"] == null)
            {
                tempTB = LoadPDetail(pheader);
                Session["tempexporttb2"] = tempTB;
            }
            else
            {
                tempTB = (DataTable)Session["tempexporttb2"];
            }

            if (tempTB.Rows.Count == 0)
            {
                // Placeholder column order is id, header id, condition id, external table name,
                // run flag, automated flag. This matches the row built in btnAddPD_Click.
                tempTB.Rows.Add(-1, pheader.PHID, LoadCondition().Rows[0]["TCID"], string.Empty, false, false);

                gvPdetail.DataSource = tempTB;
                gvPdetail.DataBind();

                gvPdetail.Rows[0].Visible = false;

                btnDeletePD.Visible = false;
                btnUpdatePD.Visible = false;
                btnCancelPD.Visible = false;
            }
            else
            {
                gvPdetail.DataSource = tempTB;
                gvPdetail.DataBind();

                btnDeletePD.Visible = true;
                btnUpdatePD.Visible = true;
                btnCancelPD.Visible = true;

                UserAccess();
            }
        }

        /// <summary>
        /// Reads the rights row for node 350003, the same node whose menu link Page_Load
        /// highlights, and uses only the first matching row. If there is no token or no matching
        /// row, button visibility is left as it was.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtUserAccess);
                dvUserAccess.RowFilter = "NODE_ID = '350003'";

                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddPH.Visible = true;

                        // The detail add button is changed only while a header is selected, so it
                        // keeps its prior state otherwise.
                        if (gvPHeader.SelectedIndex >= 0)
                        {
                            btnAddPD.Visible = true;
                        }
                    }
                    else
                    {
                        btnAddPH.Visible = false;

                        if (gvPHeader.SelectedIndex >= 0)
                        {
                            btnAddPD.Visible = false;
                        }
                    }

                    // Delete and update stay hidden while the grid's first key is -1, meaning it
                    // shows only the placeholder, even if the user holds the right.
                    if (dvUserAccess[0]["ALLOW_DELETE"].ToString() == "T" && gvPHeader.Rows.Count > 0 && Convert.ToInt32(gvPHeader.DataKeys[0].Value) != -1)
                    {
                        btnDeletePH.Visible = true;
                    }
                    else
                    {
                        btnDeletePH.Visible = false;
                    }

                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T" && gvPHeader.Rows.Count > 0 && Convert.ToInt32(gvPHeader.DataKeys[0].Value) != -1)
                    {
                        btnUpdatePH.Visible = true;
                    }
                    else
                    {
                        btnUpdatePH.Visible = false;
                    }

                    if (dvUserAccess[0]["ALLOW_DELETE"].ToString() == "T" && gvPdetail.Rows.Count > 0 && Convert.ToInt32(gvPdetail.DataKeys[0].Value) != -1)
                    {
                        btnDeletePD.Visible = true;
                    }
                    else
                    {
                        btnDeletePD.Visible = false;
                    }

                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T" && gvPdetail.Rows.Count > 0 && Convert.ToInt32(gvPdetail.DataKeys[0].Value) != -1)
                    {
                        btnUpdatePD.Visible = true;
                    }
                    else
                    {
                        btnUpdatePD.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every request before the button handlers. Permissions are reapplied on postbacks
        /// too, and the handlers then adjust visibility again after they rebind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            System.Web.UI.HtmlControls.HtmlAnchor hm = (System.Web.UI.HtmlControls.HtmlAnchor)Master.FindControl("node_350001_350003");
            hm.Attributes.Add("class", "nav-link active");

            // On the first visit both caches are emptied so that stale session tables from an
            // earlier visit are not shown.
            if (!Page.IsPostBack)
            {
                //You want to throw away the data in session for the current page, 
                //and let it re-retrieve the data from the underlying data layer.
                Session["tempexporttb"] = null;
                Session["tempexporttb2"] = null;

                LoadgvPheader();
            }
            UserAccess();
        }

        /// <summary>
        /// Loads the newly selected header's details. Every other row's Button1 is set back to
        /// Select, so only the selected row's button acts as Hide.
        /// </summary>
        protected void gvPHeader_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadgvPDetail();

            for (int i = 0; i < gvPHeader.Rows.Count; i++)
            {
                if (i != gvPHeader.SelectedIndex)
                {
                    Button btnSelect = (Button)gvPHeader.Rows[i].FindControl("Button1");
                    btnSelect.CommandName = "Select";
                }
            }
        }

        /// <summary>
        /// A row button toggles between selecting its header and collapsing it again.
        /// </summary>
        protected void gvPHeader_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Because the command name is Select, the grid then raises SelectedIndexChanged on its
            // own. The detail cache is cleared here first so that handler fetches the new header's
            // details.
            if (e.CommandName == "Select")
            {
                //You want to throw away the data in session for the current page, 
                //and let it re-retrieve the data from the underlying data layer.
                Session["tempexporttb2"] = null;

                Button lnkbtn = (Button)e.CommandSource;
                gvPHeader.SelectedIndex = ((GridViewRow)lnkbtn.NamingContainer).RowIndex;
                // Renaming the clicked button makes the next click on this row take the Hide
                // branch.
                lnkbtn.CommandName = "Hide";

                divFooter.Visible = true;
            }
            else if (e.CommandName == "Hide")
            {
                Button btnSelect = (Button)e.CommandSource;

                // Deselecting and unbinding the details returns the page to the no-header state
                // that LoadgvPheader also sets up.
                gvPHeader.SelectedIndex = -1;
                gvPdetail.DataSource = null;
                gvPdetail.DataBind();

                divFooter.Visible = false;

                btnSelect.CommandName = "Select";
            }
        }

        /// <summary>
        /// Calls Delete once per checked header row, then clears the selection and reloads headers
        /// from the service. The message shown depends only on whether any row was checked.
        /// </summary>
        protected void btnDeletePH_Click(object sender, EventArgs e)
        {
            bool isDeleted = false;

            if (gvPHeader.Rows.Count > 0)
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
                pheaderBAL = new PHeaderBALClient();

                for (int i = 0; i < gvPHeader.Rows.Count; i++)
                {
                    if (((CheckBox)gvPHeader.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        pheader = new BO.PHeader();
                        pheader.PHID = Convert.ToInt32(gvPHeader.DataKeys[i].Value);
                        pheader.PHName = ((TextBox)gvPHeader.Rows[i].FindControl("txtPHName")).Text;

                        pheaderBAL.Delete(pheader, accessToken);
                        isDeleted = true;
                    }
                }

                //Reset Selection upon delete
                gvPHeader.SelectedIndex = -1;

                Session["tempexporttb"] = null;
                LoadgvPheader();
            }

            if (!isDeleted)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Row Selected.");
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Row Deleted.");
            }
        }

        /// <summary>
        /// Saves every header row: a key of -1 (placeholder) is skipped, a key of 0 (added on the
        /// page, not yet saved) is inserted, and any other key is updated. For example, keys 7 and
        /// 0 give Update for PHID 7 and Insert for the new row.
        /// </summary>
        protected void btnUpdatePH_Click(object sender, EventArgs e)
        {
            if (gvPHeader.Rows.Count > 0)
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
                pheaderBAL = new PHeaderBALClient();

                for (int i = 0; i < gvPHeader.Rows.Count; i++)
                {
                    if (Convert.ToInt32(gvPHeader.DataKeys[i].Value) != -1)
                    {
                        pheader = new BO.PHeader();
                        pheader.PHName = ((TextBox)gvPHeader.Rows[i].FindControl("txtPHName")).Text;
                        pheader.PHFileName = ((TextBox)gvPHeader.Rows[i].FindControl("txtPHFileName")).Text;
                        pheader.PLogic.PLID = int.Parse(((DropDownList)gvPHeader.Rows[i].FindControl("ddlPLogic")).SelectedValue);
                        pheader.PLogic.PLName = ((DropDownList)gvPHeader.Rows[i].FindControl("ddlPLogic")).SelectedItem.Text;
                        pheader.PHRun = ((CheckBox)gvPHeader.Rows[i].FindControl("chkPHRun")).Checked;
                        pheader.PHAutomated = ((CheckBox)gvPHeader.Rows[i].FindControl("chkPHAutomated")).Checked;

                        if (Convert.ToInt32(gvPHeader.DataKeys[i].Value) != 0)
                        {
                            pheader.PHID = Convert.ToInt32(gvPHeader.DataKeys[i].Value);
                            pheaderBAL.Update(pheader, accessToken);
                        }
                        else
                        {
                            pheaderBAL.Insert(ref pheader, accessToken);
                        }
                    }
                }

                // A footer that is still open holds an entry not yet moved into the session table,
                // so it is inserted directly as well.
                if (gvPHeader.FooterRow.Visible)
                {
                    pheader = new BO.PHeader();
                    pheader.PHName = ((TextBox)gvPHeader.FooterRow.FindControl("txtPHName")).Text;
                    pheader.PHFileName = ((TextBox)gvPHeader.FooterRow.FindControl("txtPHFileName")).Text;
                    pheader.PLogic.PLID = int.Parse(((DropDownList)gvPHeader.FooterRow.FindControl("ddlPLogic")).SelectedValue);
                    pheader.PLogic.PLName = ((DropDownList)gvPHeader.FooterRow.FindControl("ddlPLogic")).SelectedItem.Text;
                    pheader.PHRun = ((CheckBox)gvPHeader.FooterRow.FindControl("chkPHRun")).Checked;
                    pheader.PHAutomated = ((CheckBox)gvPHeader.FooterRow.FindControl("chkPHAutomated")).Checked;

                    pheaderBAL.Insert(ref pheader, accessToken);
                }

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

                // Clearing the cache discards the key-0 session rows, which were just inserted, so
                // the reload shows them with their real ids.
                Session["tempexporttb"] = null;
                LoadgvPheader();
            }
        }

        /// <summary>
        /// Saves the selected header's detail rows with the same rules as the header save: -1 is
        /// skipped, 0 is inserted, and any other key is updated. The footer entry is inserted as
        /// well when it is open.
        /// </summary>
        protected void btnUpdatePD_Click(object sender, EventArgs e)
        {
            if (gvPdetail.Rows.Count > 0)
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
                int intPHID = -1;

                // A selected header keyed 0 exists only in session, so it is inserted first. The
                // ref call fills in its new PHID, and the details are then attached to that id.
                if (Convert.ToInt32(gvPHeader.SelectedDataKey.Value) == 0)
                {
                    //For new export header to inser
                    pheaderBAL = new PHeaderBALClient();
                    pheader = new BO.PHeader();
                    pheader.PHName = ((TextBox)gvPHeader.SelectedRow.FindControl("txtPHName")).Text;
                    pheader.PHFileName = ((TextBox)gvPHeader.SelectedRow.FindControl("txtPHFileName")).Text;
                    pheader.PLogic.PLID = int.Parse(((DropDownList)gvPHeader.SelectedRow.FindControl("ddlPLogic")).SelectedValue);
                    pheader.PHRun = ((CheckBox)gvPHeader.SelectedRow.FindControl("chkPHRun")).Checked;
                    pheader.PHAutomated = ((CheckBox)gvPHeader.SelectedRow.FindControl("chkPHAutomated")).Checked;

                    pheaderBAL.Insert(ref pheader, accessToken);

                    intPHID = pheader.PHID;
                }
                else
                {
                    intPHID = Convert.ToInt32(gvPHeader.SelectedDataKey.Value);
                }

                pdetailBAL = new PDetailBALClient();

                for (int i = 0; i < gvPdetail.Rows.Count; i++)
                {
                    if (Convert.ToInt32(gvPdetail.DataKeys[i].Value) != -1)
                    {
                        pdetail = new BO.PDetail();
                        pdetail.PHeader.PHID = intPHID;
                        pdetail.PDExternalTableName = ((TextBox)gvPdetail.Rows[i].FindControl("txtPDExternalTableName")).Text;
                        pdetail.TCondition.TCID = int.Parse(((DropDownList)gvPdetail.Rows[i].FindControl("ddlTCondition")).SelectedValue);
                        pdetail.TCondition.TCName = ((DropDownList)gvPdetail.Rows[i].FindControl("ddlTCondition")).SelectedItem.Text;
                        pdetail.PDRun = ((CheckBox)gvPdetail.Rows[i].FindControl("chkPDRun")).Checked;
                        pdetail.PDAutomated = ((CheckBox)gvPdetail.Rows[i].FindControl("chkPDAutomated")).Checked;

                        if (Convert.ToInt32(gvPdetail.DataKeys[i].Value) != 0)
                        {
                            pdetail.PDID = Convert.ToInt32(gvPdetail.DataKeys[i].Value);
                            pdetailBAL.Update(pdetail, accessToken);
                        }
                        else
                        {
                            pdetailBAL.Insert(ref pdetail, accessToken);
                        }
                    }
                }

                if (gvPdetail.FooterRow.Visible)
                {
                    pdetail = new BO.PDetail();
                    pdetail.PHeader.PHID = intPHID;
                    pdetail.PDExternalTableName = ((TextBox)gvPdetail.FooterRow.FindControl("txtPDExternalTableName")).Text;
                    pdetail.TCondition.TCID = int.Parse(((DropDownList)gvPdetail.FooterRow.FindControl("ddlTCondition")).SelectedValue);
                    pdetail.TCondition.TCName = ((DropDownList)gvPdetail.FooterRow.FindControl("ddlTCondition")).SelectedItem.Text;
                    pdetail.PDRun = ((CheckBox)gvPdetail.FooterRow.FindControl("chkPDRun")).Checked;
                    pdetail.PDAutomated = ((CheckBox)gvPdetail.FooterRow.FindControl("chkPDAutomated")).Checked;

                    pdetailBAL.Insert(ref pdetail, accessToken);
                }

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

                // After a new header was inserted, headers are reloaded from the service and the
                // row whose key equals the new PHID is selected again. LoadgvPDetail below then
                // reads that row's key instead of 0.
                if (Convert.ToInt32(gvPHeader.SelectedDataKey.Value) == 0)
                {
                    Session["tempexporttb"] = null;
                    LoadgvPheader();

                    for (int ctr = 0; ctr < gvPHeader.Rows.Count; ctr++)
                    {
                        if (Convert.ToInt32(gvPHeader.DataKeys[ctr].Value) == intPHID)
                        {
                            gvPHeader.SelectedIndex = ctr;
                        }
                    }
                }
                
                // The detail cache is dropped so the reload shows saved rows with their
                // service-assigned ids.
                Session["tempexporttb2"] = null;
                LoadgvPDetail();
            }
        }

        /// <summary>
        /// Deletes each checked detail by PDID alone, then reloads the selected header's details
        /// from the service.
        /// </summary>
        protected void btnDeletePD_Click(object sender, EventArgs e)
        {
            bool isDeleted = false;

            if (gvPdetail.Rows.Count > 0)
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken = GetAccessToken();
                pdetailBAL = new PDetailBALClient();

                for (int i = 0; i < gvPdetail.Rows.Count; i++)
                {
                    if (((CheckBox)gvPdetail.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        pdetail = new BO.PDetail();
                        pdetail.PDID = Convert.ToInt32(gvPdetail.DataKeys[i].Value);

                        pdetailBAL.Delete(pdetail, accessToken);
                        isDeleted = true;
                    }
                }

                Session["tempexporttb2"] = null;
                LoadgvPDetail();
            }

            if (!isDeleted)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Row Selected.");
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Success, "Row Deleted.");
            }
        }

        /// <summary>
        /// Header checkbox handler shared by both grids. Walking four parents up from the checkbox
        /// (cell, row, row container, grid) finds whichever grid raised it, and every row's
        /// checkbox is set to match.
        /// </summary>
        protected void chkSelect_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)(sender);
            GridView grid = (GridView)(chk.Parent.Parent.Parent.Parent);

            for (int ctr = 0; ctr < grid.Rows.Count; ctr++)
            {
                CheckBox cb = (CheckBox)(grid.Rows[ctr].Cells[0].FindControl("chkSelect"));
                cb.Checked = chk.Checked;
            }
        }

        /// <summary>
        /// Discards unsaved header rows added on the page by dropping the cache and rereading from
        /// the service.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Session["tempexporttb"] = null;
            LoadgvPheader();
        }

        /// <summary>
        /// Detail-grid counterpart of btnCancel_Click. It needs a selected header, as LoadgvPDetail
        /// reads its key.
        /// </summary>
        protected void Button3_Click(object sender, EventArgs e)
        {
            Session["tempexporttb2"] = null;
            LoadgvPDetail();
        }

        /// <summary>
        /// Acts as a two-step toggle. The first click only shows the footer for input. The next
        /// click copies the footer into a key-0 row in the session table, rebinds, and hides the
        /// footer again. Repeating this builds up unsaved rows until btnUpdatePH_Click saves them.
        /// </summary>
        protected void btnAddPH_Click(object sender, EventArgs e)
        {
            bool footerWasVisible = gvPHeader.FooterRow.Visible;

            if (footerWasVisible)
            {
                DataTable tb = (DataTable)Session["tempexporttb"];
                DataRow dr = tb.NewRow();
                dr[0] = 0;
                dr[1] = ((TextBox)gvPHeader.FooterRow.FindControl("txtPHName")).Text;
                dr[2] = ((TextBox)gvPHeader.FooterRow.FindControl("txtPHFileName")).Text;
                dr[3] = ((DropDownList)gvPHeader.FooterRow.FindControl("ddlPLogic")).SelectedValue;
                dr[4] = ((CheckBox)gvPHeader.FooterRow.FindControl("chkPHRun")).Checked;
                dr[5] = ((CheckBox)gvPHeader.FooterRow.FindControl("chkPHAutomated")).Checked;

                // Once a real row is added, the -1 placeholder is dropped from the front so it is
                // neither shown nor kept. Only row 0 is checked, because LoadgvPheader adds the
                // placeholder only to an empty table.
                if (Convert.ToInt32(tb.Rows[0][0]) == -1)
                {
                    tb.Rows.RemoveAt(0);
                }

                tb.Rows.Add(dr);
                Session["tempexporttb"] = tb;

                LoadgvPheader();
            }

            btnUpdatePH.Visible = true;
            btnCancelPH.Visible = true;
            // Set after the rebind so the toggle applies to the footer of the freshly bound grid.
            gvPHeader.FooterRow.Visible = !footerWasVisible;
        }

        /// <summary>
        /// Same two-step toggle as btnAddPH_Click for details. The new row carries the selected
        /// header's key, which may be 0 if that header is itself unsaved. btnUpdatePD_Click then
        /// replaces it with the inserted header's id.
        /// </summary>
        protected void btnAddPD_Click(object sender, EventArgs e)
        {
            bool footerWasVisible = gvPdetail.FooterRow.Visible;

            if (footerWasVisible)
            {
                DataTable tb = (DataTable)Session["tempexporttb2"];
                DataRow dr = tb.NewRow();
                dr[0] = 0;
                dr[1] = Convert.ToInt32(gvPHeader.SelectedDataKey.Value);
                dr[2] = ((DropDownList)(gvPdetail.FooterRow.FindControl("ddlTCondition"))).SelectedValue;
                dr[3] = ((TextBox)(gvPdetail.FooterRow.FindControl("txtPDExternalTableName"))).Text;
                dr[4] = ((CheckBox)gvPdetail.FooterRow.FindControl("chkPDRun")).Checked;
                dr[5] = ((CheckBox)gvPdetail.FooterRow.FindControl("chkPDAutomated")).Checked;

                if (Convert.ToInt32(tb.Rows[0][0]) == -1)
                {
                    tb.Rows.RemoveAt(0);
                }

                tb.Rows.Add(dr);
                Session["tempexporttb2"] = tb;

                LoadgvPDetail();
            }

            btnUpdatePD.Visible = true;
            btnCancelPD.Visible = true;
            gvPdetail.FooterRow.Visible = !footerWasVisible;
        }
    }
}
