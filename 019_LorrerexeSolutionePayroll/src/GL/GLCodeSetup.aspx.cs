/*
 * Maintains GL codes on a web page. It lists them in a grid with search, sort and, for one GLID, a
 * category filter, and it adds, edits and deletes entries through a modal popup. Page_Load reads
 * GLID from the database on every request. That value decides which extra fields are shown and
 * saved, and whether records go through the GLBALClient service or through GLAdapter's table
 * methods. Loaded rows are cached in ViewState through TempTable, so sorting and multi-row
 * deletion reuse them across postbacks. Work against DbConn is wrapped in OpenDB/CloseDB, and
 * successful inserts and updates write audit records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.eSolution.ePayroll.AuditService;

using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLCodeSetup : Core.EPayrollBasePage
    {
        /// <summary>
        /// Handlers assign a fresh GLAdapter here before they use it, so the field carries no state
        /// from one handler to the next.
        /// </summary>
        GLAdapter glAdapter;
        /// <summary>
        /// Created only in gvGLCode_DataBind for the EVVIRIO case, just before
        /// BindGLCategoryDropdownList needs it.
        /// </summary>
        SetupAdapter setupAdapter;
        /// <summary>
        /// Grid rows cached in ViewState under "GLCODE". The first read with an empty cache opens
        /// the DB and runs gvGLCode_DataBind, which assigns this property and also rebinds the grid
        /// as a side effect.
        /// </summary>
        DataTable TempTable
        {
            get
            {
                if (ViewState["GLCODE"] == null)
                {
                    OpenDB();
                    gvGLCode_DataBind();
                    CloseDB();
                }
                return (DataTable)ViewState["GLCODE"];
            }
            set
            {
                ViewState["GLCODE"] = value;
            }
        }

        /// <summary>
        /// Filled in Page_Load and stored as CREATEDUSERID or CHANGESUSERID on saves.
        /// </summary>
        string epayrollUserID = string.Empty;
        string userID = string.Empty;
        /// <summary>
        /// Service client used by auditRecord to store audit rows.
        /// </summary>
        AuditBALClient auditBAL = new AuditBALClient();

        /// <summary>
        /// Empty until Page_Load sets it. Almost every branch in this class compares against it, so
        /// it must be set before any binding or saving runs.
        /// </summary>
        string GLID = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, because the field is not persisted
            // between requests and the handlers below depend on it.
            GetCustomGLID(ref GLID);
            if (Session["EPayrollToken"] != null)
                epayrollUserID = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).SUserId;

            if (Session["LoginToken"] != null)
                userID = ((LoginToken)Session["LoginToken"]).EmpNo;

            // When the EPayrollToken session entry is missing or has no user ID, the LoginToken
            // employee number is used instead. If both are missing the value stays empty.
            if (string.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userID;

            // Only on the first load does this set control visibility per GLID, load the grid and
            // clear the entry form, in that order.
            if (!IsPostBack)
            {     
                OpenDB();
                InitializeControls();
                CloseDB();
            }

            // Adds a client-side onpaste handler that returns false, so the browser blocks pasting
            // into the code box and the hidden original-value boxes.
            txtGLCODE.Attributes.Add("onpaste", "return false");

            txtOGLCODE.Attributes.Add("onpaste", "return false");
            txtOGLType.Attributes.Add("onpaste", "return false");
            txtID.Attributes.Add("onpaste", "return false");
        }

        /// <summary>
        /// Handles both insert and update, chosen by the button text that gvGLCode_RowEditing sets
        /// to "Update". It builds two forms of the record: the values dictionary for GLAdapter's
        /// table methods and a BO.GL object for the service. gl stays an empty BO.GL unless a GLID
        /// branch below fills it, and only the service path reads it.
        /// </summary>
        protected void btnAddGLCode_Click(object sender, EventArgs e)
        {
            glAdapter = new GLAdapter();

            // Keys are the column names that GLAdapter's duplicate check, save and update methods
            // receive.
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("ID", txtID.Text.Trim());
            values.Add("GLCODE", txtGLCODE.Text.Trim());
            values.Add("DESC", txtDESC.Text.Trim());
            values.Add("GLTYPE", ddlGLTYPE.SelectedValue);
            values.Add("SEQ", txtSEQ.Text.Trim());
            values.Add("CONTROL", txtCONTROL.Text.Trim());

            Lorrerex.eSolution.ePayroll.BO.GL gl = new BO.GL();
            if (GLID == "BS")
            {
                values.Add("TAXCODE", txtTaxCode.Text.Trim());
                // A blank posting key is stored as null. Otherwise the trimmed text is parsed, so
                // " 40 " becomes 40, and non-numeric text makes int.Parse throw a FormatException.
                values.Add("POSTINGKEY", (txtPostingKey.Text.Trim() == "" ? (int?)null : int.Parse(txtPostingKey.Text.Trim())));
                gl = new BO.GL()
                {
                    CODE = GLID,
                    GLCODE = txtGLCODE.Text.Trim(),
                    GLDESC = txtDESC.Text.Trim(),
                    GLTYPE = ddlGLTYPE.SelectedValue,
                    SEQ = txtSEQ.Text.Trim(),
                    CONTROL = txtCONTROL.Text.Trim(),
                    CHANGEDATE = glAdapter.GetTodayDateTimeFormat(),
                    TAXCODE = txtTaxCode.Text.Trim(),
                    POSTINGKEY = (txtPostingKey.Text.Trim() == "" ? (int?)null : int.Parse(txtPostingKey.Text.Trim()))
                };
            }


            // EXCLITAS requires a division code. The check returns before the connection is opened
            // and reopens the popup with the message.
            if (GLID == "EXCLITAS")
            {
                //Division Code
                string errMsg = string.Empty;

                if (txtDivision_Code.Text.Trim() == string.Empty)
                {
                    errMsg = "Division Code should not be blank.";
                    MsgBox.ErrPrompt(this.Page, errMsg);
                    lblAddNewErrMsg.Text = errMsg + "       ";
                    // Showing the modal again keeps the entry popup open after the postback, so
                    // the user can correct the input without retyping.
                    mpeGLCode.Show();
                    return;
                }

                values.Add("DIVISION_CODE", txtDivision_Code.Text.Trim());
                values.Add("PROFIT_CENTRE", txtProfit_Centre.Text.Trim());
                values.Add("BUSINESS_AREA", txtBusiness_Area.Text.Trim());
           
                gl = new BO.GL()
                {
                    CODE = GLID,
                    GLCODE = txtGLCODE.Text.Trim(),
                    GLDESC = txtDESC.Text.Trim(),
                    GLTYPE = ddlGLTYPE.SelectedValue,
                    SEQ = txtSEQ.Text.Trim(),
                    CONTROL = txtCONTROL.Text.Trim(),
                    CHANGEDATE = glAdapter.GetTodayDateTimeFormat(),
                    DIVISION_CODE = txtDivision_Code.Text.Trim(),
                    PROFIT_CTR = txtProfit_Centre.Text.Trim(),
                    BUSINESS_AREA = txtBusiness_Area.Text.Trim()
                };

            }

            // GARVOVAN saves through the service path, which uses gl.SAP_TEXT_CODE.
            if (GLID == "GARVOVAN")
            {
                values.Add("SAP_TEXT_CODE", txtDivision_Code.Text.Trim());
                gl = new BO.GL()
                {
                    CODE = GLID,
                    GLCODE = txtGLCODE.Text.Trim(),
                    GLDESC = txtDESC.Text.Trim(),
                    GLTYPE = ddlGLTYPE.SelectedValue,
                    SEQ = txtSEQ.Text.Trim(),
                    CONTROL = txtCONTROL.Text.Trim(),
                    CHANGEDATE = glAdapter.GetTodayDateTimeFormat(),
                    SAP_TEXT_CODE = txtSAP_TEXT_CODE.Text.Trim()
                };

            }
            
            // SASS stores the checkbox state as a boolean flag, both in values and in gl.
            if (GLID == "SASS")
            {
                values.Add("IS_SPLIT", chkIS_SPLIT.Checked);
                gl = new BO.GL()
                {
                    CODE = GLID,
                    GLCODE = txtGLCODE.Text.Trim(),
                    GLDESC = txtDESC.Text.Trim(),
                    GLTYPE = ddlGLTYPE.SelectedValue,
                    SEQ = txtSEQ.Text.Trim(),
                    CONTROL = txtCONTROL.Text.Trim(),
                    CHANGEDATE = glAdapter.GetTodayDateTimeFormat(),
                    IS_SPLIT = chkIS_SPLIT.Checked
                };
            }

            // GEPL and TSA_SAP share one free-text custom field box. RenderCustomizedItems only
            // changes its label.
            if (GLID == "GEPL" || GLID == "TSA_SAP")
            {
                values.Add("CUSTOM_FIELD", txtCustomField.Text.Trim());
                gl = new BO.GL()
                {
                    CODE = GLID,
                    GLCODE = txtGLCODE.Text.Trim(),
                    GLDESC = txtDESC.Text.Trim(),
                    GLTYPE = ddlGLTYPE.SelectedValue,
                    SEQ = txtSEQ.Text.Trim(),
                    CONTROL = txtCONTROL.Text.Trim(),
                    CHANGEDATE = glAdapter.GetTodayDateTimeFormat(),
                    CUSTOM_FIELD = txtCustomField.Text.Trim()
                };
            }
            // JCD builds no gl, so it is saved through GLAdapter. It first checks the numeric
            // range of the code for the selected type, and a failure shows the message and keeps
            // the popup open.
            if (GLID == "JCD")
            {
                string invalidMsg = string.Empty;
                bool valid = IsValidGLCode(GLID, txtGLCODE.Text.Trim(), ddlGLTYPE.SelectedValue, ref invalidMsg);
                if (!valid)
                {
                    MsgBox.ErrPrompt(this.Page, invalidMsg);
                    lblAddNewErrMsg.Text = invalidMsg + "       ";
                    mpeGLCode.Show();
                    CloseDB();
                    return;
                }
            }

            // EVVIRIO takes its custom field from lblGLCategoryEntry. That label holds the
            // category picked in the filter dropdown (set in gvGLCode_RowCreated) or the stored
            // category of the row being edited.
            if (GLID == "EVVIRIO")
            {
                values.Add("CUSTOM_FIELD", lblGLCategoryEntry.Text.Trim());
                gl = new BO.GL()
                {
                    CODE = GLID,
                    GLCODE = txtGLCODE.Text.Trim(),
                    GLDESC = txtDESC.Text.Trim(),
                    GLTYPE = ddlGLTYPE.SelectedValue,
                    SEQ = txtSEQ.Text.Trim(),
                    CONTROL = txtCONTROL.Text.Trim(),
                    CHANGEDATE = glAdapter.GetTodayDateTimeFormat(),
                    CUSTOM_FIELD = lblGLCategoryEntry.Text.Trim()
                };
            }

            // The connection opened here is closed on every exit below, including each early
            // return.
            OpenDB();

            //save
            if (btnAddGLCode.Text != "Update")
            {
                // Any button text other than "Update" is treated as a new record, so creation user
                // and date are added only here.
                values.Add("CREATEDUSERID", epayrollUserID);
                values.Add("CREATEDDATE", glAdapter.GetTodayDateTimeFormat());

                // EXCLITAS uses its own duplicate check. For both checks a false result means the
                // code already exists, and the popup reopens with the message.
                if (GLID == "EXCLITAS")
                {
                    if (!glAdapter.GLCode_CheckDuplicate_New(ref DbConn, values))
                {
                    string errMsg = "The specified GL CODE already exists. Please use another GL CODE.";
                    MsgBox.ErrPrompt(this.Page, errMsg);
                    lblAddNewErrMsg.Text = errMsg + "       ";

                    mpeGLCode.Show();
                    CloseDB();
                    return;
                }
                }
                else
                {
                    if (!glAdapter.GLCode_CheckDuplicate(ref DbConn, values))
                    {
                        string errMsg = "The specified GL CODE already exists. Please use another GL CODE.";
                        MsgBox.ErrPrompt(this.Page, errMsg);
                        lblAddNewErrMsg.Text = errMsg + "       ";

                        mpeGLCode.Show();
                        CloseDB();
                        return;
                    }
                }


                bool saveSuccess = false;
                // The same seven GLIDs are listed again in the update branch and in
                // gvGLCode_DataBind. A GLID added to one list must be added to all three, or
                // saving and loading will use different stores.
                if (GLID == "BS" || GLID == "EXCLITAS" || GLID == "GARVOVAN" || GLID == "SASS" || GLID == "GEPL" || GLID == "TSA_SAP" || GLID == "EVVIRIO")
                {
                    GLBALClient client = new GLBALClient();
                    saveSuccess = client.SAVE_GL_CODE(GetAccessToken().User, gl, GetAccessToken());
                }
                else
                {
                    saveSuccess = glAdapter.GLCode_SaveTable(ref DbConn, true, values);
                }

                // On failure the message is read from DbConn.ErrMsg, whichever save path was
                // taken.
                if (!saveSuccess)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // An insert writes two audit rows, one for the code and one for the type, each
                // with an empty old value.
                auditRecord("INSERT", "", txtGLCODE.Text.Trim(), "GLCODE", "GLCODE","");
                auditRecord("INSERT", "", ddlGLTYPE.SelectedValue, "GLCODE", "TYPE", "");

                MsgBox.SaveSuccess(this.Page);
            }
            else //update
            {
                // Update path, reached when gvGLCode_RowEditing has set the button text to
                // "Update".
                values.Add("CHANGESUSERID", epayrollUserID);
                values.Add("CHANGESDATE", glAdapter.GetTodayDateTimeFormat());

                // Used only by GLAdapter.GLCode_UpdateTable. It matches the row by the code it had
                // when editing began (txtOGLCODE) plus its ID, so renaming the code still finds
                // the row.
                Dictionary<string, object> condition = new Dictionary<string, object>();
                condition.Add("GLCODE", txtOGLCODE.Text.Trim());
                condition.Add("ID", txtID.Text.Trim());

                // The duplicate check runs only when the code was changed. Keeping the same code
                // would otherwise match the row being edited and be rejected.
                if (txtGLCODE.Text.Trim() != txtOGLCODE.Text.Trim())
                {
                    if (!glAdapter.GLCode_CheckDuplicate(ref DbConn, values))
                    {
                        string errMsg = "The specified GL CODE already exists. Please use another GL CODE.";
                        MsgBox.ErrPrompt(this.Page, errMsg);
                        lblAddNewErrMsg.Text = errMsg + "       ";

                        mpeGLCode.Show();
                        CloseDB();
                        return;
                    }
                }

                bool updateSuccess = false;
                if (GLID == "BS" || GLID == "EXCLITAS" || GLID == "GARVOVAN" || GLID == "SASS" || GLID == "GEPL" || GLID == "TSA_SAP" || GLID == "EVVIRIO")
                {
                    GLBALClient client = new GLBALClient();
                    // BS identifies the row for the service update by its original GL code, while
                    // the other six GLIDs use the row ID from txtID.
                    if (GLID == "BS")
                        updateSuccess = client.UPDATE_GL_CODE(GetAccessToken().User, gl, new ReportUtility() { Condition = txtOGLCODE.Text.Trim() }, GetAccessToken());
                    else if (GLID == "EXCLITAS" || GLID == "GARVOVAN" || GLID == "SASS" || GLID == "GEPL" || GLID == "TSA_SAP" || GLID == "EVVIRIO")
                        updateSuccess = client.UPDATE_GL_CODE(GetAccessToken().User, gl, new ReportUtility() { Condition = txtID.Text.Trim() }, GetAccessToken());
                }
                else
                {
                    updateSuccess = glAdapter.GLCode_UpdateTable(ref DbConn, true, values, condition);
                }

                if (!updateSuccess)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Audit rows are written only for fields that changed. For a DropDownList, Text
                // returns SelectedValue, so the type comparison is value against value.
                if (txtOGLCODE.Text.Trim() != txtGLCODE.Text.Trim())
                    auditRecord("UPDATE", txtOGLCODE.Text.Trim(), txtGLCODE.Text.Trim(), "GLCODE", "GLCODE","");
                if (txtOGLType.Text.Trim() != ddlGLTYPE.Text.Trim())
                    auditRecord("UPDATE", txtOGLType.Text.Trim(), ddlGLTYPE.SelectedValue, "GLCODE", "GLType", txtGLCODE.Text.Trim() ?? "");

                // Resetting the text makes the next submit an insert again.
                btnAddGLCode.Text = "Save";
                MsgBox.UpdateSuccess(this.Page);
            }

            // Rebinds using the connection that is still open, then clears the form before closing
            // it.
            gvGLCode_DataBind();
            ClearControls();
            CloseDB();
        }

        #region [Validation]

        /// <summary>
        /// Only JCD codes are range-checked. Other GLIDs, empty codes and codes that don't parse as
        /// a long all return true. Type "P" must fall in 6000000000–7999999999 and any other type
        /// in 1000000000–5999999999. For example, "6500000000" passes with type "P" but fails with
        /// any other type, with the Balance Sheet message.
        /// </summary>
        private bool IsValidGLCode(string glid, string glCode, string glType, ref string invalidMsg)
        {
            if (glid.Trim().ToUpper() == "JCD")
            {
                if (!string.IsNullOrEmpty(glCode))
                {
                    long longValue = 0;
                    bool goodLong = IsValidLongInteger(glCode, out longValue);
                    if (goodLong)
                    {
                        if (glType == "P")
                        {
                            bool inRange = IsValidLongIntegerRange(longValue, 6000000000, 7999999999);
                            if (!inRange)
                            {
                                invalidMsg = "The specified GL Account CODE (Profit & Loss) is beyond the range (6000000000 - 7999999999).";
                                return false;
                            }
                        }
                        else
                        {
                            bool inRange = IsValidLongIntegerRange(longValue, 1000000000, 5999999999);
                            if (!inRange)
                            {
                                invalidMsg = "The specified GL Account CODE (Balance Sheet) is beyond the range (1000000000 - 5999999999).";
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps long.TryParse. longValue is 0 when parsing fails, and text beyond the long range
        /// also fails.
        /// </summary>
        private bool IsValidLongInteger(string value, out long longValue)
        {
            if (long.TryParse(value, out longValue))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Both bounds are inclusive, so 5999999999 is inside the balance sheet range and
        /// 6000000000 is not.
        /// </summary>
        private bool IsValidLongIntegerRange(long intValue, long minValue, long maxValue)
        {
            if (intValue >= minValue && intValue <= maxValue)
                return true;
            else
                return false;
        }

        #endregion

        #region Sort / Filter / Row Redit

        /// <summary>
        /// For the three known sort keys this sorts the cached TempTable in a DataView without a
        /// database query. Any other choice reloads from the database, which applies an ORDER BY
        /// built from the same dropdown. Reading TempTable can itself query the DB when the
        /// ViewState cache is empty.
        /// </summary>
        protected void ddlSortyBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataView dv = new DataView(TempTable);

            if (ddlSortyBy.SelectedValue == "GLCODE")
            {
                dv.Sort = "GLCODE";
                gvGLCode.DataSource = dv;
                gvGLCode.DataBind();
            }

            else if (ddlSortyBy.SelectedValue == "GLTYPE")
            {
                dv.Sort = "GLTYPE";
                gvGLCode.DataSource = dv;
                gvGLCode.DataBind();
            }
            else if (ddlSortyBy.SelectedValue == "DESC")
            {
                dv.Sort = "DESC";
                gvGLCode.DataSource = dv;
                gvGLCode.DataBind();
            }
            else
            {
                OpenDB();
                gvGLCode_DataBind();
                CloseDB();
            }
        }

        /// <summary>
        /// Reloads from the database. The filter text and column are read inside gvGLCode_DataBind,
        /// not passed in.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            OpenDB();
            gvGLCode_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Queries the service directly without opening DbConn. It builds the same starts-with
        /// filter as gvGLCode_DataBind and then adds the category condition. The column name is
        /// bracketed with any "]" doubled, and quotes in the search text are doubled, so "O'Neil"
        /// becomes LIKE 'O''Neil%'.
        /// </summary>
        protected void ddlGLCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            GLBALClient client = new GLBALClient();

            string searchBy = "";
            string orderBy = "";

            if (ddlSearchBy.SelectedValue != "" && txtSearch.Text != "")
                searchBy = " WHERE [" + ddlSearchBy.SelectedValue.Replace("]", "]]") + "] LIKE '" + txtSearch.Text.Replace("'", "''") + "%'";

            if (ddlSortyBy.SelectedValue != "")
                orderBy = " ORDER BY [" + ddlSortyBy.SelectedValue.Replace("]", "]]") + "]";

            PrepareQueryFilterForEVVIRIO(ref searchBy);
            TempTable = client.Load_GL_CODE(new ReportUtility() { GLID = GLID, SearchBy = searchBy, OrderBy = orderBy }, GetAccessToken()).Tables[0];

            gvGLCode.DataSource = TempTable;
            gvGLCode.DataBind();
        }

        /// <summary>
        /// Appends an equality on GLCATEGORY using the selected item's display text, not its value.
        /// With an empty searchBy and category X this gives " WHERE GLCATEGORY = 'X'". With an
        /// existing filter it gives " WHERE [DESC] LIKE 'a%' AND GLCATEGORY = 'X'".
        /// </summary>
        private void PrepareQueryFilterForEVVIRIO(ref string searchBy)
        {
            string category = ddlGLCategory.SelectedItem != null ? ddlGLCategory.SelectedItem.Text : string.Empty;
            string gLCategoryFilter = "GLCATEGORY = '" + category.Replace("'", "''") + "'";
            searchBy = searchBy == "" ? " WHERE " + gLCategoryFilter : searchBy + " AND " + gLCategoryFilter;
        }


        /// <summary>
        /// The grid's key value is put under both the GLCODE and ID keys of the lookup condition.
        /// The loaded row fills the form plus the hidden original code and type boxes, which the
        /// update path later uses for its condition, its duplicate check and its audit. Setting
        /// e.Cancel stops the grid's inline edit mode, so editing happens in the popup instead.
        /// </summary>
        protected void gvGLCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            string id = gvGLCode.DataKeys[e.NewEditIndex].Value.ToString();
            Dictionary<string, object> condition = new Dictionary<string, object>();
            condition["GLCODE"] = id;
            condition["ID"] = id;

            glAdapter = new GLAdapter();
            OpenDB();
            if (!glAdapter.GLCode_GetByID(ref DbConn, "GLCODE", condition))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                if (DbConn.dbDataSet.Tables["GLCODE"] != null)
                {
                    if (DbConn.dbDataSet.Tables["GLCODE"].Rows.Count != 0)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["GLCODE"].Rows[0];

                        txtID.Text = dr["ID"].ToString().Trim();
                        txtOGLCODE.Text = dr["GLCODE"].ToString().Trim();
                        txtOGLType.Text = dr["GLTYPE"].ToString().Trim();

                        txtGLCODE.Text = dr["GLCODE"].ToString().Trim();
                        txtDESC.Text = dr["DESC"].ToString().Trim();
                        ddlGLTYPE.SelectedValue = dr["GLTYPE"].ToString().Trim();
                        txtSEQ.Text = dr["SEQ"].ToString().Trim();
                        txtCONTROL.Text = dr["CONTROL"].ToString().Trim();
                        if (GLID == "EVVIRIO")
                        {
                            // Restores the stored category into the label so that saving this row
                            // keeps its category.
                            lblGLCategoryEntry.Text = dr["GLCATEGORY"] == null ? "" : dr["GLCATEGORY"].ToString().Trim();
                        }

                        if (GLID == "BS")
                        {
                            txtTaxCode.Text = dr["TAX_CODE"].ToString().Trim();
                            txtPostingKey.Text = dr["POSTING_KEY"].ToString().Trim();
                        }

                        if (GLID == "EXCLITAS")
                        {
                            txtDivision_Code.Text = dr["DIVISION_CODE"].ToString().ToString().Trim();
                            txtProfit_Centre.Text = dr["PROFIT_CENTRE"].ToString().Trim();
                            txtBusiness_Area.Text = dr["BUSINESS_AREA"].ToString().Trim();
                        }

                        if (GLID == "GARVOVAN")
                        {
                            txtSAP_TEXT_CODE.Text = dr["SAP_TEXT_CODE"].ToString().Trim();
                        }

                        if (GLID == "SASS")
                        {
                            // bool.Parse accepts only "True" or "False" (any case), so the stored
                            // value must convert to one of those strings.
                            chkIS_SPLIT.Checked = bool.Parse(dr["IS_SPLIT"].ToString().Trim());
                        }

                        if (GLID == "GEPL" || GLID == "TSA_SAP")
                        {
                            txtCustomField.Text = dr["CUSTOM_FIELD"].ToString().Trim();
                        }

                        btnAddGLCode.Text = "Update";
                        mpeGLCode.Show();
                    }
                }

                CloseDB();
                e.Cancel = true;
            }
        }

        
        #endregion

        #region Grid View Row Bound

        /// <summary>
        /// Runs for every row the grid creates. Besides the hover colouring, for EVVIRIO it copies
        /// the filter's selected category text into lblGLCategoryEntry, which a new entry is then
        /// saved under.
        /// </summary>
        protected void gvGLCode_RowCreated(object sender, GridViewRowEventArgs e)
        {
            e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#FFFF99'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=''");
            if (GLID == "EVVIRIO")
            {
                lblGLCategoryEntry.Text = ddlGLCategory.SelectedItem == null ? "" : ddlGLCategory.SelectedItem.Text;
            }
        }

        #endregion

        #region Button Click

        #region Delete selected GLCode
        /// <summary>
        /// Checkboxes posted under the shared name chkIDelete arrive as one comma-joined string, so
        /// "3,7" deletes two records in turn. Each ID is looked up in TempTable to find its GL
        /// code. The loop stops at the first relation or delete failure, whose helper has already
        /// closed the DB, and records deleted before that point stay deleted.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (Request.Params["chkIDelete"] != null)
            {
                string ID = Request.Params["chkIDelete"].ToString();
                string[] iDeleteArr = ID.Split(',');
                string iD = "";
                for (int i = 0; i < iDeleteArr.Length; i++)
                {
                    iD = iDeleteArr[i];
                    Dictionary<string, object> condition = new Dictionary<string, object>();
                    condition.Add("ID", iD.Trim());                  

                    // The ID is placed unquoted into the filter expression, so it is compared as a
                    // number against the ID column.
                    DataRow[] rows = TempTable.Select("ID=" + iD);
                    condition.Add("GLCODE", rows[0]["GLCODE"].ToString().Trim());

                    glAdapter = new GLAdapter();

                    if (!CheckRelation(ref DbConn, glAdapter, condition))
                        return;
                    if (!GLCode_Delete(ref DbConn, glAdapter, condition))
                        return;
                }

                MsgBoxPayroll(this.Page, MessageIcon.Success, "Records are deleted successfully!", false, null);
                gvGLCode_DataBind();
            }
            else
                MsgBox.MsgPrompt(this.Page, "Select one of the record to select.");
            CloseDB();
        }
        #endregion

        /// <summary>
        /// Deletes the single row whose button was clicked. The button sits in a cell, so its
        /// grandparent is the GridViewRow. Unlike the multi-row delete, the condition holds only
        /// GLCODE.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            GridViewRow row = button.Parent.Parent as GridViewRow;
            string id = gvGLCode.DataKeys[row.RowIndex].Value.ToString();
            Dictionary<string, object> condition = new Dictionary<string, object>();
            condition.Add("GLCODE", id.Trim());
            

            OpenDB();
            
            glAdapter = new GLAdapter();
            if (!CheckRelation(ref DbConn, glAdapter, condition))
                return;

            if (!GLCode_Delete(ref DbConn, glAdapter, condition))
                return;
        
            MsgBox.DeletSuccess(this.Page);
            gvGLCode_DataBind();
            CloseDB();
        }

        /// <summary>
        /// Resetting the button text turns a cancelled edit back into insert mode for the next time
        /// the popup opens.
        /// </summary>
        protected void btnCancelGLCode_Click(object sender, EventArgs e)
        {
            ClearControls();
            btnAddGLCode.Text = "Save";
        }

        /// <summary>
        /// Passes the current sort and GLID to the report page through Session before redirecting.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            Session["GLCODE_ORDERBY"] = " ORDER BY [" + ddlSortyBy.SelectedValue.Replace("]", "]]") + "]";
            Session["GLCODE"] = GLID;
            Response.Redirect("GLCodeReport.aspx");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get GLID from epayrollcust
        /// </summary>
        private void GetCustomGLID(ref string glid)
        {
            // Opens and closes its own connection, so it can run before any other DB work in
            // Page_Load.
            OpenDB();
            glAdapter = new GLAdapter();
            glAdapter.GetCODE(ref DbConn, ref glid);
            CloseDB();
        }

        /// <summary>
        /// Central loader for the grid. It builds the search and order clauses, loads rows from the
        /// service for the seven listed GLIDs or from GLAdapter otherwise, stores them in TempTable
        /// and binds the grid. The adapter path and the EVVIRIO category picklist read DbConn, so
        /// callers must have opened it first.
        /// </summary>
        private void gvGLCode_DataBind()
        {
            glAdapter = new GLAdapter();
            string searchBy = "";
            string orderBy = "";

            if (ddlSearchBy.SelectedValue != "" && txtSearch.Text != "")
                searchBy = " WHERE [" + ddlSearchBy.SelectedValue.Replace("]", "]]") + "] LIKE '" + txtSearch.Text.Replace("'", "''") + "%'";

            if (ddlSortyBy.SelectedValue != "")
                orderBy = " ORDER BY [" + ddlSortyBy.SelectedValue.Replace("]", "]]") + "]";

            bool IsOpenSuccess = false;

            if (GLID == "BS" || GLID == "EXCLITAS" || GLID == "GARVOVAN" || GLID == "SASS" || GLID == "GEPL" || GLID == "TSA_SAP" || GLID == "EVVIRIO")
            {
                GLBALClient client = new GLBALClient();

                // EVVIRIO refreshes the category dropdown before filtering, so the filter uses the
                // current selection.
                if (GLID == "EVVIRIO")
                {
                    setupAdapter = new SetupAdapter();
                    BindGLCategoryDropdownList();
                    PrepareQueryFilterForEVVIRIO(ref searchBy);
                    TempTable = client.Load_GL_CODE(new ReportUtility() { GLID = GLID, SearchBy = searchBy, OrderBy = orderBy }, GetAccessToken()).Tables[0];
                }
                else{
                   TempTable = client.Load_GL_CODE(new ReportUtility() { GLID = GLID, SearchBy = searchBy, OrderBy = orderBy }, GetAccessToken()).Tables[0];
                }

              
            }
            else
            {
                // On failure the error is shown and the method returns before binding the grid.
                IsOpenSuccess = glAdapter.GLCode_OpenTable(ref DbConn, "GLCODE", searchBy, orderBy);
                TempTable = DbConn.dbDataSet.Tables["GLCODE"];
                if (!IsOpenSuccess)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }
            }
          
            gvGLCode.DataSource = TempTable;
            gvGLCode.DataBind();

            // Runs after DataBind because it needs the grid rows to exist before it can set their
            // checkboxes.
            if (GLID == "SASS")
            {
                gvGLCode_CheckBoxValue(TempTable);
            }


        }
        /// <summary>
        /// Reads the GLCATEGORY picklist for this GLID through DbConn, which must already be open.
        /// After rebinding it reselects, by text, the category held in lblGLCategoryEntry.
        /// </summary>
        private void BindGLCategoryDropdownList()
        {
            DataTable dataSrc = new DataTable("GLCategory");
            setupAdapter.GetPicklistDataTable(DbConn, ref dataSrc, "GLCATEGORY", GLID, null);
            if (dataSrc != null)
            {
                ddlGLCategory.DataSource = dataSrc;
                ddlGLCategory.DataValueField = "ItemCode";
                ddlGLCategory.DataTextField = "ItemLabel";
                ddlGLCategory.DataBind();
                if (lblGLCategoryEntry.Text != "")
                { 
                   SelectByText(ddlGLCategory, lblGLCategoryEntry.Text); 
                }
            }
        }

        /// <summary>
        /// Does nothing on null arguments or when no item has that text, leaving the current
        /// selection unchanged.
        /// </summary>
        public static void SelectByText(DropDownList ddl, string text)
        {
            if (ddl == null || text == null) return;
            ListItem item = ddl.Items.FindByText(text);
            if (item != null) ddl.SelectedIndex = ddl.Items.IndexOf(item);
        }

        /// <summary>
        /// Visibility is set before binding so the grid renders with the right columns, and the
        /// form is cleared last.
        /// </summary>
        private void InitializeControls()
        {      
            RenderCustomizedItems();          
            gvGLCode_DataBind();
            ClearControls();
        }

        /// <summary>
        /// Pairs grid row N with table row N by RowIndex and ticks the checkbox only when IS_SPLIT
        /// is exactly "True" as a string.
        /// </summary>
        protected void gvGLCode_CheckBoxValue(DataTable dataSource)
        {

            foreach (GridViewRow grid in gvGLCode.Rows)
            {
                CheckBox chkIS_SPLIT = (CheckBox)grid.FindControl("grChkIS_SPLIT");
                bool val;
                val = dataSource.Rows[grid.RowIndex]["IS_SPLIT"].ToString().Trim() == "True" ? true : false;
                chkIS_SPLIT.Checked = val;
            }
        }

        /// <summary>
        /// Shows or hides fields per GLID. Grid columns are matched by header text, so renaming a
        /// header in the markup stops it being hidden here. The shared custom field is hidden by
        /// several blocks and then shown again at the end for TSA_SAP, GEPL and WICA.
        /// </summary>
        private void RenderCustomizedItems()
        {
            if (GLID == "EVVIRIO")
            {
                lblGLCategory.Visible = true;
                ddlGLCategory.Visible = true;
                lblGLCategoryEntry.Visible = true;
                btnPreview.Visible = false;
            }
            else
            {
                lblGLCategory.Visible = false;
                ddlGLCategory.Visible = false;
                lblGLCategoryEntry.Visible = false;
            }
            //Hide controls if not belong to current customer.
            if (GLID != "BS")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "TAX CODE" || d.HeaderText == "POSTING KEY")
                        d.Visible = false;
                lblTaxCode.Visible = false;
                this.txtTaxCode.Visible = false;
                lblPostingKey.Visible = false;
                this.txtPostingKey.Visible = false;
            }

            if (GLID != "EXCLITAS")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "DIVISION CODE" || d.HeaderText == "PROFIT CENTRE" || d.HeaderText == "BUSINESS AREA")
                        d.Visible = false;
                lblDivision.Visible = false;
                txtDivision_Code.Visible = false;
                lblProfitCentre.Visible = false;
                txtProfit_Centre.Visible = false;
                lblBusinessArea.Visible = false;
                txtBusiness_Area.Visible = false;
            }

            if (GLID != "GARVOVAN")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "SAP TEXT CODE")
                        d.Visible = false;
                lblSAPTextCode.Visible = false;
                txtSAP_TEXT_CODE.Visible = false;
            }

            if (GLID != "SASS")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "Split by Pay Item & Employee No")
                        d.Visible = false;
                chkIS_SPLIT.Visible = false;
                lblIS_SPLIT.Visible = false;
            }

            if (GLID != "GEPL")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "GL Account internal ID")
                        d.Visible = false;
                txtCustomField.Visible = false;
                lblCustomField.Visible = false;
            }
            if (GLID != "TSA_SAP")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "Profit Center")
                        d.Visible = false;
                txtCustomField.Visible = false;
                lblCustomField.Visible = false;
            }
            if (GLID == "TSA_SAP")
            {
                lblCustomField.Text = "Profit Center";
            }
            // For any GLID other than WICA this hides the custom field once more, so the final
            // block below is what makes it visible for TSA_SAP and GEPL.
            if (GLID != "WICA")
            {
                foreach (DataControlField d in gvGLCode.Columns)
                    if (d.HeaderText == "Account Type")
                        d.Visible = false;
                txtCustomField.Visible = false;
                lblCustomField.Visible = false;
            }
            if (GLID == "WICA")
            {
                lblCustomField.Text = "Account Type";
            }

            // Runs last so that it overrides the hiding done by the earlier blocks for these three
            // GLIDs.
            if (GLID == "TSA_SAP" || GLID == "GEPL" || GLID == "WICA")
            {
                txtCustomField.Visible = true;
                lblCustomField.Visible = true;
            }
        }

        /// <summary>
        /// Resets the visible entry fields and messages. txtID, the original-value boxes and
        /// lblGLCategoryEntry are left as they are.
        /// </summary>
        private void ClearControls()
        {
            this.txtGLCODE.Text = "";
            this.txtDESC.Text = "";
            this.ddlGLTYPE.SelectedIndex = 0;
            this.txtSEQ.Text = "";
            this.txtCONTROL.Text = "";
            this.lblAddNewErrMsg.Text = "";
            this.lblAddNewMsg.Text = "";
            this.txtTaxCode.Text = "";
            this.txtPostingKey.Text = "";
            this.txtDivision_Code.Text = "";
            this.txtProfit_Centre.Text = "";
            this.txtBusiness_Area.Text = "";
            this.txtSAP_TEXT_CODE.Text = "";
            this.chkIS_SPLIT.Checked = false;
            this.txtCustomField.Text = "";

        }

       
        /// <summary>
        /// A false result from the adapter means the code is still referenced. The adapter's
        /// message is shown with its last 35 characters dropped, and the connection is closed
        /// before returning false.
        /// </summary>
        private bool CheckRelation(ref Lorrerex.DbUtil.DbConnect DbConn, GLAdapter glAdapter, Dictionary<string, object> condition)
        {
            if (!glAdapter.GLCode_CheckRelation(ref DbConn, condition))
            {
                string errMsg = DbConn.ErrMsg.Substring(0, DbConn.ErrMsg.Length - 35);
                MsgBox.MsgPrompt(this.Page, errMsg);
                CloseDB();
                return false;
            }
            return true;
        }
        /// <summary>
        /// On failure this shows the adapter's message and closes the connection, so callers return
        /// at once without calling CloseDB.
        /// </summary>
        private bool GLCode_Delete(ref Lorrerex.DbUtil.DbConnect DbConn, GLAdapter glAdapter, Dictionary<string, object> condition)
        {
            if (!glAdapter.GLCode_DeleteTable(ref DbConn, false, condition))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one audit entry with the period and cycle from LoginSession, the user from
        /// EPayrollSession and the local server time, then sends it through the audit service.
        /// </summary>
        private void auditRecord(string operation, string oldValue, string newValue, string tableName, string field,string description)
        {
            AccessToken token = GetAccessToken();

            Lorrerex.eSolution.ePayroll.BO.Audit audit = new BO.Audit();
            audit.Period.Value = LoginSession.Period;
            audit.Cycle.Code = LoginSession.Cycle;
            audit.Operation = operation;
            audit.OldValue = oldValue;
            audit.NewValue = newValue;
            audit.TableName = tableName;
            audit.FieldName = field;
            audit.User.UserID = EPayrollSession.sUserId;
            audit.TranStamp = DateTime.Now;
            audit.Otherdesciption = description;

            auditBAL.InsertAuditMain(audit, token);
        }

        #endregion
    }
}
