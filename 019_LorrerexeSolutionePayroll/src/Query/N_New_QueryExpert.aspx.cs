/*
 * Lets a user build, save, preview and export row-based record filters. Each grid row holds
 * brackets, a column, an operator, a value and an AND/OR link to the next row. Page_Load picks the
 * mode: the standalone "Q" mode, or an embedded mode set by the querytype parameter, where "W" and
 * "U" read their report ID from session. Selecting a query caches the list in
 * Session["v_querylist"] and loads its rows into gvQueryBuilder. Saving validates every posted row
 * and sends them to InsertQueryExpert, then reloads the list. Preview and export run the stored
 * query string, and export feeds a FlexCel template to produce an Excel or PDF download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ReportDetailService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using FlexCel.Render;
using System.IO.Compression;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.Data;


namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class N_New_QueryExpert : EPayrollBasePage
    {
        #region "Declaration"
        /// <summary>
        /// Built once per request in Page_Load and passed to each service call made by the instance
        /// methods; the static page method builds its own token from session instead.
        /// </summary>
        private AccessToken accesstoken;
        private string sUserId;
        private string sEmpNo;
        private string _FILTER;
        /// <summary>
        /// Defaults to "SG" and is overwritten in Page_Load from the session country; it filters
        /// the column catalogue loaded into the header popup and used for row validation on save.
        /// </summary>
        private string sCountryCode = "SG";
        private string sArrayForCode = "";
        private string sArrayName = "";
        /// <summary>
        /// -99999 means no stored query is selected, and LoadQueryList treats any value of zero or
        /// below the same way. Page_Load replaces it from session only in "W" and "U" modes; an
        /// empty session string yields 0.
        /// </summary>
        private int iReportID = -99999;
        /// <summary>
        /// Report type sent to the load, save and delete services: "Q" unless a querytype parameter
        /// is present, in which case it takes that parameter's trimmed value.
        /// </summary>
        private string QUERYTYPE = "";
        /// <summary>
        /// Filled by CreateReport with the selected query's display name and handed to the template
        /// as QueryParameter.
        /// </summary>
        protected string sQueryParam = "";
        /// <summary>
        /// Stays empty in standalone mode. "W" and "U" are the embedded values the code branches
        /// on, such as hiding EMPSERV columns or applying multi-level row locking.
        /// </summary>
        public string sQueryType = "";
        /// <summary>
        /// Reset to "0" on every request and set to "1" only by
        /// ddlTableSelection_SelectedIndexChanged, so it is "1" just for the response to that
        /// event.
        /// </summary>
        string _ISSHOW_FIELD_DIALOG = "";
        #endregion

        /// <summary>
        /// Chooses the output branch in ExportReport; the numeric values are not otherwise used
        /// here.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #region "Properties"

        /// <summary>
        /// Wraps sUserId, which holds either the session user or the userid query parameter;
        /// btnDeleteQuery_Click sends it as the owner of the query being deleted.
        /// </summary>
        public string UserId
        {
            get { return sUserId; }
            set { sUserId = value; }
        }

        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }
        public string FILTER
        {
            get { return _FILTER; }
            set { _FILTER = value; }
        }

        public string ISSHOW_FIELD_DIALOG
        {
            get
            {
                return _ISSHOW_FIELD_DIALOG;
            }
            set
            {
                _ISSHOW_FIELD_DIALOG = value;
            }
        }
        #endregion

        /// <summary>
        /// Runs before every postback event handler, so anything it resets (preview grid, export
        /// buttons, record count) is only shown changed when a later handler in the same request
        /// sets it again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Retrieve AccessToken From Source
            accesstoken = GetAccessToken();

            // Cleared on each request so the field dialog only opens in the response where a table
            // selection changed.
            ISSHOW_FIELD_DIALOG = "0";

            // The checks run in order, so a session Country of MALAYSIA wins over the country
            // code; any other combination leaves the "SG" default.
            if ( EPayrollSession.CountryCode == "IDN")
                sCountryCode = "ID";
            if (EPayrollSession.CountryCode == "SGP")
                sCountryCode = "SG";
            if (EPayrollSession.Country == "MALAYSIA")
                sCountryCode = "MY";
            QUERYTYPE = "Q";
            sUserId = EPayrollSession.sUserId;

            // Embedded mode: the page is opened with querytype and userid parameters, and the
            // new/share controls are hidden because these queries are per user and not shared.
            if (Request.QueryString["querytype"] != null)
            {
                sQueryType = Request.QueryString["querytype"].ToString().Trim();
                sUserId = Request.QueryString["userid"].ToString().Trim();
                tdIsShare.Visible = false;
                tdNew.Visible = false;
                btnNewQuery.Enabled = false;
                // The three panels are shrunk to fit inside the host page that embeds this one.
                dvQueryExpertDetails.Style.Add("height", "150px !important");
                divTop.Style.Add("height", "218px !important");
                divPreview.Style.Add("height", "125px !important");

                // "W" and "U" keep their current report IDs under separate session keys, so each
                // mode reopens its own stored query; any other querytype leaves iReportID at
                // -99999.
                if (sQueryType == "W")
                {
                    if (Session["iReportWageIDUsed"] != null)
                    {
                        iReportID = Session["iReportWageIDUsed"].ToString() != string.Empty ? Convert.ToInt32(Session["iReportWageIDUsed"].ToString()) : 0;
                    }
                }
                else if (sQueryType == "U")
                {
                    if (Session["iReportIDUsed"] != null)
                    {
                        iReportID = Session["iReportIDUsed"].ToString() != string.Empty ? Convert.ToInt32(Session["iReportIDUsed"].ToString()) : 0;
                    }
                }
                QUERYTYPE = sQueryType;
            }

            // First load only: clears the new-query flag and any pending drag reorder, loads the
            // column catalogue and the query list, and selects iReportID when it is found in the
            // list.
            if (!IsPostBack)
            {
                hfAddNew.Value = "";
                Session["SortQueryBuilder"] = null;
                hfQueryString.Value = "";
                LoadTopGridView();
                LoadQueryList(iReportID);
                Session["list_emp_no"] = null;

                // In standalone mode nothing is selected yet, so the save buttons stay disabled
                // until a query is chosen or a new one is started.
                if (sQueryType == String.Empty)
                {
                    btnSaveAs.Enabled = false;
                    btnSaveQuery.Enabled = false;
                }
            }

            // Export needs a fresh preview: only btnPreview_Click turns these back on, and it runs
            // after this point within the same request.
            btnGeneratePDF.Enabled = false;
            btnGenerateExcel.Enabled = false;

            JqueryConfirmDialog(85);
            // The preview is emptied on every request, so preview results only show in the
            // response produced by btnPreview_Click.
            gvPreview.DataSource = null;
            gvPreview.DataBind();
            lblRecordCount.Text = "0";
            LoadValidationDialog(350, false);
        }

        protected void GetCategoryTableCode()
        {
        }

        /// <summary>
        /// Binds the column catalogue for the current country to the header popup grid; if the
        /// service returns no columns the grid is not rebound and keeps its previous state.
        /// </summary>
        protected void LoadTopGridView()
        {
            ReportCodeM rptCodeMI = new ReportCodeM();
            ReportMainBALClient rptMainBAL = new ReportMainBALClient();
            List<ReportCodeM> gvColumnList = new List<ReportCodeM>();

            rptCodeMI.COUNTRY = sCountryCode;

            gvColumnList = rptMainBAL.LoadColumnGridView(rptCodeMI, accesstoken);

            if (gvColumnList.Count > 0)
            {
                gvHeaderPopup.DataSource = gvColumnList;
                gvHeaderPopup.DataBind();
            }

            HideColumns();
        }

        /// <summary>
        /// Fills the saved-query drop-down and caches the list in Session["v_querylist"] for
        /// LoadQueryByDropDownChange. REPORTID chooses what to select: zero or below means nothing;
        /// in embedded mode that starts a blank new query at once.
        /// </summary>
        protected void LoadQueryList(int REPORTID)
        {
            ReportCodeM rptCodeMI = new ReportCodeM();
            ReportMainBALClient rptMainBAL = new ReportMainBALClient();
            List<ReportCodeM> ListQueryList = new List<ReportCodeM>();

            // Embedded mode filters by the given user, the querytype and the report ID; standalone
            // mode lists the session user's "Q" queries.
            if (Request.QueryString["querytype"] != null)
            {
                rptCodeMI.USERID = sUserId;
                rptCodeMI.REPORTYTPE = QUERYTYPE;
                rptCodeMI.REPORTID = REPORTID;
            }
            else
            {
                rptCodeMI.USERID = EPayrollSession.sUserId;
                rptCodeMI.REPORTYTPE = "Q";
            }

            ListQueryList = rptMainBAL.LoadQueryListByTypeAndUser(rptCodeMI, accesstoken);

            if (ListQueryList.Count > 0)
            {
                ddlExistedReport.DataSource = ListQueryList;
                ddlExistedReport.DataBind();
            }

            Session["v_querylist"] = ListQueryList;

            // Only standalone mode gets a blank first item, which stands for "no query selected"
            // in btnCancel_Click and EnableDisable.
            if (Request.QueryString["querytype"] == null)
            {
                ddlExistedReport.Items.Insert(0, new ListItem("", ""));
            }

            if (REPORTID <= 0)
            {
                ddlIsShared.SelectedValue = "";
                txtNewQueryDescr.Enabled = false;
                btnDeleteQuery.Enabled = false;

                if (Request.QueryString["querytype"] != null)
                {
                    AddNewQuery();
                    btnNewQuery.CommandArgument = "addnew";
                }
                EnableDisable(String.Empty);
            }
            else
            {
                // The ID may be absent from the list, for example after the stored query was
                // removed; the page then falls back to the cleared "C" state with delete disabled.
                if (ddlExistedReport.Items.FindByValue(REPORTID.ToString()) != null)
                {
                    ddlExistedReport.SelectedValue = REPORTID.ToString();
                    rptCodeMI = ListQueryList.Find(x => x.REPORTID == Convert.ToInt32(REPORTID));
                    EnableDisable(String.Empty);
                }
                else
                {
                    ddlExistedReport.SelectedValue = "";
                    ddlIsShared.SelectedValue = "";
                    EnableDisable("C");
                    rptCodeMI = null;
                    btnDeleteQuery.Enabled = false;
                }

                if (rptCodeMI != null)
                {
                    ddlIsShared.SelectedValue = rptCodeMI.ISSHARED;
                    txtNewQueryDescr.Text = rptCodeMI.REPORTDESCR;
                    hfQueryString.Value = rptCodeMI.QUERYSTRING;
                    txtNewQueryDescr.Enabled = true;
                    btnDeleteQuery.Enabled = true;
                }

                // Embedded mode has no separate selection step, so the selected query's rows are
                // loaded right away.
                if (Request.QueryString["querytype"] != null)
                {
                    LoadQueryByDropDownChange();
                }
            }
        }

        /// <summary>
        /// Copies the cached entry matching the selected report ID into the description, share and
        /// hidden query-string fields, then loads its rows. A blank selection in standalone mode
        /// only clears the builder.
        /// </summary>
        protected void LoadQueryByDropDownChange()
        {
            try
            {
                List<ReportCodeM> ListQueryList = (List<ReportCodeM>)Session["v_querylist"];

                ReportCodeM rptCodeMI = new ReportCodeM();
                if (ddlExistedReport.SelectedValue == "" && Request.QueryString["querytype"] == null)
                {
                    ddlIsShared.SelectedValue = "";
                    gvQueryBuilder.DataSource = null;
                    gvQueryBuilder.DataBind();
                }
                else
                {
                    // Needs a numeric selected value that exists in the cached list; otherwise the
                    // conversion or the null entry raises an exception. The catch then empties the
                    // builder, disables save and rethrows the message.
                    rptCodeMI = ListQueryList.Find(x => x.REPORTID == Convert.ToInt32(ddlExistedReport.SelectedValue));
                    lblUserId.Text = rptCodeMI.CUSERID;
                    ddlIsShared.SelectedValue = rptCodeMI.ISSHARED;
                    txtNewQueryDescr.Text = rptCodeMI.REPORTDESCR;
                    txtNewQueryDescr.Enabled = true;
                    hfQueryString.Value = rptCodeMI.QUERYSTRING;
                    btnDeleteQuery.Enabled = true;
                    gvQueryBuilderDataBind();
                    btnSaveAs.Enabled = true;
                }

                if (ddlExistedReport.Items.Count > 0)
                    hfqueryname.Value = ddlExistedReport.SelectedItem.Text;
            }
            catch (Exception ex)
            {
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
                btnSaveQuery.Enabled = false;
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Starts a new query with eight blank rows, each defaulting to "=" and the "---" link.
        /// After binding, rows are numbered 1 to 8 in the second cell and in hiddenID.
        /// </summary>
        protected void AddNewQuery()
        {
            EnableDisable("N");

            DataTable dt = new DataTable();
            dt = CreateEmptyRow();
            for (int i = 0; i < 8; i++)
            {
                dt.Rows.Add();
                dt.Rows[i]["RELTYPE"] = "---";
                dt.Rows[i]["OPERATEFLAG"] = "=";
            }

            gvQueryBuilder.DataSource = dt;
            gvQueryBuilder.DataBind();

            for (int i = 0; i < gvQueryBuilder.Rows.Count; i++)
            {
                gvQueryBuilder.Rows[i].Cells[1].Text = (i + 1).ToString();

                DropDownList ddl = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlRel");
                HiddenField hid = (HiddenField)gvQueryBuilder.Rows[i].FindControl("hiddenID");
                hid.Value = (i + 1).ToString();
                // Only the last row keeps the "---" choice, which marks the end of the condition
                // chain, and its change handler lets the client add a row. The other seven rows
                // lose "---" so each must link with a real relation.
                if (i == 7)
                {
                    ddl.SelectedValue = "---";
                    ddl.Attributes.Add("onchange", "AddNewRow(this.value)");
                }
                else
                {
                    ddl.Items.Remove(ddl.Items.FindByValue("---"));
                }
                gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");

                TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");

                txtFieldValue.Attributes.Add("class", "txtNormal");
            }
            btnNewQuery.CommandArgument = "addnew";
            gvPreview.DataSource = null;
            gvPreview.DataBind();

            // The "addnew" flag is kept in both the command argument and hfAddNew; save, cancel
            // and the row rebuild all read these to tell a new query from an edit.
            hfAddNew.Value = "addnew";
        }

        protected void ddlExistedQuerys_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadQueryByDropDownChange();
            btnSaveQuery.Enabled = true;
        }

        protected void btnNewQuery_Click(object sender, EventArgs e)
        {
            AddNewQuery();
            btnSaveQuery.Enabled = true;
            ddlIsShared.SelectedValue = "0";
            lblUserId.Text = ""; ;
        }

        /// <summary>
        /// With no query selected, the page returns to the empty state. While adding a new query in
        /// standalone mode it abandons the draft. When editing an existing query it reloads the
        /// stored version and drops unsaved edits.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (ddlExistedReport.SelectedValue == string.Empty)
            {
                btnNewQuery.CommandArgument = "";
                ddlIsShared.SelectedValue = "";
                EnableDisable("C");
            }
            else
            {
                if (btnNewQuery.CommandArgument == "addnew")
                {
                    if (Request.QueryString["querytype"] == null)
                    {
                        btnNewQuery.CommandArgument = "";
                        EnableDisable("C");
                        ddlIsShared.SelectedValue = "";
                        btnDeleteQuery.Enabled = false;
                    }
                }
                else
                {
                    LoadQueryByDropDownChange();
                }
            }

            hfAddNew.Value = "";
        }

        /// <summary>
        /// Column layout that the builder grid binds to; AddNewQuery and GridviewRowDataReader both
        /// build their row tables from it so the grid templates find the same fields.
        /// </summary>
        DataTable CreateEmptyRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FIELDID", typeof(System.Int32));
            dt.Columns.Add("ID", typeof(System.Int32));
            dt.Columns.Add("REPORTID", typeof(System.Int32));
            dt.Columns.Add("LEFTFLAG", typeof(System.String));
            dt.Columns.Add("HEADER", typeof(System.String));
            dt.Columns.Add("OPERATEFLAG", typeof(System.String));
            dt.Columns.Add("FIELDVALUE", typeof(System.String));
            dt.Columns.Add("RIGHTFLAG", typeof(System.String));
            dt.Columns.Add("RELTYPE", typeof(System.String));
            dt.Columns.Add("TABLENAME", typeof(System.String));
            dt.Columns.Add("COLUMNNAME", typeof(System.String));
            dt.Columns.Add("DATATYPE", typeof(System.String));
            dt.Columns.Add("CODETYPE", typeof(System.String));
            dt.Columns.Add("COLUMNDESCR", typeof(System.String));
            dt.Columns.Add("USERSQL", typeof(System.String));

            return dt;
        }


        /// <summary>
        /// Rebuilds the builder grid from the values posted in its controls. It renumbers FIELDID
        /// by current position, appends a blank trailing row, rebinds, and reapplies the per-row UI
        /// rules that binding does not keep.
        /// </summary>
        void GridviewRowDataReader(ReportCodeM obj)
        {
            DataTable dt = CreateEmptyRow();

            DataRow dr;
            int intTotalRows = 0;

            int icount = 0;
            foreach (GridViewRow row in gvQueryBuilder.Rows)
            {
                icount = icount + 1;
                dr = dt.NewRow();

                HiddenField hidAutoID = row.FindControl("hiddenAutoID") as HiddenField;
                TextBox txtLeftFlag = row.FindControl("txtLeftFlag") as TextBox;
                TextBox txtHeader = row.FindControl("txtHeader") as TextBox;

                DropDownList ddlOp = row.FindControl("ddlOp") as DropDownList;
                TextBox txtRightFlag = row.FindControl("txtRightFlag") as TextBox;
                DropDownList ddlRel = row.FindControl("ddlRel") as DropDownList;
                TextBox txtDataType = row.FindControl("txtDataType") as TextBox;
                TextBox txtColumnName = row.FindControl("txtColumnName") as TextBox;
                TextBox txtTableName = row.FindControl("txtTableName") as TextBox;
                TextBox txtCodeType = row.FindControl("txtCodeType") as TextBox;
                TextBox txtFieldValue = row.FindControl("txtFieldValue") as TextBox;
                TextBox txtUserSQL = row.FindControl("txtUserSQL") as TextBox;

                dr["FIELDID"] = icount;
                // An empty hidden ID marks a row not yet stored, and it is sent as 0.
                dr["ID"] = hidAutoID.Value == "" ? 0 : Convert.ToInt32(hidAutoID.Value);
                dr["LEFTFLAG"] = txtLeftFlag.Text;
                dr["HEADER"] = txtHeader.Text;
                dr["OPERATEFLAG"] = ddlOp.SelectedValue;
                dr["FIELDVALUE"] = txtFieldValue.Text;
                dr["COLUMNDESCR"] = "";
                dr["RIGHTFLAG"] = txtRightFlag.Text;
                dr["RELTYPE"] = ddlRel.SelectedValue;
                dr["TABLENAME"] = txtTableName.Text.Trim();
                dr["COLUMNNAME"] = txtColumnName.Text.Trim();
                dr["DATATYPE"] = txtDataType.Text.Trim();
                dr["CODETYPE"] = txtCodeType.Text.Trim();
                dr["USERSQL"] = txtUserSQL.Text.Trim();

                dt.Rows.Add(dr);
                // Always one past the last row, so after three posted rows the appended row gets
                // FIELDID 4; with no rows it stays 0.
                intTotalRows = icount + 1;
            }

            // The trailing blank row is added unless the client has already set hidIsClientChanged
            // to "1". The flag is cleared afterwards so the next postback appends again.
            if (hidIsClientChanged.Value != "1")
            {
                dr = dt.NewRow();
                dr["FIELDID"] = intTotalRows;
                dr["RELTYPE"] = "---";
                dr["OPERATEFLAG"] = "=";
                dt.Rows.Add(dr);
            }
            hidIsClientChanged.Value = "";
            gvQueryBuilder.DataSource = dt;
            gvQueryBuilder.DataBind();

            // Counts rows locked by multi-level access. It can only equal the row count on the
            // last row, and only when every row was locked.
            int addnewRow = 0;
            for (int i = 0; i < gvQueryBuilder.Rows.Count; i++)
            {
                gvQueryBuilder.Rows[i].Cells[1].Attributes.Clear();
                DropDownList ddlRel = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlRel");

                // Same end-of-chain rule as AddNewQuery: "---" is removed from every row except
                // the last, which keeps it selected and wires AddNewRow.
                if (i != gvQueryBuilder.Rows.Count - 1)
                {
                    ddlRel.Items.Remove(ddlRel.Items.FindByValue("---"));
                }
                else
                {
                    ddlRel.SelectedValue = "---";
                    ddlRel.Attributes.Add("onchange", "AddNewRow(this.value)");
                }

                TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");
                TextBox txtDataType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtDataType");
                TextBox txtColumnName = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtColumnName");
                TextBox txtCodeType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtCodeType");

                if (btnNewQuery.CommandArgument == "addnew")
                {
                    gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");
                }
                txtFieldValue.Attributes.Add("class", "txtNormal");

                HtmlInputButton imgbnt = (HtmlInputButton)gvQueryBuilder.Rows[i].FindControl("btnPopup");
                // The popup button carries the row's code type as its value, which the client
                // lookup reads. Date code types get a date picker instead of a lookup. Other code
                // types enable the search popup.
                imgbnt.Value = txtCodeType.Text;

                if (txtCodeType.Text.Trim() != String.Empty)
                {
                    if (txtCodeType.Text.Trim() == "DATETIME" ||
                        txtCodeType.Text == "DATE")
                    {
                        imgbnt.Disabled = true;
                        imgbnt.Attributes.Add("class", "btnnew-popup");
                        txtFieldValue.Attributes.Add("class", "epayroll_dt_picker CalIcon txtNormal");
                        txtFieldValue.ToolTip = "For NULL or '' please leave blank.";
                    }
                    else
                    {
                        imgbnt.Disabled = false;
                        imgbnt.Attributes.Add("class", "btnnew-popup serachIcon");
                    }

                    // In "U" or "W" mode with multi-level access on, a row whose USERSQL equals
                    // the session user (trimmed, case-insensitive) is made read-only. Its delete
                    // button is hidden and deleting the whole query is disabled.
                    if (EPayrollSession.MultiLevelAccess == "1" && (sQueryType == "U" || sQueryType == "W"))
                    {
                        DropDownList ddlOp = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlOp");
                        TextBox txtUserSQL = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtUserSQL");
                        TextBox txtHeader = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtHeader");
                        Button btnDeleteQueryRowCode = (Button)gvQueryBuilder.Rows[i].FindControl("btnDeleteQueryRowCode");
                        TextBox txtLeftFlag = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtLeftFlag");
                        TextBox txtRightFlag = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtRightFlag");
                        if (txtUserSQL.Text.Trim().ToUpper() == EPayrollSession.sUserId.ToUpper().Trim())
                        {
                            addnewRow++;
                            gvQueryBuilder.Rows[i].ToolTip = "Not allowed to modify this row because of Multi Level Access control.";
                            btnDeleteQueryRowCode.Visible = false;
                            txtLeftFlag.Attributes.Add("readonly", "readonly");
                            txtRightFlag.Attributes.Add("readonly", "readonly");
                            txtHeader.Enabled = false;
                            if (ddlRel.SelectedValue != "---")
                                ddlRel.Enabled = false;
                            ddlOp.Enabled = false;
                            btnDeleteQuery.Enabled = false;
                            imgbnt.Visible = false;
                            txtFieldValue.Attributes.Add("readonly", "readonly");
                            gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");
                        }

                        // When every row is locked, the last row's link is re-enabled without the
                        // OR option, so new conditions can only be joined with AND-style links.
                        if (addnewRow == gvQueryBuilder.Rows.Count)
                        {
                            ddlRel.Items.Remove(new ListItem("OR", "OR"));
                            ddlRel.Enabled = true;
                        }
                    }
                }
                else
                {
                    // Rows without a code type have no lookup except the SHIFT_WORKER column,
                    // which keeps the search popup enabled.
                    if (txtColumnName.Text.ToUpper().Trim() == "SHIFT_WORKER")
                    {
                        imgbnt.Disabled = false;
                        imgbnt.Attributes.Add("class", "btnnew-popup serachIcon");
                    }
                    else
                    {
                        imgbnt.Disabled = true;
                        imgbnt.Attributes.Add("class", "btnnew-popup");
                    }
                }

            }
            gvPreview.DataSource = null;
            gvPreview.DataBind();

          }

        /// <summary>
        /// "N" clears the fields for a new query, "C" returns to the empty state, and any other
        /// value shows list mode. The shared toggles below then hide the drop-down and disable
        /// preview and use-SQL while a new query is being typed.
        /// </summary>
        protected void EnableDisable(string name)
        {
            bool isAddNew = false;

            if (name == "N")
            {
                isAddNew = true;
                lblQueryList.Text = "Query ";
                txtNewQueryName.Text = "";
                txtNewQueryDescr.Text = "";
                hfQueryString.Value = "";
                txtNewQueryDescr.Enabled = true;
                btnDeleteQuery.Enabled = false;
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
            }
            else if (name == "C")
            {
                btnNewQuery.Enabled = true;
                gvPreview.DataSource = null;
                gvPreview.DataBind();
                txtNewQueryDescr.Text = ""; 
                hfQueryString.Value = "";
                txtNewQueryDescr.Enabled = false;
                btnSaveQuery.Enabled = false;
                // Only standalone mode resets the selection to the blank item and clears the
                // builder; embedded mode has no blank item to select.
                if (Request.QueryString["querytype"] == null)
                {
                    
                    if (ddlExistedReport.Items.FindByValue("") != null)
                        ddlExistedReport.SelectedValue = "";

                    gvQueryBuilder.DataSource = null;
                    gvQueryBuilder.DataBind();
                }
            }
            else
            {
                lblQueryList.Text = "Query List ";
            }

            ddlExistedReport.Visible = !isAddNew;
            txtNewQueryName.Visible = isAddNew;
            btnNewQuery.Enabled = !isAddNew;
            btnPreview.Enabled = !isAddNew;
            btnUseSQL.Enabled = !isAddNew;


            // Embedded mode never shows use-SQL, save-as, the fixed setup button or a working New
            // button, whatever mode was requested.
            if (Request.QueryString["querytype"] != null)
            {
                btnUseSQL.Visible = false;
                btnNewQuery.Enabled = false;
                btnSaveAs.Visible = false;
                fixedQueryExpert.Visible = false;
            }
        }

        /// <summary>
        /// Loads the stored rows of the selected report for the login period, then applies the
        /// per-row UI rules. The drop-down must hold a numeric ID, because a blank value fails the
        /// conversion.
        /// </summary>
        protected void gvQueryBuilderDataBind()
        {
            ReportCodeM rptCodeMI = new ReportCodeM();
            ReportMainBALClient rptMainBAL = new ReportMainBALClient();
            List<ReportCodeM> ListQueryList = new List<ReportCodeM>();

            rptCodeMI.USERID = EPayrollSession.sUserId;
            rptCodeMI.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            rptCodeMI.PERIOD = LoginSession.Period;
            rptCodeMI.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);

            ListQueryList = rptMainBAL.LoadQuerBuilderByReportID(rptCodeMI, accesstoken);

            if (ListQueryList.Count > 0)
            {
                gvQueryBuilder.DataSource = ListQueryList;
                gvQueryBuilder.DataBind();
                int addnewRow = 0;
                for (int i = 0; i < gvQueryBuilder.Rows.Count; i++)
                {
                    DropDownList ddlRel = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlRel");
                    TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");
                    TextBox txtDataType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtDataType");
                    Button btnItem = (Button)gvQueryBuilder.Rows[i].FindControl("btnItem");
                    TextBox txtColumnName = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtColumnName");
                    TextBox txtCodeType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtCodeType");

                    Button btnDeleteQueryRowCode = (Button)gvQueryBuilder.Rows[i].FindControl("btnDeleteQueryRowCode");
                    HtmlInputButton imgbnt = (HtmlInputButton)gvQueryBuilder.Rows[i].FindControl("btnPopup");

                    TextBox txtTableName = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtTableName");

                    // Rows from the EMPSERV table get a light blue cell to set them apart from
                    // other tables.
                    if (txtTableName.Text == "EMPSERV")
                    {
                        gvQueryBuilder.Rows[i].Cells[3].BackColor = System.Drawing.Color.LightBlue;
                    }

                    // A query with a single row cannot lose that row, so its delete button is
                    // disabled.
                    if (gvQueryBuilder.Rows.Count == 1)
                    {
                        btnDeleteQueryRowCode.Enabled = false;
                        btnDeleteQueryRowCode.ToolTip = "Cannot delete this row.";
                        btnDeleteQueryRowCode.CssClass = "deleteImgDisabled";
                    }
                    else
                    {
                        btnDeleteQueryRowCode.Enabled = true;
                        btnDeleteQueryRowCode.ToolTip = "Row Remove.";
                        btnDeleteQueryRowCode.CssClass = "deleteImg";
                    }

                    // Same multi-level locking as GridviewRowDataReader. The count is updated
                    // before the end-of-chain rule below, which then decides whether the last row
                    // keeps "---".
                    if (EPayrollSession.MultiLevelAccess == "1" && (sQueryType == "U" || sQueryType == "W"))
                    {
                        DropDownList ddlOp = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlOp");
                        TextBox txtUserSQL = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtUserSQL");
                        TextBox txtHeader = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtHeader");
                        TextBox txtLeftFlag = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtLeftFlag");
                        TextBox txtRightFlag = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtRightFlag");
                        if (txtUserSQL.Text.Trim().ToUpper() == EPayrollSession.sUserId.ToUpper().Trim())
                        {
                            addnewRow++;
                            gvQueryBuilder.Rows[i].ToolTip = "Not allowed to modify this row because of Multi Level Access control.";
                            btnDeleteQueryRowCode.Visible = false;
                            txtFieldValue.Attributes.Add("readonly", "readonly");
                            txtLeftFlag.Attributes.Add("readonly", "readonly");
                            txtRightFlag.Attributes.Add("readonly", "readonly");
                            txtHeader.Enabled = false;
                            if (ddlRel.SelectedValue != "---")
                                ddlRel.Enabled = false;
                            ddlOp.Enabled = false;
                            btnDeleteQuery.Enabled = false;
                            imgbnt.Visible = false;
                            gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");
                        }

                        if (addnewRow == gvQueryBuilder.Rows.Count) { 
                            ddlRel.Items.Remove(new ListItem("OR", "OR"));
                            ddlRel.Enabled = true;
                        }
                    }

                    if (i != gvQueryBuilder.Rows.Count - 1)
                    {
                        ddlRel.Items.Remove(ddlRel.Items.FindByValue("---"));
                    }
                    else
                    {
                        ddlRel.SelectedValue = "---";
                        ddlRel.Attributes.Add("onchange", "AddNewRow(this.value)");
                    }

                    if (ddlRel.SelectedValue == "---")
                    {
                        gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");
                    }

                    // Here the date picker depends on the row's data type being DATETIME. The
                    // lookup popup is enabled only for a non-empty code type that is not DATE or
                    // DATETIME.
                    if (txtDataType.Text.Trim() == "DATETIME")
                    {
                        txtFieldValue.Attributes.Add("class", "epayroll_dt_picker CalIcon txtNormal");
                        txtFieldValue.ToolTip = "For NULL or '' please leave blank.";
                        imgbnt.Attributes.Add("class", "btnnew-popup");
                    }
                    else
                    {
                        txtFieldValue.Attributes.Add("class", "txtNormal");
                        if (txtCodeType.Text.Trim() != String.Empty)
                        {
                            if (txtCodeType.Text.Trim() == "DATETIME" ||
                                txtCodeType.Text == "DATE")
                            {
                                imgbnt.Disabled = true;
                                imgbnt.Attributes.Add("class", "btnnew-popup");
                            }
                            else
                            {
                                imgbnt.Disabled = false;
                                imgbnt.Attributes.Add("class", "btnnew-popup serachIcon");
                            }
                        }
                        else
                        {
                            imgbnt.Disabled = true;
                            imgbnt.Attributes.Add("class", "btnnew-popup");
                        }
                    }
                }
            }
            else
            {
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
            }
        }

        /// <summary>
        /// Validates every posted row and collects the rows that name a column, then sends them in
        /// one list to InsertQueryExpert. Any failed check stops the save and returns the grid to
        /// its display format.
        /// </summary>
        protected void SaveQueryBuilder()
        {
            try
            {
                ReportCodeM rptCodeM = new ReportCodeM();
                ReportDetailBALClient reportDetailBAL = new ReportDetailBALClient();
                List<ReportCodeM> ListQueryList = new List<ReportCodeM>();
                Dictionary<int, int> selectedList = new Dictionary<int, int>();
                int selected = 0;
                StringBuilder validationMsg = new StringBuilder();

                ReportCodeM codeM = new ReportCodeM();
                ReportMainBALClient rptMainBAL = new ReportMainBALClient();
                List<ReportCodeM> ListQueryList2 = new List<ReportCodeM>();
                
                // The column catalogue is reloaded here so each row's table and column names can
                // be checked against it.
                codeM.COUNTRY = sCountryCode;
                ListQueryList2 = rptMainBAL.LoadColumnGridView(codeM, accesstoken);

                // A drag reorder saved by Reorder maps each 1-based position to a row ID; it is
                // applied after validation.
                if (Session["SortQueryBuilder"] != null)
                {
                    selectedList = (Dictionary<int, int>)Session["SortQueryBuilder"];
                }
                int iCount = 0;

                foreach (GridViewRow row in gvQueryBuilder.Rows)
                {
                    iCount = iCount + 1;
                    rptCodeM = new ReportCodeM();

                    // Embedded rows are saved under the given user and querytype. The SELECTION
                    // tag is the user ID for one Customize_Company value and "WQUERY" or "UQUERY"
                    // otherwise; standalone rows are tagged "XQUERY".
                    if (Request.QueryString["querytype"] != null)
                    {
                        rptCodeM.USERID = sUserId;
                        rptCodeM.REPORTYTPE = QUERYTYPE;
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            rptCodeM.SELECTION = sUserId;
                        }
                        else
                        {
                            rptCodeM.SELECTION = QUERYTYPE == "W" ? "WQUERY" : "UQUERY";
                        }
                    }
                    else
                    {
                        rptCodeM.USERID = EPayrollSession.sUserId;
                        rptCodeM.REPORTYTPE = "Q";
                        rptCodeM.SELECTION = "XQUERY";
                    }
                    rptCodeM.PERIOD = LoginSession.Period;
                    rptCodeM.CYCLE = LoginSession.Cycle;

                    if (Request.QueryString["querytype"] != null)
                    {
                        rptCodeM.REPORTNAME = rptCodeM.SELECTION;
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            rptCodeM.REPORTDESCR = sUserId;
                        } else
                        {
                            rptCodeM.REPORTDESCR = QUERYTYPE == "W" ? "HIDE WAGE QUERY" : "USER ACCESS QUERY";
                        }

                    }
                    else
                    {
                        if (btnNewQuery.CommandArgument == "addnew")
                        {
                            rptCodeM.REPORTNAME = txtNewQueryName.Text;
                            rptCodeM.REPORTDESCR = txtNewQueryDescr.Text;
                        }
                        else
                        {
                            rptCodeM.REPORTNAME = ddlExistedReport.SelectedItem.Text;
                            rptCodeM.REPORTDESCR = txtNewQueryDescr.Text;
                        }

                    }

                    HiddenField hidAutoID = row.FindControl("hiddenAutoID") as HiddenField;
                    TextBox txtLeftFlag = row.FindControl("txtLeftFlag") as TextBox;
                    DropDownList ddlOp = row.FindControl("ddlOp") as DropDownList;
                    TextBox txtRightFlag = row.FindControl("txtRightFlag") as TextBox;
                    TextBox txtFieldValue = row.FindControl("txtFieldValue") as TextBox;
                    DropDownList ddlRel = row.FindControl("ddlRel") as DropDownList;
                    TextBox txtDataType = row.FindControl("txtDataType") as TextBox;
                    TextBox txtColumnName = row.FindControl("txtColumnName") as TextBox;
                    TextBox txtTableName = row.FindControl("txtTableName") as TextBox;
                    TextBox txtCodeType = row.FindControl("txtCodeType") as TextBox;
                    TextBox txtUserSQL = row.FindControl("txtUserSQL") as TextBox;

                    if (Request.QueryString["querytype"] != null)
                    {
                        rptCodeM.ISSHARED = "0";
                    }
                    else
                    {
                        rptCodeM.ISSHARED = ddlIsShared.SelectedValue;
                    }
                    
                    // FIELDID keeps the grid position even for rows skipped below, so saving rows
                    // 1 and 3 of three leaves a gap at 2.
                    rptCodeM.FIELDID = iCount.ToString();

                    // A report ID of 0 is sent for a new query; otherwise the existing ID comes
                    // from session in embedded mode or from the drop-down in standalone mode.
                    if (Request.QueryString["querytype"] != null)
                    {
                        if (btnNewQuery.CommandArgument == "addnew")
                        {
                            rptCodeM.REPORTID = 0;
                        }
                        else
                        {
                            rptCodeM.REPORTID = iReportID;
                        }
                    }
                    else
                    {
                        if (btnNewQuery.CommandArgument == "addnew")
                        {
                            rptCodeM.REPORTID = 0;
                        }
                        else
                        {
                            rptCodeM.REPORTID = ddlExistedReport.SelectedValue == "" ? 0 : Convert.ToInt32(ddlExistedReport.SelectedValue);
                        }
                    }

                    
                    rptCodeM.CODETYPE = txtCodeType.Text;
                    // Only an empty value or one to four opening brackets is accepted, so "((((("
                    // or " (" adds a validation message.
                    if ((txtLeftFlag.Text == "(" || txtLeftFlag.Text == "((" ||
                        txtLeftFlag.Text == "(((" || txtLeftFlag.Text == "((((") ||
                        txtLeftFlag.Text == "")
                        rptCodeM.LEFTFLAG = txtLeftFlag.Text;
                    else
                        validationMsg.Append("Invalid Query!");

                    // HEADER is filled from the column-name box, not the header text box.
                    rptCodeM.HEADER = txtColumnName.Text;
                    rptCodeM.OPERATEFLAG = ddlOp.SelectedValue;
                    rptCodeM.FIELDTYPE = txtDataType.Text;
                    rptCodeM.USERSQL = txtUserSQL.Text;

                    // Date values are rewritten in the text box itself: blank becomes the text
                    // NULL and a parseable value becomes yyyy-MM-dd.
                    // ReAssignedDateValueForInvalidQuery has to undo this when the save stops.
                    if (rptCodeM.FIELDTYPE == "DATETIME" || rptCodeM.FIELDTYPE == "DATE")
                    {
                        if (string.IsNullOrEmpty(txtFieldValue.Text.Trim()))
                        {
                            txtFieldValue.Text = "NULL";
                        }
                        else
                        {
                            DateTime dt;
                            if (!DateTime.TryParse(txtFieldValue.Text, out dt))
                            {
                                validationMsg.Append("Invalid Query!");
                            }
                            else
                                txtFieldValue.Text = dt.ToString("yyyy-MM-dd");
                        }

                    }

                    if (txtRightFlag.Text == ")" || txtRightFlag.Text == "))" ||
                        txtRightFlag.Text == ")))" || txtRightFlag.Text == "))))" ||
                        txtRightFlag.Text == "")
                        rptCodeM.RIGHTFLAG = txtRightFlag.Text;
                    else
                        validationMsg.Append("Invalid Query!");

                    rptCodeM.RELTYPE = ddlRel.SelectedValue;

                    // Passes when any catalogue table name contains the entered text, so a partial
                    // name matches too. An empty name passes whenever the catalogue is not empty,
                    // because every string contains the empty string.
                    List<string> LI = ListQueryList2.Select(o => o.TABLENAME.ToString()).ToList();
                    string str = LI.FirstOrDefault(s => s.Contains(txtTableName.Text));
                    if (str != null)                    
                        rptCodeM.TABLENAME = txtTableName.Text;
                    else
                        validationMsg.Append("Invalid Query!");

                    // Same containment check for the column name against the catalogue codes.
                    List<string> LI2 = ListQueryList2.Select(o => o.CODE.ToString()).ToList();
                    string str2 = LI2.FirstOrDefault(s => s.Contains(txtColumnName.Text));
                    if (str2 != null)
                        rptCodeM.COLUMNNAME = txtColumnName.Text;
                    else
                        validationMsg.Append("Invalid Query!");

                    // Numeric types treat blank as "0". Other values must parse as a double, an
                    // int or a decimal, so "12.5" passes and "abc" adds a message.
                    if ((rptCodeM.FIELDTYPE == "FLOAT" || rptCodeM.FIELDTYPE == "DECIMAL") || rptCodeM.FIELDTYPE == "INT")
                    {
                        if (txtFieldValue.Text.Trim() == string.Empty)
                        {
                            txtFieldValue.Text = "0";
                        }
                        else
                        {
                            bool isDouble = false;
                            bool isInt = false;
                            bool isDecimal = false;
                            double doubleVal;
                            int intVal;
                            decimal decimalVal;

                            isDouble = Double.TryParse(txtFieldValue.Text, out doubleVal);
                            isInt = int.TryParse(txtFieldValue.Text, out intVal);
                            isDecimal = decimal.TryParse(txtFieldValue.Text, out decimalVal);
                            if (!isDouble && !isInt && !isDecimal)
                                validationMsg.Append("Invalid Query!");
                        }
                    }

                    rptCodeM.FIELDVALUE = txtFieldValue.Text.Trim();
                    rptCodeM.COLUMNDESCR = "";
                    if (rptCodeM.FIELDVALUE == string.Empty)
                        rptCodeM.COLUMNDESCR = string.Empty;
                    rptCodeM.ID = hidAutoID.Value.Trim() == "" ? 0 : Convert.ToInt32(hidAutoID.Value);

                    // The last grid row always ends the chain, whatever its drop-down shows.
                    if (gvQueryBuilder.Rows.Count - 1 == row.RowIndex)
                    {
                        rptCodeM.RELTYPE = "---";
                    }

                    // Rows without a column name, such as the blank trailing row, are validated
                    // but not saved.
                    if (string.IsNullOrEmpty(txtColumnName.Text))
                    {
                        continue;
                    }
                    else
                    {
                        ListQueryList.Add(rptCodeM);
                    }
                }

                // All failures share one generic message. The date boxes are returned to display
                // format and nothing is sent to the service.
                if (validationMsg.ToString() != string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid Query!", false, null);
                    ReAssignedDateValueForInvalidQuery();
                    return;
                }

                // Each non-empty value is checked with CheckInvalid, and the message gives the
                // 1-based line. A one-character result is reported as a delimiter and a longer one
                // as a word.
                StringBuilder invalidCharMsg = new StringBuilder();
                // invalid word checker
                for (int i = 0; i < gvQueryBuilder.Rows.Count; ++i)
                {
                    TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");

                    if(txtFieldValue.Text.Trim() != string.Empty)
                    {
                        string invalidWord = CheckInvalid(txtFieldValue.Text.Trim());

                        if (invalidWord != string.Empty)
                        {
                            if (invalidWord.Length == 1)
                                invalidCharMsg.Append("Invalid delimiter [" + invalidWord + "] found in Line [" + (i + 1) + "]" + "\r\n");
                            else
                                invalidCharMsg.Append("Invalid value [" + invalidWord + "] found in Line [" + (i + 1) + "]" + "\r\n");
                        }						
                    }
                }

                if(invalidCharMsg.ToString() != string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, invalidCharMsg.ToString(), false, null);
                    ReAssignedDateValueForInvalidQuery();
                    return;
                }

                // Applies the drag order. Each saved row whose ID matches a stored position takes
                // that position as its FIELDID: with {1→42, 2→17}, the row with ID 17 gets FIELDID
                // "2". Rows without a match keep their grid position.
                if (selectedList != null && selectedList.Count > 0)
                {
                    for (int i = 0; i < ListQueryList.Count; i++)
                    {
                        for (int j = 1; j <= selectedList.Count; j++)
                        {
                            selectedList.TryGetValue(j, out selected);
                            if (selected == ListQueryList[i].ID)
                            {
                                ListQueryList[i].FIELDID = j.ToString();
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    selectedList = null;
                }

                // Every row was skipped for lacking a column name, so there is nothing to store.
                if (ListQueryList.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Query data not found. Must have at least one heading and value.", false, null);
                    ReAssignedDateValueForInvalidQuery();
                    return;
                }

                if (Request.QueryString["querytype"] != null)
                {
                    // For one Customize_Company value or with multi-level access on, the embedded
                    // query's name, description and selection are set to the user ID on the first
                    // row.
                    if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.MultiLevelAccess == "1")
                    {
                        if (ListQueryList.Count > 0)
                        {
                            ListQueryList[0].REPORTNAME = sUserId;
                            ListQueryList[0].REPORTDESCR = sUserId;
                            ListQueryList[0].SELECTION = sUserId;
                        }
                    }
                }

                // The multi-level flag travels only on the first row of the list.
                ListQueryList[0].IsMultiLevelAccess = EPayrollSession.MultiLevelAccess == "1" ? true: false;
                // The returned ID is stored under the mode's session key so later loads in
                // embedded mode reopen this query.
                int reportID = reportDetailBAL.InsertQueryExpert(ListQueryList, accesstoken);
                Session["SortQueryBuilder"] = null;
                if (Request.QueryString["querytype"] != null)
                {
                    if (sQueryType == "W")
                    {
                        Session["iReportWageIDUsed"] = reportID.ToString();
                    }
                    if (sQueryType == "U")
                    {
                        Session["iReportIDUsed"] = reportID.ToString();
                    }
                }
                // Reloading with the new ID selects it in the drop-down and refreshes the cached
                // list before the rows are rebound.
                LoadQueryList(reportID);
                if (ddlExistedReport.SelectedValue != "")
                    gvQueryBuilderDataBind();
                btnNewQuery.CommandArgument = "";
                hfAddNew.Value = "";

                if (Page.IsValid && ddlExistedReport.SelectedValue != "")
                {
                    btnNewQuery.CommandArgument = "";
                    LoadQueryByDropDownChange();
                    hfAddNew.Value = "";
                }

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {

                // Service errors are shown as a message box, not thrown, after the date boxes are
                // returned to display format.
                ReAssignedDateValueForInvalidQuery();
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Reverses the save-time date rewrite so the user sees dd/MM/yyyy again. Blank values
        /// become NULL, and text that does not parse, such as NULL itself, is left as it is.
        /// </summary>
        private void ReAssignedDateValueForInvalidQuery()
        {
            for (int i = 0; i < gvQueryBuilder.Rows.Count; ++i)
            {
                TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");
                TextBox txtDataType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtDataType");

                if (txtDataType.Text == "DATETIME" ||
                    txtDataType.Text == "DATE")
                {
                    if (string.IsNullOrEmpty(txtFieldValue.Text.Trim()))
                    {
                        txtFieldValue.Text = "NULL";
                    }
                    else
                    {
                        DateTime dt;
                        if (DateTime.TryParse(txtFieldValue.Text, out dt))
                        {
                            txtFieldValue.Text = dt.ToString("dd/MM/yyyy");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the first column of the header popup, if the grid defines any columns.
        /// </summary>
        protected void HideColumns()
        {
            if (gvHeaderPopup.Columns.Count > 0)
            {
                gvHeaderPopup.Columns[0].Visible = false;
            }
        }

        /// <summary>
        /// Adds a row by rebuilding the grid from its posted values.
        /// </summary>
        protected void btnAddNewRow_Click(object sender, EventArgs e)
        {
            GridviewRowDataReader(null);
        }

        /// <summary>
        /// Deletes the current query, identified by the session report ID in embedded mode (the
        /// same for "W" and "U") or the drop-down in standalone mode. It then reloads with -99999
        /// so nothing is selected.
        /// </summary>
        protected void btnDeleteQuery_Click(object sender, EventArgs e)
        {
            try
            {
                ReportCodeM rptCodeM = new ReportCodeM();
                ReportDetailBALClient reportDetailBAL = new ReportDetailBALClient();

                if (Request.QueryString["querytype"] != null)
                {
                    if (sQueryType == "W")
                    {
                        rptCodeM.REPORTID = Convert.ToInt32(iReportID);
                    }
                    else if (sQueryType == "U")
                    {
                        rptCodeM.REPORTID = Convert.ToInt32(iReportID);
                    }
                }
                else
                {
                    rptCodeM.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
                    
                }
                rptCodeM.USERID = UserId;
                rptCodeM.REPORTYTPE = QUERYTYPE;
                rptCodeM.PERIOD = LoginSession.Period;
                rptCodeM.CYCLE = LoginSession.Cycle;
                // The report name is sent only for standalone "Q" queries, taken from the
                // drop-down text.
                if (QUERYTYPE == "Q")
                    rptCodeM.REPORTNAME = ddlExistedReport.SelectedItem.Text;

                rptCodeM.IsMultiLevelAccess = EPayrollSession.MultiLevelAccess == "1" ? true : false;
                reportDetailBAL.DeleteQueryReport(rptCodeM, accesstoken);

                LoadQueryList(-99999);
                txtNewQueryDescr.Text = "";
                hfQueryString.Value = "";
                btnDeleteQuery.Enabled = false;
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
                gvPreview.DataSource = null;
                gvPreview.DataBind();

                if (Page.IsValid)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    // Embedded mode immediately starts a blank query and clears the mode's session
                    // ID, so the next visit does not try to reopen the deleted report.
                    if (Request.QueryString["querytype"] != null)
                    {
                        AddNewQuery();
                        btnNewQuery.CommandArgument = "addnew";

                        if (sQueryType == "W")
                        {
                            Session["iReportWageIDUsed"] = null;
                        }
                        if (sQueryType == "U")
                        {
                            Session["iReportIDUsed"] = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Service failures are rethrown with only the message, so the original exception
                // type and stack are not kept.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Reloads the column catalogue and sets the flag to "1" for this response only.
        /// </summary>
        protected void ddlTableSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadTopGridView();
            ISSHOW_FIELD_DIALOG = "1";
        }

        /// <summary>
        /// The name checks apply only to a new query with a non-empty name; edits go straight to
        /// SaveQueryBuilder.
        /// </summary>
        protected void btnSaveQuery_Click(object sender, EventArgs e)
        {
            string newQueryName = txtNewQueryName.Text.Trim().ToUpper();
            if(hfAddNew.Value == "addnew" && newQueryName != string.Empty)
            {
                if (IsDuplicateQueryName())
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Duplicate query name.", false, null);
                    return;
                }

                // The name is compared trimmed and upper-cased, so " active" is rejected as
                // reserved just like "ACTIVE".
                if (newQueryName == "ACTIVE" ||
                   newQueryName == "ALL" ||
                   newQueryName == "CONF" ||
                   newQueryName == "HIRE" ||
                   newQueryName == "TERM")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please do not use system reserved Query Name.Kindly use another Query Name.", false, null);
                    return;
                }
            }

            SaveQueryBuilder();
        }

        /// <summary>
        /// First looks for the upper-cased name among the drop-down texts, an exact match, then
        /// asks the service HasRecord with the name as typed.
        /// </summary>
        protected bool IsDuplicateQueryName()
        {
            bool isExisted = (ddlExistedReport.Items.FindByText(txtNewQueryName.Text.Trim().ToUpper()) == null) ? false : true;

            if (isExisted) return true;

            ReportMainBALClient rptMainBAL = new ReportMainBALClient();      

            if (rptMainBAL.HasRecord(txtNewQueryName.Text,accesstoken))
                return true;
            else
                return false;
                 
        }

        #region Web Method


        /// <summary>
        /// Page method called from the client after a drag reorder. It maps each 1-based position
        /// to the row ID at that index: autoid [42, 17, 9] becomes {1:42, 2:17, 3:9}. autoid must
        /// be at least as long as sortedIDs.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static void Reorder(int[] sortedIDs, int[] autoid)
        {
            int id = 0;
            Dictionary<int, int> selected = new Dictionary<int, int>();
            for (int i = 0; i < sortedIDs.Length; i++)
            {
                id = i + 1;
                selected.Add(id, autoid[i]);
            }

            // Kept in session until SaveQueryBuilder applies it and clears it, or the next first
            // page load clears it.
            HttpContext.Current.Session["SortQueryBuilder"] = selected;
        }

        /// <summary>
        /// Returns an empty string for DBNull, null, a value converting to DateTime.MinValue, or
        /// one whose short date text equals the placeholder compared below. That text depends on
        /// the current culture's short date format.
        /// </summary>
        public string GetDateFormat(object value)
        {

            if (value == DBNull.Value || value == null || value.ToDateTime() == DateTime.MinValue || value.ToDateTime().ToShortDateString() == "01/01/1900")
            {
                return "";
            }
            DateTime dateTime = value.ToDateTime();
            return dateTime.ToShortDateString();
        }


        /// <summary>
        /// Runs the selected query as stored, fetching its text by report ID. Builder rows posted
        /// with this click are not sent to the service, so unsaved edits are not reflected.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            if (gvQueryBuilder.Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Query not found.", false, null);
                return;
            }
            
                try
                {
                    ReportCodeM rptCodeM = new ReportCodeM();
                    rptCodeM.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
                    rptCodeM.PERIOD = LoginSession.Period;

                    ReportMainBALClient rptMainBAL = new ReportMainBALClient();
                    rptCodeM.PERIOD = LoginSession.Period;
                    rptCodeM.USERID = sUserId;
                    rptCodeM.QUERY_TYPE = sQueryType;
                    hfQueryString.Value = rptMainBAL.QueryString(rptCodeM, accesstoken);

                    // The user query from EMSGlobal is appended to the stored text before the
                    // query runs; the same pairing is used in CreateReport.
                    rptCodeM.QUERYSTRING = hfQueryString.Value.Trim() + EMSGlobal.UserQuery();

                    List<QueryResult> ListQueryResult = new List<QueryResult>();

                    

                    DataSet ds1 = rptMainBAL.LoadQueryResult(rptCodeM, accesstoken);

                    if (ds1 != null && ds1.Tables[0].Rows.Count > 0)
                    {
                        gvPreview.DataSource = ds1;
                        gvPreview.DataBind();
                    }
                    else
                        MsgBoxPayroll(Page, MessageIcon.Info, "Record not found.", false, null);

                    // The count is the number of rows rendered by gvPreview, which is 0 when
                    // nothing was found.
                    lblRecordCount.Text = gvPreview.Rows.Count.ToString();
                    // Export stays enabled only in this response, because Page_Load disables it on
                    // the next request.
                    btnGeneratePDF.Enabled = true;
                    btnGenerateExcel.Enabled = true;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }

                //Rebind Query Builder
                gvQueryBuilderDataBind();

           
        }

        /// <summary>
        /// Applies the selected query for use elsewhere in the session. It clears the cached
        /// employee selections and stores the fetched query text, name and description in
        /// EPayrollSession.
        /// </summary>
        protected void btnUseSQL_Click(object sender, EventArgs e)
        {
            ReportCodeM rptCodeM = new ReportCodeM();
            ReportMainBALClient rptMainBAL = new ReportMainBALClient();
            List<ReportCodeM> ListQueryList = new List<ReportCodeM>();

            Session["employeedata_session"] = null;
            Session["empIDSelected"] = null;
            Session["empNameSelected"] = null;
            Session["zero_employee_count_first_tab"] = null;
            Session["empIDSelected"] = null;
            EPayrollSession.SelectedEmpNo = null;
            EPayrollSession.SelectedEmpName = null;
            EPayrollSession.CompanyRegistrationNumber = string.Empty;
            rptCodeM.USERID = EPayrollSession.sUserId;
            rptCodeM.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            rptCodeM.PERIOD = LoginSession.Period;


            hfQueryString.Value = rptMainBAL.QueryString(rptCodeM, accesstoken);

            int companyCode = Regex.Matches(Regex.Escape(hfQueryString.Value), "COMPANY_CODE").Count;
            int companycode = Regex.Matches(Regex.Escape(hfQueryString.Value), "COMPANYCODE").Count;
            int company = Regex.Matches(Regex.Escape(hfQueryString.Value), "COMPANY").Count;

            EPayrollSession.XQuery = hfQueryString.Value;
            EPayrollSession.QueryCode = ddlExistedReport.SelectedItem.Text;
            EPayrollSession.QueryDescr = txtNewQueryDescr.Text;

            MsgBoxPayroll(Page, MessageIcon.Success, "Selected query is applied.", false, null);
        }

        /// <summary>
        /// Each catalogue row gets a click handler that passes its code, table, data type, code
        /// type and description to GetValueHeaderPopup. In "W" and "U" modes rows from the EMPSERV
        /// table are hidden.
        /// </summary>
        protected void gvHeaderPopup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string FIELDCODE = string.Empty;
                string TABLENAME = string.Empty;
                string DATATYPE = string.Empty;
                string CODETYPE = string.Empty;
                string COLUMNDESCR = string.Empty;
                TABLENAME = gvHeaderPopup.DataKeys[(e.Row.RowIndex)].Values["TABLENAME"].ToString().Trim();
                FIELDCODE = gvHeaderPopup.DataKeys[(e.Row.RowIndex)].Values["CODE"].ToString().Trim();
                DATATYPE = gvHeaderPopup.DataKeys[(e.Row.RowIndex)].Values["DATATYPE"].ToString().Trim();
                CODETYPE = gvHeaderPopup.DataKeys[(e.Row.RowIndex)].Values["CODETYPE"].ToString().Trim();
                COLUMNDESCR = gvHeaderPopup.DataKeys[(e.Row.RowIndex)].Values["HEADER"].ToString().Trim();

                if (sQueryType == "W" || sQueryType == "U")
                    if (gvHeaderPopup.DataKeys[(e.Row.RowIndex)].Values["TABLENAME"].ToString().Trim() == "EMPSERV")
                        e.Row.Visible = false;

                //Replacing Single Quote because of error         
                COLUMNDESCR = COLUMNDESCR.Replace("'", @"\'");

                // Only the description is escaped, so "Employee's Name" is passed as Employee\'s
                // Name inside the quoted script argument.
                e.Row.Attributes["onclick"] = "GetValueHeaderPopup('" + FIELDCODE + "','" + TABLENAME + "','" + DATATYPE + "','" + CODETYPE + "','" + COLUMNDESCR + "');";
            }
        }

        /// <summary>
        /// Static page method with no page instance, so it builds its own access token from
        /// session. It returns lookup pairs for the code type in param["codetype"], with the code
        /// in EMP_NO and the description in EMP_NAME for every source. A missing codetype key
        /// raises an exception.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<EmployeeNN> ddlEmpNo_DataBind(Dictionary<string, object> param)
        {
            string code = param["codetype"].ToString();

            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
           
            List<EmployeeNN> m_code = new List<EmployeeNN>();

            if (code == "EMP_NO" || code == "EMP_NAME")
            {
                EmployeeBALClient employeeBAL = new EmployeeBALClient();
                List<CodeAndDesc> csl_employee = new List<CodeAndDesc>();

                Period period = new Period();
                period.Year = LoginSession.Year;

                BO.Query query = new BO.Query();

                // For employees and company codes the user query is applied only when multi-level
                // access is on. The pay group and fund levy branches always apply it.
                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    query.UQuery = EMSGlobal.UserQuery();
                }

                csl_employee = employeeBAL.GetAllEmployeeNoAndName(period, query, accessToken);

                for (int i = 0; i < csl_employee.Count; i++)
                {
                    EmployeeNN cnn = new EmployeeNN();
                    cnn.EMP_NO = csl_employee[i].Code.Trim();
                    cnn.EMP_NAME = csl_employee[i].Desc.Trim();
                    m_code.Add(cnn);
                }

                csl_employee = null; 
            }

            else if (code == "PAYGROUP")
            {
                EmployeeBALClient employeeBAL = new EmployeeBALClient();
                List<CodeAndDesc> csl_employee = new List<CodeAndDesc>();

                Period period = new Period();
                period.Year = LoginSession.Year;

                BO.Query query = new BO.Query();

                query.UQuery = EMSGlobal.UserQuery();

                csl_employee = employeeBAL.GetAllPayGroup(period, query, accessToken);

                for (int i = 0; i < csl_employee.Count; i++)
                {
                    EmployeeNN cnn = new EmployeeNN();
                    cnn.EMP_NO = csl_employee[i].Code.Trim();
                    cnn.EMP_NAME = csl_employee[i].Desc.Trim();
                    m_code.Add(cnn);
                }

                csl_employee = null; 

            }

            else if (code == "FUNDLEVY")
            {
                EmployeeBALClient employeeBAL = new EmployeeBALClient();
                List<CodeAndDesc> csl_employee = new List<CodeAndDesc>();

                Period period = new Period();
                period.Year = LoginSession.Year;

                BO.Query query = new BO.Query();

                query.UQuery = EMSGlobal.UserQuery();

                csl_employee = employeeBAL.GetAllFundLevy(period, query, accessToken);

                for (int i = 0; i < csl_employee.Count; i++)
                {
                    EmployeeNN cnn = new EmployeeNN();
                    cnn.EMP_NO = csl_employee[i].Code.Trim();
                    cnn.EMP_NAME = csl_employee[i].Desc.Trim();
                    m_code.Add(cnn);
                }

                csl_employee = null; 
            }

            else if (code == "COMPANYCODE" || code == "COMPANY_CODE" || code == "COMPANY")
            {
                EmployeeBALClient employeeBAL = new EmployeeBALClient();
                List<CodeAndDesc> csl_employee = new List<CodeAndDesc>();

                Period period = new Period();
                period.Year = LoginSession.Year;
                period.Country = EPayrollSession.Country;

                BO.Query query = new BO.Query();

                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    query.UQuery = EMSGlobal.UserQuery();
                }

                csl_employee = employeeBAL.GetAllCompanyCode(period, query, accessToken);

                for (int i = 0; i < csl_employee.Count; i++)
                {
                    EmployeeNN cnn = new EmployeeNN();
                    cnn.EMP_NO = csl_employee[i].Code.Trim();
                    cnn.EMP_NAME = csl_employee[i].Desc.Trim();
                    m_code.Add(cnn);
                }

                csl_employee = null; 

            }

            else if (code == "BANK_ID" || code == "BANK_BRANCH_CODE")
            {
                BankBALClient ratesBAL = new BankBALClient();
                BankMasterSetup benifits = new BankMasterSetup();

                Period period = new Period();
                period.Year = LoginSession.Year;
                period.Country = EPayrollSession.Country;
                benifits.COUNTRY = EPayrollSession.Country;

                BO.Query query = new BO.Query();

                if (EPayrollSession.MultiLevelAccess == "1")
                {
                    query.UQuery = EMSGlobal.UserQuery();
                }

                List<BankMasterSetup> ListBankMaster = ratesBAL.LoadDataForBankMasterSetupGrid(benifits, accessToken);

                
                for (int i = 0; i < ListBankMaster.Count; i++)
                {
                    EmployeeNN cnn = new EmployeeNN();
                    // BANK_ID lookups pair the bank ID with "branch-name", and BANK_BRANCH_CODE
                    // lookups pair the branch with "id-name". For example a bank B1 at branch BR2
                    // named Alpha gives B1 / BR2-Alpha or BR2 / B1-Alpha.
                    if (code == "BANK_ID")
                    {
                        cnn.EMP_NO = ListBankMaster[i].BANK_ID.Trim();
                        cnn.EMP_NAME = ListBankMaster[i].BANK_BRANCH.Trim() +  "-" + ListBankMaster[i].BANKNAME.Trim();
                        m_code.Add(cnn);

                    } else
                    {
                        cnn.EMP_NO = ListBankMaster[i].BANK_BRANCH.Trim();
                        cnn.EMP_NAME = ListBankMaster[i].BANK_ID.Trim() + "-" + ListBankMaster[i].BANKNAME.Trim();
                        m_code.Add(cnn);
                    }

                    

                }

                ListBankMaster = null;                
            }

            else if (code == "SW")
            {
                EmployeeNN cnn = new EmployeeNN();

                cnn.EMP_NO = "T";
                cnn.EMP_NAME = "YES";
                m_code.Add(cnn);

                cnn = new EmployeeNN();
                cnn.EMP_NO = "F";
                cnn.EMP_NAME = "NO";
                m_code.Add(cnn);
            }
            else if (code != string.Empty && (code != "DATETIME" && code != "DATE"))
            {
                CodeBALClient codeBAL = new CodeBALClient();
                Code codes = new Code();

                codes.Category.Code = code;
                codes.IsActive = 1;

                DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(codes,accessToken).Tables[0];
                 
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EmployeeNN cnn = new EmployeeNN();
                    cnn.EMP_NO = dt.Rows[i]["CODE"].ToString().Trim(); 
                    cnn.EMP_NAME = dt.Rows[i]["DESC"].ToString().Trim();
                    m_code.Add(cnn);
                }
                dt.Dispose(); 
            }
            else
            {
                m_code = new List<EmployeeNN>();
            }

            return m_code;
        }

        /// <summary>
        /// Copies the selected query under the name and description typed into the save-as inputs.
        /// The copy is always a standalone "Q"/"XQUERY" query for the session user, and the list is
        /// reloaded to select the new report ID.
        /// </summary>
        protected void btnSaveAsQuery_Click(object sender, EventArgs e)
        {
            if (ddlExistedReport.SelectedValue == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Query not found.", false, null);
                return;
            }

            ReportCodeM rptCodeM = new ReportCodeM();
            rptCodeM.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            rptCodeM.REPORTNAME = input_NewQuery.Value;
            rptCodeM.REPORTDESCR = inpup_NewQueryDesc.Value;
            rptCodeM.PERIOD = LoginSession.Period;
            rptCodeM.REPORTYTPE = "Q";
            rptCodeM.SELECTION = "XQUERY";
            rptCodeM.USERID = EPayrollSession.sUserId;
            rptCodeM.ISSHARED = ddlIsShared.SelectedValue;

            ReportDetailBALClient reportDetailBAL = new ReportDetailBALClient();

            try
            {
                int reportId = reportDetailBAL.SaveAsQueryExpert(rptCodeM, accesstoken);
                LoadQueryList(reportId);
                if (Page.IsValid)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Calls the service's FixedQueryExpert setup and reports success; EnableDisable hides this
        /// button in embedded mode.
        /// </summary>
        protected void fixedQueryExpert_Click(object sender, EventArgs e)
        {
            ReportDetailBALClient reportDetailBAL = new ReportDetailBALClient();

            try
            {
                reportDetailBAL.FixedQueryExpert(accesstoken);
                if (Page.IsValid)
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "New Query Expert is ready to use.", false, null);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        protected string GetCompanyName()
        {
            CompanyBALClient mdbMaintenance = new CompanyBALClient();
            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;
            return (mdbMaintenance.LoadNamebyCode(company, accesstoken));
        }

        /// <summary>
        /// Runs the selected query like btnPreview_Click and fills the Excel template with the
        /// results and header values. It returns null when the template path is empty, the result
        /// set is null or memory runs out; any other error is rethrown as a new exception with the
        /// same message.
        /// </summary>
        protected FlexCel.Core.ExcelFile CreateReport()
        {
            ReportCodeM rptCodeM = new ReportCodeM();
            ReportMainBALClient rptMainBAL = new ReportMainBALClient();

            rptCodeM.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            rptCodeM.PERIOD = LoginSession.Period;
            rptCodeM.USERID = sUserId;
            rptCodeM.QUERY_TYPE = sQueryType;
            rptCodeM.QUERYSTRING = rptMainBAL.QueryString(rptCodeM, accesstoken).Trim() + EMSGlobal.UserQuery();
            sQueryParam = ddlExistedReport.SelectedItem.Text.ToString().Trim();

            DataSet ds = rptMainBAL.LoadQueryResult(rptCodeM, accesstoken);
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                string FileName = GetGenerateFilename();

                if (String.IsNullOrEmpty(FileName) == false)
                {
                    xls.Open(MapPath(FileName));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        if (ds != null)
                        {
                            // The report engine binds tables by name, so the template's data
                            // ranges must use QueryTable.
                            ds.Tables[0].TableName = "QueryTable";
                            fr.AddTable(ds);

                            fr.SetValue("UserID", EPayrollSession.sUserId);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("QueryParameter", sQueryParam);
                            fr.SetValue("EmpCount", ds.Tables[0].Rows.Count);

                            fr.Run(xls);

                            return xls;
                        }
                        return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected from the message text, and a collection is forced
                // before the warning is shown.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)    // OutOfMemory Error
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Relative template path, resolved with MapPath in CreateReport.
        /// </summary>
        string GetGenerateFilename()
        {
            return "../Upload/Query/ReportQuery.xls";
        }

        /// <summary>
        /// Sends the workbook from CreateReport as a download, or sends nothing when it is null.
        /// Response.End stops the request after the bytes are flushed, so no page markup follows
        /// the file.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string FileName = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        // Excel: row heights are autofitted, the workbook is saved to memory and
                        // written as Report.xls with its length header.
                        case ReportFormat.Excel:
                            xls.AutofitRowsOnWorkbook(true, true,float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;

                        // PDF: the first sheet is exported on rotated A4 with all fonts replaced,
                        // then written as Report.pdf.
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);

                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Export buttons are only enabled in the response that follows a preview, so these
        /// handlers normally run right after one.
        /// </summary>
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        /// <summary>
        /// Returns the first match in a fixed order, or an empty string when nothing matches.
        /// Matching is case-insensitive and by substring, so "Updated" returns "Update", and
        /// "select a; b" returns ";" because the semicolon is checked first.
        /// </summary>
        private string CheckInvalid(string value)
        {
            if (value.ToUpper().Contains(";")) return ";";
            if (value.ToUpper().Contains("DELETE")) return "Delete";
            if (value.ToUpper().Contains("INSERT")) return "Insert";
            if (value.ToUpper().Contains("UPDATE")) return "Update";
            if (value.ToUpper().Contains("DROP TABLE")) return "Drop Table";
            if (value.ToUpper().Contains("ALTER TABLE")) return "Alter Table";
            if (value.ToUpper().Contains("SELECT")) return "Select";
            return "";
        }
    }
}
