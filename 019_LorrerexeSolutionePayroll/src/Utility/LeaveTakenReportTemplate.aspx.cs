/*
 * Maintains leave-taken report templates and, for each template, its list of field items, using
 * two editable GridViews and a modal popup, with all reads and writes going through
 * LeaveTakenReportAdapter. A Button's CommandArgument acts as a mode flag: "ADD" (or "ADDITEM" for
 * items) makes the matching Save handler insert the footer row, while an empty value makes it
 * update every visible row. Each successful change reloads its grid. The reload then either resets
 * the flag and hides the footer when data exists, or switches to add mode with a hidden
 * placeholder row when none does. The chosen template's key travels between requests in
 * hidTemplateID, which every item handler uses as the parent key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class LeaveTakenReportTemplate : EPayrollBasePage
    {
        #region Properties

        /// <summary>
        /// Holds the rows last fetched by GetReportTemplateData. A new page instance serves each
        /// request, so this lives for one request only, and GetReportTemplateData sets it to null
        /// when the fetch returns no rows.
        /// </summary>
        DataTable dt = new DataTable();
        /// <summary>
        /// Plays the same role as dt for the item grid and is filled by GetReportItemTemplateData
        /// for the template in hidTemplateID.
        /// </summary>
        DataTable dtItem = new DataTable();

        /// <summary>
        /// Scratch values written by whichever handler runs. As plain properties of a per-request
        /// page, they are not carried into the next request.
        /// </summary>
        protected string STemplateID { get; set; }
        protected string SModule { get; set; }
        protected string SSection { get; set; }
        protected string SDescription { get; set; }
        protected string SExtension { get; set; }
        protected string SDelimiter { get; set; }
        protected string SWithHeader { get; set; }

        protected string SFieldName { get; set; }
        protected string SDataType { get; set; }
        protected string SSize { get; set; }
        /// <summary>
        /// Item row key, converted through Extensions.ToInt from the grid's DataKeys or from the
        /// fetched table.
        /// </summary>
        protected int IId { get; set; }
        /// <summary>
        /// Upper-cased user id from the session token, written as USERID on template inserts and
        /// updates.
        /// </summary>
        string sUserID = string.Empty;
        #endregion

        #region Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            // Requires the session to hold an EPayrollToken under "EPayrollToken". This runs on
            // every request, before any click handler, so the save handlers always have the user
            // id.
            sUserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            // Data is loaded only on the first request. On postbacks the grids come back from
            // ViewState, and each event handler reloads what it changed.
            if (!IsPostBack)
            {
                OpenDB();
                GetReportTemplateData();
                CloseDB();
            }
            // Cleared on each request so that an item message such as "Save Successful." shows
            // only for the postback that set it.
            lblItemMessage.Text = string.Empty;
        }

        #endregion
        #region Function

        /// <summary>
        /// Lets the template grid offer its footer entry row when there are no templates. A
        /// GridView bound to zero rows renders no footer, so one blank row is bound and then
        /// hidden, which gives FooterRow a value. It also puts the page in add mode with Add
        /// disabled, because the footer is then the only way to create a row. When called from
        /// GetReportTemplateData, the grid has just been bound to null, so Rows.Count is 0 and the
        /// first branch is the one taken.
        /// </summary>
        protected void GridViewEmptyDatabind()
        {
            if (gvReportTemplate.Rows.Count == 0)
            {
                DataTable dtTable = new DataTable();

                dtTable.Columns.Add("TEMPLATEID", typeof(string));
                dtTable.Columns.Add("MODULE", typeof(string));
                dtTable.Columns.Add("SECTION", typeof(string));
                dtTable.Columns.Add("DESCRIPTION", typeof(string));
                dtTable.Columns.Add("EXTENSION", typeof(string));
                dtTable.Columns.Add("DELIMITER", typeof(string));
                dtTable.Columns.Add("WITHHEADER", typeof(string));

                DataRow drTable = dtTable.NewRow();
                drTable["TEMPLATEID"] = "";
                drTable["MODULE"] = "";
                drTable["SECTION"] = "";
                drTable["DESCRIPTION"] = "";
                drTable["EXTENSION"] = "";
                drTable["DELIMITER"] = "";
                drTable["WITHHEADER"] = "";

                dtTable.Rows.Add(drTable);
                gvReportTemplate.DataSource = dtTable;
                gvReportTemplate.DataBind();
                btnAdd.Enabled = false;
                btnAdd.CommandArgument = "ADD";
                // The placeholder is hidden rather than removed. Save in add mode reads only the
                // footer, so the blank row is never stored.
                gvReportTemplate.Rows[0].Visible = false;
            }
            else
            {
                gvReportTemplate.ShowFooter = false;
            }

        }

        /// <summary>
        /// Fetches all templates into dt and rebinds gvReportTemplate, then prepares each row's
        /// dropdowns and delete confirmation. On a failed fetch it shows DbConn.ErrMsg and leaves
        /// the grid as it was. With rows, it returns the page to edit mode: footer hidden, Add
        /// enabled, CommandArgument empty. With none, it hands over to GridViewEmptyDatabind for
        /// add mode.
        /// </summary>
        protected void GetReportTemplateData()
        {
            LeaveTakenReportAdapter reportAdapter = new LeaveTakenReportAdapter();

            OpenDB();
            bool bResult = reportAdapter.GetAllLeaveTakenReport(ref DbConn, ref dt);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    gvReportTemplate.DataSource = dt;
                    gvReportTemplate.DataBind();
                    // Hidden after binding so that edit mode shows only existing rows until
                    // btnAdd_Click shows the footer again.
                    gvReportTemplate.FooterRow.Visible = false;

                    // Binding does not set the dropdown selections, so each row's three lists are
                    // set here.
                    for (int i = 0; i < gvReportTemplate.Rows.Count; i++)
                    {
                        DropDownList ddlExtension = gvReportTemplate.Rows[i].FindControl("ddlExtension") as DropDownList;
                        DropDownList ddlDelimiter = gvReportTemplate.Rows[i].FindControl("ddlDelimiter") as DropDownList;
                        DropDownList ddlWithHeader = gvReportTemplate.Rows[i].FindControl("ddlWithHeader") as DropDownList;
                        STemplateID = gvReportTemplate.DataKeys[i].Values["TEMPLATEID"].ToString().Trim();

                        // Scans dt for the grid row's TEMPLATEID. Once it is found, the three
                        // values are read from the table row at the same index i as the grid row.
                        // ListControl.SelectedValue throws ArgumentOutOfRangeException if the
                        // value is not among the list's items.
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            string sID = dt.Rows[j]["TEMPLATEID"].ToString().Trim();
                            if (STemplateID == sID)
                            {
                                ddlExtension.SelectedValue = dt.Rows[i]["EXTENSION"].ToString().Trim();
                                ddlDelimiter.SelectedValue = dt.Rows[i]["DELIMITER"].ToString().Trim();
                                ddlWithHeader.SelectedValue = dt.Rows[i]["WITHHEADER"].ToString().Trim();
                                break;
                            } 
                        }

                        Button imgDelete = gvReportTemplate.Rows[i].FindControl("imgDelete") as Button;
                        // The browser's confirm dialog runs before the postback, and returning
                        // false on Cancel stops the click. imgDelete_Click therefore runs only
                        // after the user agrees.
                        imgDelete.Attributes.Add("onclick", "if(confirm('Are you sure to delete?')){}else{return false}");                       

                    }

                    // An empty CommandArgument makes btnSave_Click update rows instead of
                    // inserting.
                    btnAdd.Enabled = true;
                    btnAdd.CommandArgument = "";
                }
                else
                {
                    dt = null;
                    gvReportTemplate.DataSource = null;
                    gvReportTemplate.DataBind();
                    GridViewEmptyDatabind();
                }
                reportAdapter = null;
                CloseDB();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Saves according to btnAdd.CommandArgument, which Button keeps in ViewState between
        /// requests. "ADD" inserts the footer row under a new GUID key; any other value updates
        /// every grid row. Any adapter failure shows DbConn.ErrMsg and returns without reloading,
        /// so the grid and mode stay as the user left them. On success, GetReportTemplateData
        /// reloads the grid and resets the mode.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            LeaveTakenReportAdapter reportAdapter = new LeaveTakenReportAdapter();

            if (btnAdd.CommandArgument == "ADD")
            {

                Dictionary<string, object> dicInsert = new Dictionary<string, object>();
                // A fresh GUID string becomes the template key, so the footer has no key field for
                // the user to fill.
                STemplateID = Guid.NewGuid().ToString(); ;
                SModule = ((TextBox)gvReportTemplate.FooterRow.FindControl("txtNewModule")).Text;
                SSection = ((TextBox)gvReportTemplate.FooterRow.FindControl("txtNewSection")).Text;
                SDescription = ((TextBox)gvReportTemplate.FooterRow.FindControl("txtNewDescription")).Text;
                SExtension = ((DropDownList)gvReportTemplate.FooterRow.FindControl("ddlNewExtension")).SelectedValue;
                SDelimiter = ((DropDownList)gvReportTemplate.FooterRow.FindControl("ddlNewDelimiter")).SelectedValue;
                SWithHeader = ((DropDownList)gvReportTemplate.FooterRow.FindControl("ddlNewWithHeader")).SelectedValue;
                dicInsert.Add("TEMPLATEID", STemplateID);
                dicInsert.Add("MODULE", SModule);
                dicInsert.Add("SECTION", SSection);
                dicInsert.Add("DESCRIPTION", SDescription);
                dicInsert.Add("EXTENSION", SExtension);
                dicInsert.Add("DELIMITER", SDelimiter);
                dicInsert.Add("WITHHEADER", SWithHeader);
                dicInsert.Add("USERID", sUserID);

                bool bResult = reportAdapter.InsertLeaveTakenReport(ref DbConn, false, dicInsert);
                if (!bResult)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.SaveSuccess(this.Page);
                }
            }
            else
            {
                // Each row is sent as its own update keyed by its DataKeys TEMPLATEID, and the
                // loop stops at the first failure. Example: with three rows and the second
                // failing, row one has already been passed to UpdateLeaveTakenReport, row three is
                // never sent, and the error prompt is shown.
                for (int i = 0; i < gvReportTemplate.Rows.Count; i++)
                {
                    Dictionary<string, object> dicUpdate = new Dictionary<string, object>();
                    Dictionary<string, object> dicWhere = new Dictionary<string, object>();
                    STemplateID = gvReportTemplate.DataKeys[i].Values["TEMPLATEID"].ToString().Trim();

                    TextBox txtModule = gvReportTemplate.Rows[i].FindControl("txtModule") as TextBox;
                    TextBox txtSection = gvReportTemplate.Rows[i].FindControl("txtSection") as TextBox;
                    TextBox txtDescription = gvReportTemplate.Rows[i].FindControl("txtDescription") as TextBox;
                    DropDownList ddlExtension = gvReportTemplate.Rows[i].FindControl("ddlExtension") as DropDownList;
                    DropDownList ddlDelimiter = gvReportTemplate.Rows[i].FindControl("ddlDelimiter") as DropDownList;
                    DropDownList ddlWithHeader = gvReportTemplate.Rows[i].FindControl("ddlWithHeader") as DropDownList;

                    dicUpdate.Add("MODULE", txtModule.Text);
                    dicUpdate.Add("SECTION", txtSection.Text);
                    dicUpdate.Add("DESCRIPTION", txtDescription.Text);
                    dicUpdate.Add("EXTENSION", ddlExtension.SelectedValue);
                    dicUpdate.Add("DELIMITER", ddlDelimiter.SelectedValue);
                    dicUpdate.Add("WITHHEADER", ddlWithHeader.SelectedValue);
                    dicUpdate.Add("USERID", sUserID);
                    dicWhere.Add("TEMPLATEID", STemplateID);

                    bool bResult = reportAdapter.UpdateLeaveTakenReport(ref DbConn, false, dicUpdate, dicWhere);
                    if (!bResult)
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        // Called once per updated row, not once per save.
                        Lorrerex.WebUtil.MsgBox.UpdateSuccess(this.Page);
                    }
                }
            }

            // Reloading re-reads the saved values and clears the ADD flag when templates exist.
            GetReportTemplateData();
            CloseDB();
            reportAdapter = null;
        }

        /// <summary>
        /// Discards unsaved edits by reloading from the database, then forces edit mode. Example:
        /// with no templates, GetReportTemplateData sets ADD and disables Add through
        /// GridViewEmptyDatabind. The lines below then override that with an empty flag, an enabled
        /// Add button and a hidden footer.
        /// </summary>
        protected void btnCacel_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetReportTemplateData();
            btnAdd.CommandArgument = "";
            btnAdd.Enabled = true;
            gvReportTemplate.FooterRow.Visible = false;

            CloseDB();
        }

        /// <summary>
        /// Only switches the flag and shows the footer, with no database call; the grid itself is
        /// restored from ViewState.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            btnAdd.CommandArgument = "ADD";
            btnAdd.Enabled = false;
            gvReportTemplate.FooterRow.Visible = true;
        }

        /// <summary>
        /// The clicked button's NamingContainer is its GridViewRow, whose RowIndex picks the
        /// TEMPLATEID from DataKeys. On success the grid is reloaded; on failure the error is shown
        /// and the grid is left as it was.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            LeaveTakenReportAdapter reportAdapter = new LeaveTakenReportAdapter();

            Button btnDelete = sender as Button;
            GridViewRow gridViewRow = (GridViewRow)btnDelete.NamingContainer;
            STemplateID = gvReportTemplate.DataKeys[gridViewRow.RowIndex].Values["TEMPLATEID"].ToString().Trim();
            Dictionary<string, object> dicDelete = new Dictionary<string, object>();
            dicDelete.Add("TEMPLATEID", STemplateID);

            bool bResult = reportAdapter.DeleteLeaveTakenReport(ref DbConn, false, dicDelete);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.DeletSuccess(this.Page);
                GetReportTemplateData();
                CloseDB();
                reportAdapter = null;
            }
        }

        /// <summary>
        /// Stores the selected template's key in hidTemplateID, a posted form field, so later item
        /// handlers know which template they work on. It then loads that template's items and opens
        /// the popup.
        /// </summary>
        protected void btnItemTemplate_Click(object sender, EventArgs e)
        {
            Button btnDelete = sender as Button;
            GridViewRow gridViewRow = (GridViewRow)btnDelete.NamingContainer;
            hidTemplateID.Value = gvReportTemplate.DataKeys[gridViewRow.RowIndex].Values["TEMPLATEID"].ToString().Trim();
            GetReportItemTemplateData();
            // Every item handler ends with Show, so the popup is open again after its postback.
            mpeItemTemplate.Show();
        }

        /// <summary>
        /// Item counterpart of btnAdd_Click, using "ADDITEM" as the flag that btnItemSave_Click
        /// reads.
        /// </summary>
        protected void btnItemAdd_Click(object sender, EventArgs e)
        {
            btnItemAdd.CommandArgument = "ADDITEM";
            btnItemAdd.Enabled = false;
            gvItemTemplate.FooterRow.Visible = true;
            mpeItemTemplate.Show();
        }

        /// <summary>
        /// When the flag is "ADDITEM", inserts the footer item under hidTemplateID; otherwise
        /// updates every item row by its integer ID. Failures show DbConn.ErrMsg and return early.
        /// Success reloads the items, reopens the popup and reports the result in lblItemMessage.
        /// </summary>
        protected void btnItemSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            LeaveTakenReportAdapter reportAdapter = new LeaveTakenReportAdapter();

            if (btnItemAdd.CommandArgument == "ADDITEM")
            {
                STemplateID = hidTemplateID.Value;
                SFieldName = ((TextBox)gvItemTemplate.FooterRow.FindControl("txtNewFieldName")).Text;
                SDataType = ((DropDownList)gvItemTemplate.FooterRow.FindControl("ddlnewDataType")).SelectedValue;
                // SIZE is passed on as the raw text from the box.
                SSize = ((TextBox)gvItemTemplate.FooterRow.FindControl("txtNewSize")).Text;

                Dictionary<string, object> dicInsert = new Dictionary<string, object>();
                dicInsert.Add("ITEM_TEMPLATEID", STemplateID);
                dicInsert.Add("FIELDNAME", SFieldName);
                dicInsert.Add("DATATYPE", SDataType);
                dicInsert.Add("SIZE", SSize);

                bool bResult = reportAdapter.InsertItemLeaveTakenReportTemplate(ref DbConn, false, dicInsert);
                if (!bResult)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    lblItemMessage.Text = "Save Successful.";
                }
            }
            else
            {
                // As with templates, the loop stops at the first failed update. The success text
                // is set once, after all rows pass.
                for (int i = 0; i < gvItemTemplate.Rows.Count; i++)
                {
                    Dictionary<string, object> dicUpdate = new Dictionary<string, object>();
                    Dictionary<string, object> dicWhere = new Dictionary<string, object>();

                    IId = Lorrerex.eSolution.Class.Extensions.ToInt(gvItemTemplate.DataKeys[i].Values["ID"]);

                    TextBox txtFieldName = gvItemTemplate.Rows[i].FindControl("txtFieldName") as TextBox;
                    DropDownList ddlDataType = gvItemTemplate.Rows[i].FindControl("ddlDataType") as DropDownList;
                    TextBox txtSize = gvItemTemplate.Rows[i].FindControl("txtSize") as TextBox;

                    dicUpdate.Add("FIELDNAME", txtFieldName.Text);
                    dicUpdate.Add("DATATYPE", ddlDataType.SelectedValue);
                    dicUpdate.Add("SIZE", txtSize.Text);
                    dicWhere.Add("ID", IId);

                    bool bResult = reportAdapter.UpdateItemLeaveTakenReportTemplate(ref DbConn, false, dicUpdate, dicWhere);
                    if (!bResult)
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
                lblItemMessage.Text = "Update Successful.";
            }

            GetReportItemTemplateData();
            mpeItemTemplate.Show();
            CloseDB();
            reportAdapter = null;
        }

        /// <summary>
        /// Reloads items for the same template and forces edit mode, as btnCacel_Click does for
        /// templates.
        /// </summary>
        protected void btnItemCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetReportItemTemplateData();
            btnItemAdd.CommandArgument = "";
            btnItemAdd.Enabled = true;
            gvItemTemplate.FooterRow.Visible = false;
            mpeItemTemplate.Show();
            CloseDB();
        }

        /// <summary>
        /// Deletes the item whose ID comes from the DataKeys of the clicked button's row. The
        /// confirm script added in GetReportItemTemplateData gates the postback.
        /// </summary>
        protected void imgItemDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            LeaveTakenReportAdapter reportAdapter = new LeaveTakenReportAdapter();

            Button btnDelete = sender as Button;
            GridViewRow gridViewRow = (GridViewRow)btnDelete.NamingContainer;
            IId = Lorrerex.eSolution.Class.Extensions.ToInt(gvItemTemplate.DataKeys[gridViewRow.RowIndex].Values["ID"]);
            Dictionary<string, object> dicDelete = new Dictionary<string, object>();
            dicDelete.Add("ID", IId);

            bool bResult = reportAdapter.DeleteItemLeaveTakenReportTemplate(ref DbConn, false, dicDelete);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                lblItemMessage.Text = "Data Deleted.";
                GetReportItemTemplateData();
                mpeItemTemplate.Show();
                CloseDB();
                reportAdapter = null;
            }
        }

        #endregion

        /// <summary>
        /// Item counterpart of GridViewEmptyDatabind: one hidden blank row keeps the footer
        /// rendered so the first item can be entered. ID is left unassigned, so the placeholder's
        /// key is DBNull.
        /// </summary>
        protected void GridViewItemEmptyDatabind()
        {
            if (gvItemTemplate.Rows.Count == 0)
            {
                DataTable dtTable = new DataTable();

                dtTable.Columns.Add("ID", typeof(int));
                dtTable.Columns.Add("FIELDNAME", typeof(string));
                dtTable.Columns.Add("DATATYPE", typeof(string));
                dtTable.Columns.Add("SIZE", typeof(string));


                DataRow drTable = dtTable.NewRow();
                drTable["FIELDNAME"] = "";
                drTable["DATATYPE"] = "";
                drTable["SIZE"] = "";

                dtTable.Rows.Add(drTable);
                gvItemTemplate.DataSource = dtTable;
                gvItemTemplate.DataBind();
                btnItemAdd.Enabled = false;
                btnItemAdd.CommandArgument = "ADDITEM";
                gvItemTemplate.Rows[0].Visible = false;
            }
            else
            {
                gvItemTemplate.ShowFooter = false;
            }

        }

        /// <summary>
        /// Fetches the items of the template in hidTemplateID into dtItem and rebinds
        /// gvItemTemplate, following the same steps and modes as GetReportTemplateData.
        /// </summary>
        protected void GetReportItemTemplateData()
        {
            LeaveTakenReportAdapter reportAdapter = new LeaveTakenReportAdapter();

            OpenDB();
            bool bResult = reportAdapter.GetAllItemLeaveTakenReportTemplate(ref DbConn, ref dtItem, hidTemplateID.Value);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (dtItem.Rows.Count > 0)
                {
                    gvItemTemplate.DataSource = dtItem;
                    gvItemTemplate.DataBind();
                    gvItemTemplate.FooterRow.Visible = false;

                    for (int i = 0; i < gvItemTemplate.Rows.Count; i++)
                    {
                        DropDownList ddlDataType = gvItemTemplate.Rows[i].FindControl("ddlDataType") as DropDownList;
                        IId = Lorrerex.eSolution.Class.Extensions.ToInt(gvItemTemplate.DataKeys[i].Values["ID"]);
                        // Finds the grid row's ID in dtItem, then reads DATATYPE from the table
                        // row at index i.
                        for (int j = 0; j < dtItem.Rows.Count; j++)
                        {
                            int iID = Lorrerex.eSolution.Class.Extensions.ToInt(dtItem.Rows[j]["ID"]);
                            if (IId == iID)
                            {
                                ddlDataType.SelectedValue = dtItem.Rows[i]["DATATYPE"].ToString().Trim();
                                break;
                            }
                        }

                        Button imgDelete = gvItemTemplate.Rows[i].FindControl("imgItemDelete") as Button;
                        imgDelete.Attributes.Add("onclick", "if(confirm('Are you sure to delete?')){}else{return false}");


                    }

                    // Clearing ADDITEM makes btnItemSave_Click update rows.
                    btnItemAdd.Enabled = true;
                    btnItemAdd.CommandArgument = "";
                }
                else
                {
                    dtItem = null;
                    gvItemTemplate.DataSource = null;
                    gvItemTemplate.DataBind();
                    GridViewItemEmptyDatabind();
                }
                reportAdapter = null;
                CloseDB();
            }
        }

    }
}
