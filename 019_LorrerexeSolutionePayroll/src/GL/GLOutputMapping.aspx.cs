/*
 * Lets a user edit a grid of GL output mapping rows, where each row holds two
 * category/condition/value tests, a pay code and a key/value pair, and keeps the grid in step with
 * the GL service. Add and delete rebuild the grid from the values the browser posted, so unsaved
 * edits survive rebinding. New rows carry negative temporary IDs; save then inserts them and
 * updates rows with positive IDs. Two modal lookup popups fill a row's text boxes: one lists
 * allowance codes, the other lists codes of the category chosen in that row. Both popups page and
 * filter cached tables in memory, and ViewState carries the cached data, the page number and the
 * target row between postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.Class;
using CodeClass = Lorrerex.eSolution.ePayroll.BO.Code;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public class GLOutputMapping : EPayrollBasePage
    {
        #region variables declarations
        /// <summary>
        /// Static, so one counter is shared by every instance of this page in the application
        /// domain and only returns to 0 when that domain restarts. GetSequenceId decrements it, so
        /// each new row gets a distinct negative ID such as -1, -2, -3, and these never clash with
        /// stored IDs, which are positive.
        /// </summary>
        private static int glomSeqId = 0;
        #endregion area

        #region page controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected HtmlGenericControl divGLOutputMapping;
        protected GridView gvGLOutputMapping;
        protected HiddenField hfValue;
        protected Button btnAddNew;
        protected Button btnDelete;
        protected Button btnSave;
        /// <summary>
        /// Modal popup extenders here are opened from server code with Show(). Each postback that
        /// must keep a popup visible calls Show() again, because after a postback the popup is not
        /// reopened on its own.
        /// </summary>
        protected ModalPopupExtender mpePopup;
        protected Panel pnlPopup;
        protected Label Label1;
        protected Label Label3;
        protected Button btnPopupOk;
        protected Button btnPopupCancel;
        protected Button btnFakeTargetControl;
        protected ModalPopupExtender mpeAllowCode;
        protected Panel pnlAllowCodePopup;
        protected Label Label5;
        protected HtmlGenericControl Div1;
        protected Label Label7;
        protected DropDownList ddlSearchBy_AllowCode;
        protected TextBox txtSearch_AllowCode;
        protected Button btnHiddenSearchAllowCode;
        protected HtmlGenericControl divAllowCodeSetup;
        protected GridView gvAllowCode;
        protected Label lblFoundRecord_allowcode;
        protected Label lblPageSize_AllowCode;
        protected DropDownList ddlPageSize_AllowCode;
        protected Button btnFirst_AllowCode;
        protected Button btnPrevious_AllowCode;
        protected DropDownList ddlPages_AllowCode;
        protected Label lblPageCount_AllowCode;
        protected Button btnNext_AllowCode;
        protected Button btnLast_AllowCode;
        protected Button btnCancelAllowCode;
        protected Button btnFakeCancelAllowCode;
        protected Button btnFakeTargetAllowCode;
        protected ModalPopupExtender mpeCode;
        protected Panel pnlCodePopup;
        protected Label Label2;
        protected HtmlGenericControl Div2;
        protected Label Label4;
        protected DropDownList ddlSearchBy_Code;
        protected TextBox txtSearch_Code;
        protected Button btnHiddenSearchCode;
        protected HtmlGenericControl divCodeSetup;
        protected GridView gvCode;
        protected Label lblFoundRecord_code;
        protected Label lblPageSize_Code;
        protected DropDownList ddlPageSize_Code;
        protected Button btnFirst_Code;
        protected Button btnPrevious_Code;
        protected DropDownList ddlPages_Code;
        protected Label lblPageCount_Code;
        protected Button btnNext_Code;
        protected Button btnLast_Code;
        protected Button btnCancelCode;
        protected Button btnFakeCancelCode;
        protected Button btnFakeTargetCode;
        #endregion

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is loaded from the service only on the first request. On postbacks, the
            // grid's rows come back from ViewState together with the values the user posted, and
            // the button handlers read them from there.
            if (!IsPostBack)
            {
                BindGLOutputMappingData();
            }
        }
        #endregion

        #region button actions (add new, delete, save)
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts from an empty table that has the grid's column layout, and copies the
                // current grid rows into it. This keeps any unsaved edits when the grid is rebound
                // with one more row.
                DataTable dtGLOutputMapping = CreateEmptyGLOutputMappingTable();
                ReRenderGridViewData(ref dtGLOutputMapping);
                DataRow nRow = dtGLOutputMapping.NewRow();
                // A negative ID marks the row as not yet stored. SaveGLOutputMapping inserts such
                // rows, and btnDelete_Click drops them without calling the service.
                nRow["ID"] = GetSequenceId();
                dtGLOutputMapping.Rows.Add(nRow);
                gvGLOutputMapping.DataSource = dtGLOutputMapping;
                gvGLOutputMapping.DataBind();
                // DataBind rebuilds the template controls, so each drop-down's selection has to be
                // restored from the table afterwards. The new row's empty cells turn into empty
                // strings for those selections.
                BindDDLCategoryCodes(dtGLOutputMapping);
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Boolean bool_output = false;
                // chkIDelete is the name of the row check boxes as posted by the browser. When
                // several boxes are checked, their values arrive as one comma-separated string,
                // for example "12,-3".
                if (Request.Params["chkIDelete"] != null)
                {
                    string str = Request.Params["chkIDelete"].ToString();
                    string[] selectedIds = str.Split(',');
                    int id = -1;
                    Boolean bool_allDeleted = true;
                    for (int i = 0; i < selectedIds.Length; i++)
                    {
                        // int.Parse throws on a value that is not a number, and the outer catch
                        // then shows the message. The loop stops there, so IDs after that point
                        // are not handled.
                        id = int.Parse(selectedIds[i]);
                        // Only positive IDs exist in storage. Rows with a zero or negative ID were
                        // added on this page and never saved, so they count as deleted without a
                        // service call.
                        if (id > 0)
                        {
                            GLBALClient svrGL = new GLBALClient();
                            bool_output = svrGL.DeleteGLOutputMapping(new BO.GLOutputMapping { ID = id }, GetAccessToken());
                        }
                        else
                            bool_output = true;
                        // One failed service deletion makes the whole batch report failure. In
                        // that case the grid is not rebuilt and keeps all of its rows, including
                        // any that the service did delete.
                        bool_allDeleted = bool_allDeleted && bool_output;
                    }
                    if (bool_allDeleted)
                    {
                        DataTable dtGLOutputMapping = CreateEmptyGLOutputMappingTable();
                        // The selected IDs are passed as strings, so ReRenderGridViewData leaves
                        // them out by comparing them with each row's lblId text.
                        ReRenderGridViewData(ref dtGLOutputMapping, new List<string>(selectedIds));
                        gvGLOutputMapping.DataSource = dtGLOutputMapping;
                        gvGLOutputMapping.DataBind();
                        BindDDLCategoryCodes(dtGLOutputMapping);
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    }
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to delete the records. Please consult system support team or administrator.");
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Select one of the record to delete.");
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is sent when the grid has no rows. A successful save reloads the grid
                // from the service, so rows that had negative temporary IDs come back with the IDs
                // they were stored under.
                if ((gvGLOutputMapping != null) && (gvGLOutputMapping.Rows.Count > 0))
                {
                    GLBALClient svrGL = new GLBALClient();
                    Boolean bool_Output = SaveGLOutputMapping(gvGLOutputMapping);
                    if (bool_Output)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                        BindGLOutputMappingData();
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }
        #endregion

        #region function use to create sequence id (the sequence id use to distinguish new added rows and existing rows)
        /// <summary>
        /// Pre-decrement: the first call returns -1, the next -2, and so on. Two users adding rows
        /// at the same time still get different numbers because the counter is static.
        /// </summary>
        protected static int GetSequenceId()
        {
            glomSeqId--;
            return glomSeqId;
        }
        #endregion

        #region function used to create an empty GL Output Mapping data table
        /// <summary>
        /// Column names must match the fields that the grid's templates bind to and that
        /// BindDDLCategoryCodes reads. All columns are string-typed because no types are given.
        /// </summary>
        protected DataTable CreateEmptyGLOutputMappingTable()
        {
            DataTable dtGLOutputMapping = new DataTable("GL_OUTPUT_MAPPING");
            dtGLOutputMapping.Columns.AddRange(new DataColumn[] { new DataColumn("ID"), new DataColumn("Code1"), new DataColumn("Category1"), new DataColumn("Condition1"), new DataColumn("CatVal1"), new DataColumn("Code2"), new DataColumn("Category2"), new DataColumn("Condition2"), new DataColumn("CatVal2"), new DataColumn("PayCode"), new DataColumn("Key1"), new DataColumn("Value1") });
            return dtGLOutputMapping;
        }
        #endregion

        #region function used to re-create the data table to be bound to grid view
        /// <summary>
        /// Copies each grid row's current control values into the given table, which turns what the
        /// user posted back into bindable data. Rows whose lblId text appears in excludeIds are
        /// skipped. When the grid has no rows, the table stays empty.
        /// </summary>
        private void ReRenderGridViewData(ref DataTable dtGLOutputMapping, List<string> excludeIds = null)
        {
            if ((gvGLOutputMapping != null) && (gvGLOutputMapping.Rows.Count > 0))
            {
                foreach (GridViewRow nRow in gvGLOutputMapping.Rows)
                {
                    // The new row is created before the exclusion check. It is only attached to
                    // the table by the Add at the end of the loop, so a skipped row leaves nothing
                    // behind.
                    DataRow dtRow = dtGLOutputMapping.NewRow();
                    Label lblId = (Label)nRow.FindControl("lblId");
                    if (excludeIds != null && excludeIds.Contains(lblId.Text))
                        continue;

                    DropDownList ddlCategoryCode1 = (DropDownList)nRow.FindControl("ddlCategoryCode1");
                    DropDownList ddlCondition1 = (DropDownList)nRow.FindControl("ddlCondition1");
                    TextBox txtCatVal1 = (TextBox)nRow.FindControl("txtCatVal1");
                    DropDownList ddlCategoryCode2 = (DropDownList)nRow.FindControl("ddlCategoryCode2");
                    DropDownList ddlCondition2 = (DropDownList)nRow.FindControl("ddlCondition2");
                    TextBox txtCatVal2 = (TextBox)nRow.FindControl("txtCatVal2");
                    TextBox txtAllowCodes = (TextBox)nRow.FindControl("txtAllowCodes");
                    DropDownList ddlKey1 = (DropDownList)nRow.FindControl("ddlKey1");
                    TextBox txtValue1 = (TextBox)nRow.FindControl("txtValue1");

                    dtRow["ID"] = lblId.Text;
                    dtRow["Code1"] = ddlCategoryCode1.SelectedValue;
                    // The category's display text is stored next to its code, so both the code and
                    // the label can be rebound without another lookup.
                    dtRow["Category1"] = ddlCategoryCode1.SelectedItem.Text;
                    dtRow["Condition1"] = ddlCondition1.SelectedValue;
                    dtRow["CatVal1"] = txtCatVal1.Text;
                    dtRow["Code2"] = ddlCategoryCode2.SelectedValue;
                    dtRow["Category2"] = ddlCategoryCode2.SelectedItem.Text;
                    dtRow["Condition2"] = ddlCondition2.SelectedValue;
                    dtRow["CatVal2"] = txtCatVal2.Text;
                    dtRow["PayCode"] = txtAllowCodes.Text;
                    dtRow["Key1"] = ddlKey1.SelectedValue;
                    dtRow["Value1"] = txtValue1.Text;
                    dtGLOutputMapping.Rows.Add(dtRow);
                }
            }
        }
        #endregion

        #region function used to save the data from GL Output Mapping grid view
        /// <summary>
        /// Sends each grid row to the service on its own: positive IDs are updated and the rest are
        /// inserted. An exception from any row stops the loop, and rows already sent stay saved. If
        /// the loop completes, the method returns true, so btnSave_Click only reaches its failure
        /// path through an exception.
        /// </summary>
        private Boolean SaveGLOutputMapping(GridView gvGLOutputMapping)
        {
            if (gvGLOutputMapping != null)
            {
                GLBALClient svrGL = new GLBALClient();
                foreach (GridViewRow nRow in gvGLOutputMapping.Rows)
                {
                    Label lblId = (Label)nRow.FindControl("lblId");
                    DropDownList ddlCategoryCode1 = (DropDownList)nRow.FindControl("ddlCategoryCode1");
                    DropDownList ddlCondition1 = (DropDownList)nRow.FindControl("ddlCondition1");
                    TextBox txtCatVal1 = (TextBox)nRow.FindControl("txtCatVal1");
                    DropDownList ddlCategoryCode2 = (DropDownList)nRow.FindControl("ddlCategoryCode2");
                    DropDownList ddlCondition2 = (DropDownList)nRow.FindControl("ddlCondition2");
                    TextBox txtCatVal2 = (TextBox)nRow.FindControl("txtCatVal2");
                    TextBox txtAllowCodes = (TextBox)nRow.FindControl("txtAllowCodes");
                    DropDownList ddlKey1 = (DropDownList)nRow.FindControl("ddlKey1");
                    TextBox txtValue1 = (TextBox)nRow.FindControl("txtValue1");
                    BO.GLOutputMapping obj = new BO.GLOutputMapping()
                                {
                                    ID = int.Parse(lblId.Text),
                                    Code1 = ddlCategoryCode1.SelectedValue,
                                    Category1 = ddlCategoryCode1.SelectedItem.Text,
                                    Condition1 = ddlCondition1.SelectedValue,
                                    CategoryVal1 = txtCatVal1.Text,
                                    Code2 = ddlCategoryCode2.SelectedValue,
                                    Category2 = ddlCategoryCode2.SelectedItem.Text,
                                    Condition2 = ddlCondition2.SelectedValue,
                                    CategoryVal2 = txtCatVal2.Text,
                                    PayCode = txtAllowCodes.Text,
                                    Key1 = ddlKey1.SelectedValue,
                                    Value1 = txtValue1.Text
                                };
                    if (obj.ID > 0)
                        svrGL.UpdateGLOutputMapping(obj, GetAccessToken());
                    else
                        svrGL.InsertGLOutputMapping(obj, GetAccessToken());
                }
            }
            return true;
        }
        #endregion

        #region function used to bind the grid view
        private void BindGLOutputMappingData()
        {
            GLBALClient svrGL = new GLBALClient();
            // An empty GLOutputMapping object is passed as the filter. Only the first table of the
            // returned set is used, and a set with no tables binds the grid to null, which shows
            // no rows.
            DataSet dsGLOutputMapping = svrGL.LoadGLOutputMapping(new BO.GLOutputMapping(), GetAccessToken());
            DataTable dtGLOutputMapping = dsGLOutputMapping.Tables.Count > 0 ? dsGLOutputMapping.Tables[0] : null;
            gvGLOutputMapping.DataSource = dtGLOutputMapping;
            gvGLOutputMapping.DataBind();
            // Must run after DataBind, because it needs the rows the binding just created.
            BindDDLCategoryCodes(dtGLOutputMapping);
        }
        #endregion

        #region function used to bind the category codes
        /// <summary>
        /// Sets the drop-down selections in each grid row from the matching table row. It assumes
        /// the grid shows every table row in the same order, because table row i is paired with
        /// grid row i. Each value must exist in its list's items. If the table is null, the grid
        /// bound no rows and the Rows.Count check skips the loop.
        /// </summary>
        private void BindDDLCategoryCodes(DataTable dtGLOutputMapping)
        {
            if ((gvGLOutputMapping != null) && (gvGLOutputMapping.Rows.Count > 0))
            {
                for (int i = 0; i < dtGLOutputMapping.Rows.Count; i++)
                {
                    DropDownList ddlCategoryCode1 = (DropDownList)gvGLOutputMapping.Rows[i].FindControl("ddlCategoryCode1");
                    DropDownList ddlCategoryCode2 = (DropDownList)gvGLOutputMapping.Rows[i].FindControl("ddlCategoryCode2");
                    DropDownList ddlCondition1 = (DropDownList)gvGLOutputMapping.Rows[i].FindControl("ddlCondition1");
                    DropDownList ddlCondition2 = (DropDownList)gvGLOutputMapping.Rows[i].FindControl("ddlCondition2");
                    DropDownList ddlKey1 = (DropDownList)gvGLOutputMapping.Rows[i].FindControl("ddlKey1");
                    ddlCategoryCode1.SelectedValue = dtGLOutputMapping.Rows[i]["Code1"].ToString();
                    ddlCategoryCode2.SelectedValue = dtGLOutputMapping.Rows[i]["Code2"].ToString();
                    ddlCondition1.SelectedValue = dtGLOutputMapping.Rows[i]["Condition1"].ToString();
                    ddlCondition2.SelectedValue = dtGLOutputMapping.Rows[i]["Condition2"].ToString();
                    ddlKey1.SelectedValue = dtGLOutputMapping.Rows[i]["Key1"].ToString();
                }
            }
        }
        #endregion

        #region Bind data to DDL

        /// <summary>
        /// Builds the list for a Key1 choice: the result-data columns for the current CODE, with a
        /// blank first entry so that no key can also be selected. The table must contain DataCol
        /// and DataColName columns for the blank row to be filled.
        /// </summary>
        protected DataTable LoadResultDataKey1()
        {
            GLBALClient svrGL = new GLBALClient();
            BO.GL obj_GL = new BO.GL();
            obj_GL.CODE = svrGL.GetCODE(GetAccessToken());

            DataTable dt = svrGL.GetResultDataTable(obj_GL);
            if (dt == null) dt = new DataTable();

            DataRow title = dt.NewRow();
            title["DataCol"] = string.Empty;
            title["DataColName"] = string.Empty;
            dt.Rows.InsertAt(title, 0);

            return dt;
        }

        #endregion

        #region private variables (pAllowCodeSetup)

        /// <summary>
        /// Paging state for the allowance code popup. The fields are recreated with each request,
        /// so values that must last between postbacks are also kept in ViewState. pstart and pend
        /// are a 1-based inclusive row range, pcount is the page count, and startcount is the
        /// 1-based current page.
        /// </summary>
        private Int32 rowcount_allowcode = 0;
        private Int32 psize_allowcode = 0;
        private Int32 pstart_allowcode = 0;
        private Int32 pend_allowcode = 0;
        private Int32 pcount_allowcode = 0;
        private Int32 startcount_allowcode = 1;

        #endregion private variables

        #region private variables (pCodeSetup)

        /// <summary>
        /// Same paging state as above, for the code-by-category popup.
        /// </summary>
        private Int32 rowcount_code = 0;
        private Int32 psize_code = 0;
        private Int32 pstart_code = 0;
        private Int32 pend_code = 0;
        private Int32 pcount_code = 0;
        private Int32 startcount_code = 1;

        #endregion private variables

        #region function - pages events/actions (pAllowCodeSetup)

        protected void txtSearch_AllowCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Both branches do the same thing. startcount_allowcode still has its default of 1
                // on this request, so any change to the search text shows page 1 of the filtered
                // list.
                if (txtSearch_AllowCode.Text == string.Empty)
                {
                    OpenDB();
                    gvAllowCode_DataBind();
                    CloseDB();
                }
                else
                {
                    OpenDB();
                    gvAllowCode_DataBind();
                    CloseDB();
                }
            }
            catch (SqlException ex)
            {
                // Only a SqlException is rewrapped, and only its message is kept. Other exceptions
                // pass through unchanged. In both cases the finally block still keeps the popup
                // open.
                throw new Exception(ex.Message);
            }
            finally
            {
                mpeAllowCode.Show();
                txtSearch_AllowCode.Focus();
            }
        }

        /// <summary>
        /// Sets the page drop-down and the arrow buttons from pcount_allowcode and
        /// startcount_allowcode. GetPage_AllowCode sets these earlier in the same request, so the
        /// results are only right after gvAllowCode_DataBind. The grid receives only the current
        /// page's rows, so PageIndex here just records the page for the drop-down and the button
        /// checks.
        /// </summary>
        protected void gvAllowCode_DataBound(object sender, EventArgs e)
        {
            try
            {
                gvAllowCode.PageIndex = startcount_allowcode - 1;
                if (ddlPages_AllowCode != null)
                {
                    ddlPages_AllowCode.Items.Clear();
                    // Adds one entry per page, numbered from 1. The entry whose zero-based
                    // position equals the current PageIndex is marked selected.
                    for (int i = 0; i < (pcount_allowcode); i++)
                    {
                        Int32 ic = i + 1;
                        ListItem lt = new ListItem(ic.ToString(), ic.ToString());
                        ddlPages_AllowCode.Items.Add(lt);
                        if (i == (gvAllowCode.PageIndex))
                            lt.Selected = true;
                    }
                }
                if (lblPageCount_AllowCode != null)
                    lblPageCount_AllowCode.Text = pcount_allowcode.ToString();

                btnFirst_AllowCode.Enabled = true;
                btnFirst_AllowCode.CssClass = "moveFirst";
                btnPrevious_AllowCode.Enabled = true;
                btnPrevious_AllowCode.CssClass = "movePrevious";
                btnLast_AllowCode.Enabled = true;
                btnLast_AllowCode.CssClass = "moveLast";
                btnNext_AllowCode.Enabled = true;
                btnNext_AllowCode.CssClass = "moveNext";

                // With a single page, all four arrows are greyed out. Otherwise the first page
                // disables First and Previous, and the last page disables Next and Last. For
                // example, with 3 pages, page 2 leaves all four enabled.
                if (ddlPages_AllowCode.Items.Count == 1)
                {
                    btnFirst_AllowCode.Enabled = false;
                    btnFirst_AllowCode.CssClass = "moveFirstBw";
                    btnPrevious_AllowCode.Enabled = false;
                    btnPrevious_AllowCode.CssClass = "movePreviousBw";
                    btnLast_AllowCode.Enabled = false;
                    btnLast_AllowCode.CssClass = "moveLastBw";
                    btnNext_AllowCode.Enabled = false;
                    btnNext_AllowCode.CssClass = "moveNextBw";
                }
                else
                {
                    if (gvAllowCode.PageIndex == 0)
                    {
                        btnFirst_AllowCode.Enabled = false;
                        btnFirst_AllowCode.CssClass = "moveFirstBw";
                        btnPrevious_AllowCode.Enabled = false;
                        btnPrevious_AllowCode.CssClass = "movePreviousBw";
                        btnLast_AllowCode.Enabled = true;
                        btnLast_AllowCode.CssClass = "moveLast";
                        btnNext_AllowCode.Enabled = true;
                        btnNext_AllowCode.CssClass = "moveNext";
                    }

                    if ((gvAllowCode.PageIndex + 1) == pcount_allowcode)
                    {
                        btnLast_AllowCode.Enabled = false;
                        btnLast_AllowCode.CssClass = "moveLastBw";
                        btnNext_AllowCode.Enabled = false;
                        btnNext_AllowCode.CssClass = "moveNextBw";
                        btnFirst_AllowCode.Enabled = true;
                        btnFirst_AllowCode.CssClass = "moveFirst";
                        btnPrevious_AllowCode.Enabled = true;
                        btnPrevious_AllowCode.CssClass = "movePrevious";
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
        }

        protected void gvAllowCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // ALLOW_CODE must be one of the grid's DataKeyNames. The text box is found in the
                // main grid row whose index imgAllowCode_Click saved in ViewState.
                string allowCode = gvAllowCode.DataKeys[gvAllowCode.SelectedIndex].Values["ALLOW_CODE"].ToString();
                TextBox txt_allowcode = gvGLOutputMapping.Rows[this.ViewState["gvGLOutputMapping_RowIndex"].ToInt()].FindControl("txtAllowCodes") as TextBox;
                // The value is only written when this popup was opened for the pay code box.
                // Show() is not called here, so the popup closes after a choice is made.
                if (this.ViewState["gvGLOutputMapping_TargetControlID"].ToString() == "txtAllowCodes")
                    txt_allowcode.Text = allowCode;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        protected void ddlPageSize_AllowCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvAllowCode.EditIndex >= 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                    return;
                }
                // startcount_allowcode has its default of 1 on this request, so changing the page
                // size always returns to the first page.
                gvAllowCode.PageSize = (int)Convert.ToInt16(ddlPageSize_AllowCode.SelectedValue);
                OpenDB();
                gvAllowCode_DataBind();
                mpeAllowCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }

        protected void ddlPages_AllowCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvAllowCode.EditIndex >= 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                    return;
                }

                psize_allowcode = Convert.ToInt16(ddlPageSize_AllowCode.SelectedValue);
                // The drop-down entries are numbered 1..n in order, so the selected position plus
                // one is the 1-based page to show.
                startcount_allowcode = ddlPages_AllowCode.SelectedIndex + 1;
                OpenDB();
                gvAllowCode_DataBind();
                mpeAllowCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void Paginate_AllowCode(object sender, CommandEventArgs e)
        {
            try
            {
                // Show() is called first, so the popup stays open even when the edit check below
                // returns early.
                mpeAllowCode.Show();
                if (gvAllowCode.EditIndex >= 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                    return;
                }

                psize_allowcode = Convert.ToInt16(ddlPageSize_AllowCode.SelectedValue);
                // The page count and current page are restored from ViewState, because the fields
                // start fresh on each request. Without this, next and last would act on page 1
                // with a page count of 0.
                if (this.ViewState["pcount_allowcode"] != null)
                    pcount_allowcode = (Int32)this.ViewState["pcount_allowcode"];
                if (this.ViewState["startcount_allowcode"] != null)
                    startcount_allowcode = (Int32)this.ViewState["startcount_allowcode"];
                Int32 pIndex = startcount_allowcode - 1;
                // The command argument is lower-cased, so "Next" and "next" match the same case.
                // Any unknown argument leaves the page unchanged and only rebinds.
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        startcount_allowcode = 1;
                        break;

                    case "prev":
                        // pIndex is the zero-based current page. For example, with 3 pages, "next"
                        // on page 3 has pIndex 2, which is not less than 2, so the page stays at
                        // 3. "prev" on page 1 stays at 1 in the same way.
                        if (pIndex > 0)
                        {
                            startcount_allowcode -= 1;
                        }
                        break;

                    case "next":
                        if (pIndex < (pcount_allowcode - 1))
                        {
                            startcount_allowcode += 1;
                        }
                        break;

                    case "last":
                        // Jumping to the last page uses the page count from ViewState. If no rows
                        // were found it is 0, so the page stays at 1.
                        startcount_allowcode = Math.Max(pcount_allowcode, 1);
                        break;
                }
                OpenDB();
                gvAllowCode_DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void imgAllowCode_Click(object sender, EventArgs e)
        {
            try
            {
                Button button = sender as Button;
                // Assumes the button sits directly inside a grid cell, so its parent is the cell
                // and the cell's parent is the GridViewRow.
                GridViewRow gvr = button.Parent.Parent as GridViewRow;
                // Records which text box and which main grid row opened the popup. Later postbacks
                // for searching, paging and selection read these values to know where the chosen
                // code goes.
                this.ViewState["gvGLOutputMapping_TargetControlID"] = "txtAllowCodes";
                this.ViewState["gvGLOutputMapping_RowIndex"] = gvr.RowIndex;
                // The search is cleared, so each opening starts with the full, unfiltered list.
                ClearControls_ClearAllowCode();
                OpenDB();
                gvAllowCode_DataBind();
                mpeAllowCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Filters the cached allowance list and binds one page of it. The filter applies to the
        /// column named by the search-by drop-down and is a case-insensitive "contains" match done
        /// by upper-casing both sides. The row count is saved so GetPage_AllowCode can work out the
        /// page range.
        /// </summary>
        private void gvAllowCode_DataBind()
        {
            DataTable dtGVall = LoadAllowCodesAndDesc();
            DataTable dtGV = new DataTable();

            if (txtSearch_AllowCode.Text.Trim() != "")
            {
                EnumerableRowCollection<DataRow> results = dtGVall.AsEnumerable().Where(r => r.Field<String>(ddlSearchBy_AllowCode.SelectedValue).ToUpper().Contains(txtSearch_AllowCode.Text.ToUpper()));
                // CopyToDataTable throws on an empty sequence, so an empty match falls back to an
                // empty table with no columns.
                dtGV = results != null ? results.Any() ? results.CopyToDataTable() : dtGV : dtGV;
            }
            else
            {
                dtGV = dtGVall.Copy();
            }

            this.ViewState["rowcount_allowcode"] = dtGV.Rows.Count;
            GetPage_AllowCode();
            // Takes the rows of the current page. For example, page 3 with size 10 gives pstart 21
            // and pend 30, so Skip(20).Take(10). A page with no rows binds an empty table.
            gvAllowCode.DataSource = dtGV.AsEnumerable().Skip(pstart_allowcode - 1).Take(pend_allowcode - (pstart_allowcode - 1)).Count() > 0 ? dtGV.AsEnumerable().Skip(pstart_allowcode - 1).Take(pend_allowcode - (pstart_allowcode - 1)).CopyToDataTable() : new DataTable();
            gvAllowCode.DataBind();
        }

        /// <summary>
        /// Works out the page count and the row range of the current page. rowcount/psize is
        /// integer division, so Math.Floor works on a value that is already truncated, and a
        /// remainder adds one page: 23 rows of size 10 give 2 + 1 = 3 pages. With 0 rows the page
        /// count is 0.
        /// </summary>
        private void GetPage_AllowCode()
        {
            psize_allowcode = Convert.ToInt16(ddlPageSize_AllowCode.SelectedValue);
            if (this.ViewState["rowcount_allowcode"] != null)
                rowcount_allowcode = (Int32)this.ViewState["rowcount_allowcode"];
            pcount_allowcode = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount_allowcode / psize_allowcode)));

            if (rowcount_allowcode % psize_allowcode != 0)
                pcount_allowcode = pcount_allowcode + 1;

            this.ViewState["pcount_allowcode"] = pcount_allowcode;
            // Turns the 1-based page number into a 1-based inclusive row range: page 2 of size 10
            // gives rows 11 to 20.
            pstart_allowcode = ((startcount_allowcode - 1) * psize_allowcode) + 1;
            pend_allowcode = (pstart_allowcode - 1) + psize_allowcode;
            this.ViewState["startcount_allowcode"] = startcount_allowcode;
            lblFoundRecord_allowcode.Text = rowcount_allowcode.ToString() + " Record found.";
        }

        private void ClearControls_ClearAllowCode()
        {
            txtSearch_AllowCode.Text = "";
            ddlSearchBy_AllowCode.SelectedIndex = 0;
        }
        #endregion area

        #region function - pages events/actions (pCodeSetup)

        /// <summary>
        /// Loads the full allowance code list from the service once and then reuses it from
        /// ViewState. The table therefore travels inside the page's ViewState on every postback,
        /// and searching or paging never calls the service again. Tables[0] requires the returned
        /// set to have at least one table.
        /// </summary>
        protected DataTable LoadAllowCodesAndDesc()
        {
            DataTable dtGV = new DataTable();

            if ((DataTable)this.ViewState["dtAllowCodes"] == null)
            {
                GLBALClient svrGL = new GLBALClient();
                dtGV = svrGL.GetAllAllowCodesAndDesc(GetAccessToken()).Tables[0];

                this.ViewState["dtAllowCodes"] = dtGV;
            }
            else
            {
                dtGV = (DataTable)this.ViewState["dtAllowCodes"];
            }
            return dtGV;
        }

        /// <summary>
        /// Fills the filter object with the session's country, trimmed and upper-cased, and the
        /// session's customised company, upper-cased. It then loads the codes of the filter's
        /// category and converts the list into a DataTable.
        /// </summary>
        private DataTable LoadCodeByCategory(CodeClass obj, string sortby)
        {
            CodeService.CodeBALClient svrCode = new CodeService.CodeBALClient();
            Period p = new Period();
            List<CodeClass> lstcode = new List<Lorrerex.eSolution.ePayroll.BO.Code>();
            List<CodeClass> lstcodell = new List<Lorrerex.eSolution.ePayroll.BO.Code>();
            DataTable dt = new DataTable();
            p.IniYear = Convert.ToInt16(LoginSession.Year);

            obj.COUNTRY = Lorrerex.DataUtil.Extensions.ToStringTrim(EPayrollSession.Country).ToUpper();
            obj.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();

            lstcode = svrCode.LoadAllCodeByCategory(obj, GetAccessToken());

            DataTable table = lstcode.ToTable();
            return table;
        }

        /// <summary>
        /// The category comes from the row's first or second category drop-down, depending on which
        /// value box opened the popup. The loaded codes are cached in ViewState under that
        /// category, so the service is only called again when the category changes.
        /// </summary>
        private void gvCode_DataBind()
        {
            string category = string.Empty;
            CodeClass objCode = new CodeClass();
            DropDownList ddlCategoryCode1 = gvGLOutputMapping.Rows[this.ViewState["gvGLOutputMapping_RowIndex"].ToInt()].FindControl("ddlCategoryCode1") as DropDownList;
            DropDownList ddlCategoryCode2 = gvGLOutputMapping.Rows[this.ViewState["gvGLOutputMapping_RowIndex"].ToInt()].FindControl("ddlCategoryCode2") as DropDownList;
            if (this.ViewState["gvGLOutputMapping_TargetControlID"].ToString() == "txtCatVal1")
                category = ddlCategoryCode1.SelectedValue;
            else if (this.ViewState["gvGLOutputMapping_TargetControlID"].ToString() == "txtCatVal2")
                category = ddlCategoryCode2.SelectedValue;

            DataTable dtGVAll = new DataTable();
            if (this.ViewState["SelectedCategory"] != null && category == (string)this.ViewState["SelectedCategory"])
            {
                dtGVAll = (DataTable)this.ViewState["dtCodeByCategory"];
            }
            else
            {
                objCode.Category.Code = category;
                dtGVAll = LoadCodeByCategory(objCode, "D");
                // When a category has no codes, both cache entries are cleared, so the next
                // opening asks the service again instead of reusing an empty result.
                if (dtGVAll.Rows.Count <= 0)
                {
                    gvCode.DataSource = null;
                    gvCode.DataBind();
                    this.ViewState["SelectedCategory"] = null;
                    this.ViewState["dtCodeByCategory"] = null;
                }
                else
                {
                    dtGVAll.DefaultView.Sort = dtGVAll.Columns["DESC"].ColumnName + " ASC";
                    // Only the CODE and DESC columns are kept, which keeps the cached ViewState
                    // table small.
                    ToGvCodeTable(ref dtGVAll, "CodeByCategory");
                    this.ViewState["dtCodeByCategory"] = dtGVAll;
                    this.ViewState["SelectedCategory"] = objCode.Category.Code;
                }
            }

            DataTable dtGV = new DataTable();
            if (txtSearch_Code.Text.Trim() != "")
            {
                EnumerableRowCollection<DataRow> results = dtGVAll.AsEnumerable().Where(r => r.Field<String>(ddlSearchBy_Code.SelectedValue).ToUpper().Contains(txtSearch_Code.Text.ToUpper()));
                dtGV = results != null ? results.Any() ? results.CopyToDataTable() : dtGV : dtGV;
            }
            else
            {
                dtGV = dtGVAll.Copy();
            }

            this.ViewState["rowcount_code"] = dtGV.Rows.Count;
            GetPage_Code();
            gvCode.DataSource = dtGV.AsEnumerable().Skip(pstart_code - 1).Take(pend_code - (pstart_code - 1)).Count() > 0 ? dtGV.AsEnumerable().Skip(pstart_code - 1).Take(pend_code - (pstart_code - 1)).CopyToDataTable() : new DataTable();
            gvCode.DataBind();
        }

        /// <summary>
        /// Removes every column except CODE and DESC. The columns are collected first and removed
        /// afterwards, because changing a DataTable's Columns collection while a foreach runs over
        /// it throws InvalidOperationException.
        /// </summary>
        private void ToGvCodeTable(ref DataTable sourceTable, string tableName)
        {
            List<DataColumn> lstDelCol = new List<DataColumn>();

            foreach (DataColumn col in sourceTable.Columns)
            {
                if (col.ColumnName != "CODE" && col.ColumnName != "DESC")
                {
                    lstDelCol.Add(col);
                }
            }

            if (lstDelCol.Count > 0)
            {
                foreach (DataColumn col in lstDelCol)
                {
                    sourceTable.Columns.Remove(col);
                }
            }
        }

        /// <summary>
        /// Same page arithmetic as GetPage_AllowCode, applied to the code list and its own
        /// ViewState keys.
        /// </summary>
        private void GetPage_Code()
        {
            psize_code = Convert.ToInt16(ddlPageSize_Code.SelectedValue);
            if (this.ViewState["rowcount_code"] != null)
                rowcount_code = (Int32)this.ViewState["rowcount_code"];
            pcount_code = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount_code / psize_code)));

            if (rowcount_code % psize_code != 0)
                pcount_code = pcount_code + 1;

            this.ViewState["pcount_code"] = pcount_code;
            pstart_code = ((startcount_code - 1) * psize_code) + 1;
            pend_code = (pstart_code - 1) + psize_code;
            this.ViewState["startcount_code"] = startcount_code;
            lblFoundRecord_code.Text = rowcount_code.ToString() + " Record found.";
        }

        private void ClearControls_ClearCode()
        {
            txtSearch_Code.Text = "";
            ddlSearchBy_Code.SelectedIndex = 0;
        }
        /// <summary>
        /// Reads and fills the same ViewState entry and service call as LoadAllowCodesAndDesc, so
        /// both methods share one cached allowance list.
        /// </summary>
        protected DataTable LoadCodesAndDesc()
        {
            DataTable dtGV = new DataTable();

            if ((DataTable)this.ViewState["dtAllowCodes"] == null)
            {
                GLBALClient svrGL = new GLBALClient();
                dtGV = svrGL.GetAllAllowCodesAndDesc(GetAccessToken()).Tables[0];

                this.ViewState["dtAllowCodes"] = dtGV;
            }
            else
            {
                dtGV = (DataTable)this.ViewState["dtAllowCodes"];
            }
            return dtGV;
        }

        protected void txtSearch_Code_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtSearch_Code.Text == string.Empty)
                {
                    OpenDB();
                    gvCode_DataBind();
                    CloseDB();
                }
                else
                {
                    OpenDB();
                    gvCode_DataBind();
                    CloseDB();
                }
            }
            catch (SqlException ex)
            {
                // As in the allowance search, only SqlException is rewrapped with its message, and
                // the finally block keeps the popup open and moves focus back to the search box.
                throw new Exception(ex.Message);
            }
            finally
            {
                mpeCode.Show();
                txtSearch_Code.Focus();
            }
        }

        protected void gvCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // CODE must be one of gvCode's DataKeyNames. The value goes into txtCatVal1 or
                // txtCatVal2 of the saved row, whichever box opened the popup.
                string item = gvCode.DataKeys[gvCode.SelectedIndex].Values["CODE"].ToString();
                TextBox txt_catval1 = gvGLOutputMapping.Rows[this.ViewState["gvGLOutputMapping_RowIndex"].ToInt()].FindControl("txtCatVal1") as TextBox;
                TextBox txt_catval2 = gvGLOutputMapping.Rows[this.ViewState["gvGLOutputMapping_RowIndex"].ToInt()].FindControl("txtCatVal2") as TextBox;
                if (this.ViewState["gvGLOutputMapping_TargetControlID"].ToString() == "txtCatVal1")
                    txt_catval1.Text = item;
                else if (this.ViewState["gvGLOutputMapping_TargetControlID"].ToString() == "txtCatVal2")
                    txt_catval2.Text = item;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Mirrors gvAllowCode_DataBound for the code popup, using pcount_code and startcount_code
        /// set by GetPage_Code earlier in the same request.
        /// </summary>
        protected void gvCode_DataBound(object sender, EventArgs e)
        {
            try
            {
                gvCode.PageIndex = startcount_code - 1;
                if (ddlPages_Code != null)
                {
                    ddlPages_Code.Items.Clear();
                    for (int i = 0; i < (pcount_code); i++)
                    {
                        Int32 ic = i + 1;
                        ListItem lt = new ListItem(ic.ToString(), ic.ToString());
                        ddlPages_Code.Items.Add(lt);
                        if (i == (gvCode.PageIndex))
                            lt.Selected = true;
                    }
                }
                if (lblPageCount_Code != null)
                    lblPageCount_Code.Text = pcount_code.ToString();

                btnFirst_Code.Enabled = true;
                btnFirst_Code.CssClass = "moveFirst";
                btnPrevious_Code.Enabled = true;
                btnPrevious_Code.CssClass = "movePrevious";
                btnLast_Code.Enabled = true;
                btnLast_Code.CssClass = "moveLast";
                btnNext_Code.Enabled = true;
                btnNext_Code.CssClass = "moveNext";

                if (ddlPages_Code.Items.Count == 1)
                {
                    btnFirst_Code.Enabled = false;
                    btnFirst_Code.CssClass = "moveFirstBw";
                    btnPrevious_Code.Enabled = false;
                    btnPrevious_Code.CssClass = "movePreviousBw";
                    btnLast_Code.Enabled = false;
                    btnLast_Code.CssClass = "moveLastBw";
                    btnNext_Code.Enabled = false;
                    btnNext_Code.CssClass = "moveNextBw";
                }
                else
                {
                    if (gvCode.PageIndex == 0)
                    {
                        btnFirst_Code.Enabled = false;
                        btnFirst_Code.CssClass = "moveFirstBw";
                        btnPrevious_Code.Enabled = false;
                        btnPrevious_Code.CssClass = "movePreviousBw";
                        btnLast_Code.Enabled = true;
                        btnLast_Code.CssClass = "moveLast";
                        btnNext_Code.Enabled = true;
                        btnNext_Code.CssClass = "moveNext";
                    }

                    if ((gvCode.PageIndex + 1) == pcount_code)
                    {
                        btnLast_Code.Enabled = false;
                        btnLast_Code.CssClass = "moveLastBw";
                        btnNext_Code.Enabled = false;
                        btnNext_Code.CssClass = "moveNextBw";
                        btnFirst_Code.Enabled = true;
                        btnFirst_Code.CssClass = "moveFirst";
                        btnPrevious_Code.Enabled = true;
                        btnPrevious_Code.CssClass = "movePrevious";
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
        }

        protected void ddlPageSize_Code_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvCode.EditIndex >= 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                    return;
                }
                // startcount_code has its default of 1 here, so a new page size starts again at
                // the first page.
                gvCode.PageSize = (int)Convert.ToInt16(ddlPageSize_Code.SelectedValue);
                OpenDB();
                gvCode_DataBind();
                mpeCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }

        protected void ddlPages_Code_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvCode.EditIndex >= 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                    return;
                }

                psize_code = Convert.ToInt16(ddlPageSize_Code.SelectedValue);
                startcount_code = ddlPages_Code.SelectedIndex + 1;
                OpenDB();
                gvCode_DataBind();
                mpeCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }

        protected void Paginate_Code(object sender, CommandEventArgs e)
        {
            try
            {
                mpeCode.Show();
                if (gvCode.EditIndex >= 0)
                {
                    MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                    return;
                }

                // As in Paginate_AllowCode, the page count and current page are restored from
                // ViewState before they are moved, because the fields are fresh on each request.
                psize_code = Convert.ToInt16(ddlPageSize_Code.SelectedValue);
                if (this.ViewState["pcount_code"] != null)
                    pcount_code = (Int32)this.ViewState["pcount_code"];
                if (this.ViewState["startcount_code"] != null)
                    startcount_code = (Int32)this.ViewState["startcount_code"];
                Int32 pIndex = startcount_code - 1;
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        startcount_code = 1;
                        break;

                    case "prev":
                        if (pIndex > 0)
                        {
                            startcount_code -= 1;
                        }
                        break;

                    case "next":
                        if (pIndex < (pcount_code - 1))
                        {
                            startcount_code += 1;
                        }
                        break;

                    case "last":
                        // Math.Max keeps the page at 1 when the filtered list has no rows and the
                        // page count is 0.
                        startcount_code = Math.Max(pcount_code, 1);
                        break;
                }
                OpenDB();
                gvCode_DataBind();
                CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }

        protected void imgCatVal1_Click(object sender, EventArgs e)
        {
            try
            {
                Button button = sender as Button;
                GridViewRow gvr = button.Parent.Parent as GridViewRow;
                // Marks the first value box of this row as the target, so gvCode_DataBind uses the
                // category from ddlCategoryCode1 and the chosen code is written into txtCatVal1.
                this.ViewState["gvGLOutputMapping_TargetControlID"] = "txtCatVal1";
                this.ViewState["gvGLOutputMapping_RowIndex"] = gvr.RowIndex;
                ClearControls_ClearCode();
                OpenDB();
                gvCode_DataBind();
                mpeCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }

        protected void imgCatVal2_Click(object sender, EventArgs e)
        {
            try
            {
                Button button = sender as Button;
                GridViewRow gvr = button.Parent.Parent as GridViewRow;
                // Same as imgCatVal1_Click, except the target is the second value box, so the
                // category comes from ddlCategoryCode2 and the chosen code goes into txtCatVal2.
                this.ViewState["gvGLOutputMapping_TargetControlID"] = "txtCatVal2";
                this.ViewState["gvGLOutputMapping_RowIndex"] = gvr.RowIndex;
                ClearControls_ClearCode();
                OpenDB();
                gvCode_DataBind();
                mpeCode.Show();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return;
            }
            finally
            {
                CloseDB();
            }
        }
        #endregion area
    }
}
