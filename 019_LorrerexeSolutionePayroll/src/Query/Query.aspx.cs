/*
 * Lets a user build, save, preview and export filter queries, each held as grid rows of brackets,
 * heading, operator, value and relation. Page_Load picks a country code and, when a querytype
 * query string is present, switches to a restricted single-query mode whose report id comes from
 * session. Grid edits are read back from the row controls by GridviewRowDataReader and
 * SaveQueryBuilder and sent to the report services. The Reorder page method leaves drag order in
 * session for the next save. BindDataAutoComplete emits per-row jQuery UI autocomplete lists, and
 * the export path runs the query through a FlexCel template and streams Excel or PDF.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.Text;
using Lorrerex.eSolution.ePayroll.ReportDetailService;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using System.Web.Services;
using System.Web.Script.Serialization;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Render;
using System.IO;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;

namespace Lorrerex.eSolution.ePayroll.Query
{
    /// <summary>
    /// Web Forms page built on the payroll base page type, through which MsgBoxPayroll and its
    /// MessageIcon enum are reached.
    /// </summary>
    public class N_QueryExpert : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Only selects the branch taken in ExportReport; the numeric values are never stored or
        /// compared here.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        };

        /// <summary>
        /// Fetched again at the start of every Page_Load and passed with each service call. Page
        /// fields do not survive between requests, and event handlers run after Load, so the token
        /// is set before any handler needs it.
        /// </summary>
        AccessToken accesstoken = null;

        #region CONTROLS
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputHidden hidObjId;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel upQueryExpert;
        protected Button btnAddNewRow;
        protected HiddenField hfQueryString;
        protected Button btnNewQuery;
        protected Button btnSaveQuery;
        protected Button btnDeleteQuery;
        protected Button btnCancel;
        protected Label lblQEStatusMessage;
        protected HtmlTableCell tdNew;
        protected Label lblQueryList;
        protected DropDownList ddlExistedReport;
        protected TextBox txtNewQueryName;
        protected TextBox txtNewQueryDescr;
        protected HiddenField hfqueryname;
        protected HtmlTableCell tdIsShare;
        protected DropDownList ddlIsShared;
        protected HtmlGenericControl divTop;
        protected Label lblResult;
        protected Button btnSaveAs;
        protected Button fixedQueryExpert;
        protected Label lblGrid3ID;
        protected Label lblGrid3OpenPar;
        protected Label lblGrid3Heading;
        protected Label lblGrid3Operation;
        protected Label lblGrid3Value;
        protected Label lblGrid3ClosePar;
        protected Label lblGrid3Rel;
        protected Label Label6;
        protected HtmlGenericControl dvQueryExpertDetails;
        protected GridView gvQueryBuilder;
        protected Label lblRptName;
        protected Label lblRptDescr;
        protected Label lblColumnID;
        protected Label lblRowID;
        protected Label lblRptID;
        protected HtmlGenericControl divResult;
        protected Button btnPreview;
        protected Button btnUseSQL;
        protected Label lblRecordCount;
        protected Button btnGeneratePDF;
        protected Button btnGenerateExcel;
        protected Label Label9;
        protected Label Label10;
        protected Label Label12;
        protected Label Label13;
        protected Label Label14;
        protected Label Label15;
        protected Label Label7;
        protected HtmlGenericControl divPreview;
        protected GridView gvPreview;
        protected Label lblPopupHeaderSearch;
        protected Label Label3;
        protected Label Label1;
        protected GridView gvHeaderPopup;
        protected HtmlInputText hidIsSearch;
        protected DropDownList ddlCode;
        protected HtmlInputText input_OldQuery;
        protected HtmlInputText input_NewQuery;
        protected HtmlInputText inpup_NewQueryDesc;
        protected Button btnClose;
        protected Button btnSaveAsQuery;
        protected HtmlInputText hidIsClientChanged;
        protected HtmlInputHidden hfAddNew;
        #endregion

        /// <summary>
        /// sUserId is assigned only from the userid query string in restricted mode. DeleteQuery
        /// reads it back through the UserId property.
        /// </summary>
        private string sUserId, sEmpNo, _FILTER;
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

        /// <summary>
        /// Defaults to "SG" and may be overwritten in Page_Load. LoadTopGridView sends it so the
        /// header popup lists only the columns for that country.
        /// </summary>
        private string sCountryCode = "SG";
        /// <summary>
        /// Exposed through ISSHOW_FIELD_DIALOG. Every load resets it to "0", and only
        /// ddlTableSelection_SelectedIndexChanged sets it to "1".
        /// </summary>
        private string _ISSHOW_FIELD_DIALOG = "";
        /// <summary>
        /// Handed to the Excel template as QueryParameter by CreateReport.
        /// </summary>
        protected string sQueryParam = "";
        /// <summary>
        /// Holds the JavaScript array text built for the row currently being processed in
        /// BindDataAutoComplete. An empty value means that row gets no autocomplete.
        /// </summary>
        private string sArrayForCode = "";
        /// <summary>
        /// Code type plus row index; for example "PAYGROUP" on row 2 gives "PAYGROUP2". The
        /// autocomplete call uses this same name as its source variable.
        /// </summary>
        private string sArrayName = "";
        /// <summary>
        /// -99999 is used as a "no report" marker. Any value of 0 or less makes LoadQueryList start
        /// a blank query instead of selecting one, and restricted mode replaces the marker with the
        /// id stored in session.
        /// </summary>
        private int iReportID = -99999;
        /// <summary>
        /// Copy of sQueryType that is sent to the services as the report type when saving, loading
        /// and deleting in restricted mode.
        /// </summary>
        private string QUERYTYPE = "";
        public string ISSHOW_FIELD_DIALOG
        {
            get { return _ISSHOW_FIELD_DIALOG; }
            set { _ISSHOW_FIELD_DIALOG = value; }
        }
        /// <summary>
        /// "W" or "U" in restricted mode; empty when the page is opened without querytype.
        /// </summary>
        private string sQueryType = "";

        #region EVENTS
        /// <summary>
        /// Runs on every request, postbacks included. It rebuilds the per-request fields (token,
        /// country, query type, report id) before any button handler reads them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            ISSHOW_FIELD_DIALOG = "0";
                // The three checks are independent, so if more than one matched, the last one
                // would win. When none matches, the value stays "SG".
                if (EPayrollSession.CountryCode == "IDN")
                    sCountryCode = "ID";
                if (EPayrollSession.CountryCode == "SGP")
                    sCountryCode = "SG";
                if (EPayrollSession.Country == "MALAYSIA")
                    sCountryCode = "MY";


                // The presence of querytype, not its value, selects restricted mode. Sharing and
                // the new-name cell are hidden, and New is disabled because a single fixed query
                // is edited.
                if (Request.QueryString["querytype"] != null)
                {
                    sQueryType = Request.QueryString["querytype"].ToString().Trim();

                    // userid must come with querytype. Calling ToString on a missing query-string
                    // value throws before anything else is set up.
                    sUserId = Request.QueryString["userid"].ToString().Trim();

                    tdIsShare.Visible = false;
                    tdNew.Visible = false;
                    btnNewQuery.Enabled = false;

                    // Shrinks the panels for the smaller restricted layout. These styles are added
                    // on every request.
                    dvQueryExpertDetails.Style.Add("height", "150px !important");
                    divTop.Style.Add("height", "218px !important");
                    divPreview.Style.Add("height", "125px !important");

                    // "W" reads iReportWageIDUsed and "U" reads iReportIDUsed. SaveQueryBuilder
                    // writes these keys and btnDeleteQuery_Click clears them. Any other querytype
                    // leaves iReportID at -99999.
                    if (sQueryType == "W")
                    {
                        if (Session["iReportWageIDUsed"] != null)
                        {
                            // An empty session string gives 0. A non-numeric one makes
                            // Convert.ToInt32 throw a FormatException.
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



                // Done only on the first GET: clears the stored sort order and hidden state, then
                // fills the field popup and the query list. Postbacks rely on view state for these
                // controls.
                if (!Page.IsPostBack)
                {
                    hfAddNew.Value = "";
                    Session["SortQueryBuilder"] = null;
                    hfQueryString.Value = "";
                    LoadTopGridView();
                    LoadQueryList(iReportID);

                    // Drops the cached employee list so the employee autocomplete fetches fresh
                    // data once per page visit.
                    Session["list_emp_no"] = null;

                    // In normal mode nothing is selected at first load, so saving stays off until
                    // a query is chosen or New is pressed.
                    if (sQueryType == string.Empty)
                    {
                        btnSaveAs.Enabled = false;
                        btnSaveQuery.Enabled = false;
                    }
                }

                // Export is switched off and the preview emptied on every request. Handlers run
                // after Load, so only btnPreview_Click can turn the export buttons back on, and
                // only for the response it produces.
                btnGeneratePDF.Enabled = false;
                btnGenerateExcel.Enabled = false;
                gvPreview.DataSource = null;
                gvPreview.DataBind();
                lblRecordCount.Text = "0";

                // Dialog setup from the base page is repeated on every request.
                LoadValidationDialog(350);
                JqueryConfirmDialog(85);
            }
        

        protected void GetCategoryTableCode()
        {
        }
        #endregion

        #region Loading
        /// <summary>
        /// Fills the heading-picker popup with the columns for sCountryCode. When the service
        /// returns an empty list, the grid keeps whatever it was bound to before, and the first
        /// column is hidden either way.
        /// </summary>
        protected void LoadTopGridView()
        {
            ReportCodeM obj = new ReportCodeM();
            ReportMainBALClient client = new ReportMainBALClient();
            List<ReportCodeM> list = new List<ReportCodeM>();
            obj.COUNTRY = sCountryCode;

            list = client.LoadColumnGridView(obj,accesstoken);
            if (list.Count > 0)
            {
                gvHeaderPopup.DataSource = list;
                gvHeaderPopup.DataBind();
            }

            HideColumns();

        }

        /// <summary>
        /// Loads the saved queries and selects REPORTID. In restricted mode the list is filtered by
        /// the query-string user, the query type and the id; otherwise it uses the session user and
        /// type "Q". Save, save-as and delete all call it again so that the dropdown and cache
        /// reflect the change.
        /// </summary>
        protected void LoadQueryList(int REPORTID)
        {

            ReportCodeM obj = new ReportCodeM();
            ReportMainBALClient client = new ReportMainBALClient();
            List<ReportCodeM> list = new List<ReportCodeM>();
            if (Request.QueryString["querytype"] != null)
            {
                obj.USERID = sUserId;
                obj.REPORTYTPE = QUERYTYPE;
                obj.REPORTID = REPORTID;
            }
            else
            {
                obj.USERID = EPayrollSession.sUserId;
                obj.REPORTYTPE = "Q";
            }

            // An empty result leaves the dropdown unbound, so it keeps the items restored from
            // view state.
            list = client.LoadQueryListByTypeAndUser(obj,accesstoken);

            if (list.Count > 0)
            {
                ddlExistedReport.DataSource = list;
                ddlExistedReport.DataBind();
            }

            // Caches the list for LoadQueryByDropDownChange, which looks queries up here instead
            // of calling the service again.
            Session["v_querylist"] = list;

            if (Request.QueryString["querytype"] == null)
            {
                // Normal mode gets a blank first item with value "". Cancel, save-as and the
                // dropdown handler treat that value as "nothing selected".
                ddlExistedReport.Items.Insert(0, new ListItem("", ""));
            }

            // For example, -99999 after a delete or on a first load with no stored id. Restricted
            // mode then opens a blank eight-row query straight away.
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
            }
            else
            {
                // The id must be one of the bound items; the list control rejects an unknown
                // SelectedValue with an exception.
                ddlExistedReport.SelectedValue = REPORTID.ToString();
                // Find returns null when the id is not in the list, which the check below allows
                // for.
                obj = list.Find(x => x.REPORTID == Convert.ToInt32(REPORTID));

                if (obj != null)
                {
                    ddlIsShared.SelectedValue = obj.ISSHARED;
                    txtNewQueryDescr.Text = obj.REPORTDESCR;
                    hfQueryString.Value = obj.QUERYSTRING;
                    txtNewQueryDescr.Enabled = true;
                    btnDeleteQuery.Enabled = true;
                }

                // Restricted mode loads the builder rows at once. Normal mode waits for the user
                // to pick from the dropdown.
                if (Request.QueryString["querytype"] != null)
                {
                    LoadQueryByDropDownChange();
                }
            }

            // Runs after the branches above. When AddNewQuery was called, it therefore ends in
            // list-mode visibility: the dropdown is shown, the name box hidden, and the restricted
            // overrides are applied again.
            EnableDisable("");
        }

        /// <summary>
        /// Fills the description, sharing flag and query string from the Session["v_querylist"]
        /// cache, then reloads the rows from the service. If the cache is gone or the id is
        /// missing, the failure lands in the catch block.
        /// </summary>
        protected void LoadQueryByDropDownChange()
        {
            try
            {
                List<ReportCodeM> list = new List<ReportCodeM>();
                list = (List<ReportCodeM>)Session["v_querylist"];
                ReportCodeM obj = new ReportCodeM();

                // The blank-selection shortcut applies only in normal mode. Restricted mode always
                // looks up the selected id.
                if (ddlExistedReport.SelectedValue == "" && Request.QueryString["querytype"] == null)
                {
                    ddlIsShared.SelectedValue = "";
                    gvQueryBuilder.DataSource = null;
                    gvQueryBuilder.DataBind();
                }
                else
                {
                    // If the selected id is not in the cached list, obj is null and the next line
                    // throws.
                    obj = list.Find(x => x.REPORTID == Convert.ToInt32(ddlExistedReport.SelectedValue));
                    ddlIsShared.SelectedValue = obj.ISSHARED;
                    txtNewQueryDescr.Text = obj.REPORTDESCR;
                    txtNewQueryDescr.Enabled = true;
                    hfQueryString.Value = obj.QUERYSTRING;
                    // The rows come from the service by report id, not from the cache, so unsaved
                    // grid edits are replaced.
                    gvQueryBuilderDataBind();
                    btnDeleteQuery.Enabled = true;
                    btnSaveAs.Enabled = true;

                }
                // Keeps the display name of the current selection in a hidden field for the page.
                if (ddlExistedReport.Items.Count > 0)
                    hfqueryname.Value = ddlExistedReport.SelectedItem.Text;

            }
            catch (Exception ex)
            {
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
                btnSaveQuery.Enabled = false;
                // The grid is emptied and saving disabled first. The error is then raised again as
                // a new Exception that carries only the message text.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds a blank query of eight rows numbered 1 to 8, shown in cell 1 and stored in
        /// hiddenID. Only the last row keeps the "---" relation and the AddNewRow hook, so changing
        /// its relation on the client asks for another row.
        /// </summary>
        protected void AddNewQuery()
        {
            // Switches the controls into new-query mode. This must run before the bind below
            // because EnableDisable("N") clears the grid.
            EnableDisable("N");

            DataTable dt = new DataTable();
            dt = CreateEmptyRow();

            // Each row is seeded with RELTYPE "---" and OPERATEFLAG "=" so the row dropdowns bind
            // to values that exist in their lists.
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
                DropDownList ddlRel = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlRel");
                HiddenField hiddenID = (HiddenField)gvQueryBuilder.Rows[i].FindControl("hiddenID");
                hiddenID.Value = (i + 1).ToString();

                // i == 7 is the last of the eight rows.
                if (i == 7)
                {
                    ddlRel.SelectedValue = "---";
                    ddlRel.Attributes.Add("onchange", "AddNewRow(this.value)");
                }
                else
                {
                    // Earlier rows lose the "---" option, so each of them must carry a real
                    // relation.
                    ddlRel.Items.Remove(ddlRel.Items.FindByValue("---"));
                }

                // All rows of a new query are marked nodrag nodrop. Rows of a saved query are only
                // marked that way on the "---" row.
                gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");

                TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");
                txtFieldValue.Attributes.Add("class", "txtNormal");
            }
            // CommandArgument lives in view state and is the "editing a new query" flag read by
            // SaveQueryBuilder, btnCancel_Click and GridviewRowDataReader. hfAddNew mirrors it for
            // the duplicate-name check.
            btnNewQuery.CommandArgument = "addnew";
            gvPreview.DataSource = null;
            gvPreview.DataBind();

            hfAddNew.Value = "addnew";
        }

        protected void ddlExistedQuerys_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadQueryByDropDownChange();
            // Saving is enabled only once a query has been loaded from the dropdown.
            btnSaveQuery.Enabled = true;
        }
        #endregion

        #region Events
        protected void btnNewQuery_Click(object sender, EventArgs e)
        {
            // New always starts from a fresh eight-row grid, which discards any rows being edited.
            AddNewQuery();
            btnSaveQuery.Enabled = true;
        }

        /// <summary>
        /// Blank selection or new-query mode clears everything through EnableDisable("C"). An
        /// existing query is reloaded from the service, which throws away the unsaved edits.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (ddlExistedReport.SelectedValue == string.Empty)
            {
                btnNewQuery.CommandArgument = "";
                EnableDisable("C");
            }
            else
            {
                if (btnNewQuery.CommandArgument == "addnew")
                {
                    btnNewQuery.CommandArgument = "";
                    EnableDisable("C");
                }
                else
                {
                    LoadQueryByDropDownChange();
                }
            }

            hfAddNew.Value = "";
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a table with the 14 columns the builder grid is bound from. No rows are added;
        /// callers add them.
        /// </summary>
        private DataTable CreateEmptyRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FIELDID", typeof(int));
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("REPORTID", typeof(int));
            dt.Columns.Add("LEFTFLAG", typeof(string));
            dt.Columns.Add("HEADER", typeof(string));
            dt.Columns.Add("OPERATEFLAG", typeof(string));
            dt.Columns.Add("FIELDVALUE", typeof(string));
            dt.Columns.Add("RIGHTFLAG", typeof(string));
            dt.Columns.Add("RELTYPE", typeof(string));
            dt.Columns.Add("TABLENAME", typeof(string));
            dt.Columns.Add("COLUMNNAME", typeof(string));
            dt.Columns.Add("DATATYPE", typeof(string));
            dt.Columns.Add("CODETYPE", typeof(string));
            dt.Columns.Add("COLUMNDESCR", typeof(string));

            return dt;
        }

        /// <summary>
        /// Copies every grid row's current control values into a table, appends one blank row
        /// unless the client has flagged otherwise, then rebinds. The copy is needed because
        /// DataBind rebuilds the rows from the data source, and values that exist only in the
        /// controls would otherwise be lost.
        /// </summary>
        private void GridviewRowDataReader(ReportCodeM obj)
        {
            DataTable dt = CreateEmptyRow();
            DataRow dr;
            int rowIndex = 0;

            #region Get Row Data --> Insert 1st Blank Row To Data Table
            foreach (GridViewRow row in gvQueryBuilder.Rows)
            {
                dr = dt.NewRow();

                HiddenField hiddenID = row.FindControl("hiddenID") as HiddenField;          //FIELDID
                HiddenField hiddenAutoID = row.FindControl("hiddenAutoID") as HiddenField;  //FIELDID

                TextBox txtLeftFlag = row.FindControl("txtLeftFlag") as TextBox;            //LEFTFLAG
                TextBox txtHeader = row.FindControl("txtHeader") as TextBox;                //HEADER
                DropDownList ddlOp = row.FindControl("ddlOp") as DropDownList;              //OPERATEFLAG

                HiddenField hfFieldValue = row.FindControl("hfFieldValue") as HiddenField;  //FIELDVALUE
                TextBox txtRightFlag = row.FindControl("txtRightFlag") as TextBox;          //RIGHTFLAG

                DropDownList ddlRel = row.FindControl("ddlRel") as DropDownList;            //RELTYPE
                TextBox txtDataType = row.FindControl("txtDataType") as TextBox;            //DATATYPE
                TextBox txtColumnName = row.FindControl("txtColumnName") as TextBox;        //COLUMNNAME
                TextBox txtTableName = row.FindControl("txtTableName") as TextBox;          //TABLENAME
                TextBox txtCodeType = row.FindControl("txtCodeType") as TextBox;            //CODETYPE                                   
                TextBox txtFieldValue = row.FindControl("txtFieldValue") as TextBox;        //COLUMNDESCR

                // hiddenID must hold a number. A blank value throws here.
                dr["FIELDID"] = Convert.ToInt32(hiddenID.Value);
                // Rows that have never been saved have no auto id and are stored as 0.
                dr["ID"] = hiddenAutoID.Value == "" ? 0 : Convert.ToInt32(hiddenAutoID.Value);
                dr["LEFTFLAG"] = txtLeftFlag.Text;
                dr["HEADER"] = txtHeader.Text;
                dr["OPERATEFLAG"] = ddlOp.SelectedValue;
                // FIELDVALUE comes from the hidden field, which the autocomplete select handler
                // fills with the item value. COLUMNDESCR is the visible label in the text box.
                dr["FIELDVALUE"] = hfFieldValue.Value;
                dr["COLUMNDESCR"] = txtFieldValue.Text;
                dr["RIGHTFLAG"] = txtRightFlag.Text;

                dr["RELTYPE"] = ddlRel.SelectedValue;

                dr["TABLENAME"] = txtTableName.Text.Trim();
                dr["COLUMNNAME"] = txtColumnName.Text.Trim();
                dr["DATATYPE"] = txtDataType.Text.Trim();
                dr["CODETYPE"] = txtCodeType.Text.Trim();

                dt.Rows.Add(dr);

                // Becomes the id for the appended row. For example, rows numbered 1 to 8 give 9.
                // With no rows it stays 0.
                rowIndex = Convert.ToInt32(hiddenID.Value) + 1;
            }

            // When the client sets hidIsClientChanged to "1", the rows are only rebuilt and no
            // blank row is added. The flag is cleared right after so the next postback appends
            // again.
            if (hidIsClientChanged.Value != "1")
            {
                dr = dt.NewRow();
                dr["FIELDID"] = rowIndex;
                dr["RELTYPE"] = "---";
                dr["OPERATEFLAG"] = "=";
                dt.Rows.Add(dr);
            }
            hidIsClientChanged.Value = "";
            #endregion

            gvQueryBuilder.DataSource = dt;
            gvQueryBuilder.DataBind();

            // After rebinding, the "---" option and the AddNewRow hook are kept only on the new
            // last row. The row that used to be last loses "---".
            for (int j = 0; j < gvQueryBuilder.Rows.Count; j++)
            {
                gvQueryBuilder.Rows[j].Cells[1].Attributes.Clear();
                DropDownList ddlRel = (DropDownList)gvQueryBuilder.Rows[j].FindControl("ddlRel");

                if (j != gvQueryBuilder.Rows.Count - 1)
                {
                    ddlRel.Items.Remove(ddlRel.Items.FindByValue("---"));
                }
                else
                {
                    ddlRel.SelectedValue = "---";
                    ddlRel.Attributes.Add("onchange", "AddNewRow(this.value)");
                }

                TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[j].FindControl("txtFieldValue");
                HiddenField hfFieldValue = (HiddenField)gvQueryBuilder.Rows[j].FindControl("hfFieldValue");

                TextBox txtDataType = (TextBox)gvQueryBuilder.Rows[j].FindControl("txtDataType");
                TextBox txtColumnName = (TextBox)gvQueryBuilder.Rows[j].FindControl("txtColumnName");
                TextBox txtCodeType = (TextBox)gvQueryBuilder.Rows[j].FindControl("txtCodeType");

                // Only a new query has all its rows locked against dragging. In a saved query the
                // rows stay draggable.
                if (btnNewQuery.CommandArgument == "addnew")
                {
                    gvQueryBuilder.Rows[j].Attributes.Add("class", "nodrag nodrop");
                }
            }
            // Registered again after each rebind, because a startup script is emitted only with
            // the current response.
            BindDataAutoComplete();
            gvPreview.DataSource = null;
            gvPreview.DataBind();
        }


        /// <summary>
        /// "N" switches to new-query entry, "C" clears after a cancel, and any other value just
        /// relabels the list. The lines after the branches apply the shared visibility, and
        /// restricted mode overrides it last.
        /// </summary>
        protected void EnableDisable(string name)
        {
            bool flagNew = false;
            if (name == "N")
            {
                flagNew = true;
                lblQueryList.Text = "Query ";
                txtNewQueryName.Text = "";
                txtNewQueryDescr.Text = "";
                hfQueryString.Value = "";
                txtNewQueryDescr.Enabled = true;
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
            }
            else if (name == "C")
            {
                btnNewQuery.Enabled = true;
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
                gvPreview.DataSource = null;
                gvPreview.DataBind();
                ddlExistedReport.SelectedValue = "";
                txtNewQueryDescr.Text = "";
                hfQueryString.Value = "";
                txtNewQueryDescr.Enabled = false;
                btnSaveQuery.Enabled = false;
            }
            else
            {
                lblQueryList.Text = "Query List ";
            }

            // In new mode the name box replaces the dropdown, and New, Preview and Use SQL are
            // disabled until the query is saved.
            ddlExistedReport.Visible = !flagNew;
            txtNewQueryName.Visible = flagNew;
            btnNewQuery.Enabled = !flagNew;
            btnPreview.Enabled = !flagNew;
            btnUseSQL.Enabled = !flagNew;


            // Restricted mode always hides Use SQL, save-as, the fix button and the exports,
            // whichever name was passed.
            if (Request.QueryString["querytype"] != null)
            {
                btnUseSQL.Visible = false;
                btnNewQuery.Enabled = false;
                btnSaveAs.Visible = false;
                fixedQueryExpert.Visible = false;
                btnGenerateExcel.Visible = false;
                btnGeneratePDF.Visible = false;
            }
        }

        /// <summary>
        /// Loads the saved rows of the selected query and prepares each row's controls. The
        /// dropdown must hold a numeric id; a blank value makes Convert.ToInt32 throw.
        /// </summary>
        protected void gvQueryBuilderDataBind()
        {
            ReportCodeM obj = new ReportCodeM();
            ReportMainBALClient client = new ReportMainBALClient();
            List<ReportCodeM> list = new List<ReportCodeM>();
            obj.USERID = EPayrollSession.sUserId;
            obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            obj.PERIOD = Lorrerex.WebUtil.LoginSession.Period;//needed for dynamic column header


            obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);

            // Returns the rows in the order the service sends them. SaveQueryBuilder writes that
            // order through FIELDID.
            list = client.LoadQuerBuilderByReportID(obj,accesstoken);



            if (list.Count > 0)
            {
                gvQueryBuilder.DataSource = list;
                gvQueryBuilder.DataBind();

                for (int i = 0; i < gvQueryBuilder.Rows.Count; i++)
                {
                    DropDownList ddlRel = (DropDownList)gvQueryBuilder.Rows[i].FindControl("ddlRel");
                    TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");
                    HiddenField hfFieldValue = (HiddenField)gvQueryBuilder.Rows[i].FindControl("hfFieldValue");

                    TextBox txtDataType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtDataType");
                    Button btnItem = (Button)gvQueryBuilder.Rows[i].FindControl("btnItem");
                    TextBox txtColumnName = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtColumnName");
                    TextBox txtCodeType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtCodeType");

                    Button btnDeleteQueryRowCode = (Button)gvQueryBuilder.Rows[i].FindControl("btnDeleteQueryRowCode");

                    // A query with a single row cannot delete it, so there is always at least one
                    // row to edit.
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

                    // Same last-row rule as in AddNewQuery: only the bottom row keeps "---" and
                    // the hook that adds a new row.
                    if (i != gvQueryBuilder.Rows.Count - 1)
                    {
                        ddlRel.Items.Remove(ddlRel.Items.FindByValue("---"));
                    }
                    else
                    {
                        ddlRel.SelectedValue = "---";
                        ddlRel.Attributes.Add("onchange", "AddNewRow(this.value)");
                    }

                    // After the loop above only the last row can still hold "---", so this marks
                    // just that row nodrag nodrop.
                    if (ddlRel.SelectedValue == "---")
                    {
                        gvQueryBuilder.Rows[i].Attributes.Add("class", "nodrag nodrop");
                    }

                    // DATETIME columns get the date-picker classes and a tooltip saying that blank
                    // means NULL. SaveQueryBuilder turns a blank date into "NULL".
                    if (txtDataType.Text.Trim() == "DATETIME")
                    {
                        txtFieldValue.Attributes.Add("class", "epayroll_dt_picker CalIcon txtNormal");
                        txtFieldValue.ToolTip = "For NULL or '' please leave blank.";
                    }
                    else
                    {
                        txtFieldValue.Attributes.Add("class", "txtNormal");
                    }
                }
                // Autocomplete is registered only when rows exist. An empty result clears the grid
                // instead.
                BindDataAutoComplete();
            }
            else
            {
                gvQueryBuilder.DataSource = null;
                gvQueryBuilder.DataBind();
            }
        }

        /// <summary>
        /// Builds one ReportCodeM per grid row that has a column chosen. The query-level fields
        /// (user, type, name, description, sharing, id) are repeated on each row. The drag order is
        /// applied, the rows are sent with InsertQueryExpert, and the page is reloaded on the id
        /// that comes back.
        /// </summary>
        protected void SaveQueryBuilder()
        {
            try
            {
                ReportCodeM obj = new ReportCodeM();
                ReportDetailBALClient client = new ReportDetailBALClient();
                List<ReportCodeM> list = new List<ReportCodeM>();
                Dictionary<int, int> dict = new Dictionary<int, int>();
                int val = 0;

                #region add session to dictionary for sorting
                // Filled by the Reorder page method as position → auto id. It is present only when
                // the user dragged rows since the last save.
                if (Session["SortQueryBuilder"] != null)
                {
                    dict = (Dictionary<int, int>)Session["SortQueryBuilder"];
                }
                #endregion

                foreach (GridViewRow gr in gvQueryBuilder.Rows)
                {
                    obj = new ReportCodeM();
                    if (Request.QueryString["querytype"] != null)//for user view 
                    {
                        obj.USERID = sUserId;
                        obj.REPORTYTPE = QUERYTYPE; //for user view we use 2 query type W - hide wage Q- user view
                        obj.SELECTION = QUERYTYPE == "W" ? "WQUERY" : "UQUERY";
                    }
                    else
                    {
                        obj.USERID = EPayrollSession.sUserId;
                        obj.REPORTYTPE = "Q";
                        obj.SELECTION = "XQUERY";

                    }

                    obj.PERIOD = Lorrerex.WebUtil.LoginSession.Period;//needed for dynamic column header

                    if (Request.QueryString["querytype"] != null)
                    {
                        // Restricted mode stores a fixed name equal to SELECTION and a fixed
                        // description for each type.
                        obj.REPORTNAME = obj.SELECTION;
                        obj.REPORTDESCR = QUERYTYPE == "W" ? "HIDE WAGE QUERY" : "USER ACCESS QUERY";

                    }
                    else
                    {
                        // A new query takes the typed name; an existing one keeps the dropdown
                        // text. The description always comes from the text box.
                        if (btnNewQuery.CommandArgument == "addnew")
                        {
                            obj.REPORTNAME = txtNewQueryName.Text;
                            obj.REPORTDESCR = txtNewQueryDescr.Text;
                        }
                        else
                        {
                            obj.REPORTNAME = ddlExistedReport.SelectedItem.Text;
                            obj.REPORTDESCR = txtNewQueryDescr.Text;
                        }
                    }

                    HiddenField hiddenID = gr.FindControl("hiddenID") as HiddenField;          //FIELDID
                    HiddenField hiddenAutoID = gr.FindControl("hiddenAutoID") as HiddenField;  //FIELDID
                    TextBox txtLeftFlag = gr.FindControl("txtLeftFlag") as TextBox;            //LEFTFLAG
                    TextBox txtHeader = gr.FindControl("txtHeader") as TextBox;                //HEADER
                    DropDownList ddlOp = gr.FindControl("ddlOp") as DropDownList;              //OPERATEFLAG
                    HiddenField hfFieldValue = gr.FindControl("hfFieldValue") as HiddenField;  //FIELDVALUE
                    TextBox txtRightFlag = gr.FindControl("txtRightFlag") as TextBox;          //RIGHTFLAG
                    TextBox txtFieldValue = gr.FindControl("txtFieldValue") as TextBox;        //FIELDVALUETEXT
                    DropDownList ddlRel = gr.FindControl("ddlRel") as DropDownList;            //RELTYPE

                    TextBox txtDataType = gr.FindControl("txtDataType") as TextBox;            //DATATYPE
                    TextBox txtColumnName = gr.FindControl("txtColumnName") as TextBox;        //COLUMNNAME
                    TextBox txtTableName = gr.FindControl("txtTableName") as TextBox;          //TABLENAME
                    TextBox txtCodeType = gr.FindControl("txtCodeType") as TextBox;            //CODETYPE

                    if (Request.QueryString["querytype"] != null)//for user view 
                    {
                        obj.ISSHARED = "0";
                    }
                    else
                    {
                        obj.ISSHARED = ddlIsShared.SelectedValue;
                    }

                    obj.FIELDID = hiddenID.Value;

                    // A new query is sent with id 0. Otherwise restricted mode uses the id read
                    // from session in Page_Load, and normal mode uses the dropdown value, where
                    // blank also gives 0.
                    if (Request.QueryString["querytype"] != null)
                    {
                        if (btnNewQuery.CommandArgument == "addnew")
                        {
                            obj.REPORTID = 0;
                        }
                        else
                        {
                            obj.REPORTID = iReportID;
                        }
                    }
                    else
                    {
                        if (btnNewQuery.CommandArgument == "addnew")
                        {
                            obj.REPORTID = 0;
                        }
                        else
                        {
                            obj.REPORTID = ddlExistedReport.SelectedValue == "" ? 0 : Convert.ToInt32(ddlExistedReport.SelectedValue);
                        }
                    }

                    obj.CODETYPE = txtCodeType.Text;
                    obj.LEFTFLAG = txtLeftFlag.Text;
                    obj.HEADER = txtHeader.Text;
                    obj.OPERATEFLAG = ddlOp.SelectedValue;
                    obj.FIELDTYPE = txtDataType.Text;

                    // For plain-value and date fields the hidden value is copied from the visible
                    // text because no picked code sits behind it. Coded fields keep the code that
                    // autocomplete wrote.
                    if ((obj.CODETYPE.ToString() == string.Empty || obj.FIELDTYPE == "DATETIME") || obj.FIELDTYPE == "DATE")
                    {
                        hfFieldValue.Value = txtFieldValue.Text;
                    }

                    // A blank date is saved as the literal "NULL" in both the value and the
                    // description.
                    if (obj.FIELDTYPE == "DATETIME" || obj.FIELDTYPE == "DATE")
                    {
                        if (string.IsNullOrEmpty(txtFieldValue.Text.Trim()))
                        {
                            hfFieldValue.Value = "NULL";
                            txtFieldValue.Text = "NULL";
                        }
                    }
                    obj.RIGHTFLAG = txtRightFlag.Text;
                    obj.RELTYPE = ddlRel.SelectedValue;
                    obj.TABLENAME = txtTableName.Text;
                    obj.COLUMNNAME = txtColumnName.Text;

                    // A blank numeric value is saved as "0". For example, an INT row left empty
                    // becomes "0".
                    if (obj.FIELDTYPE == "FLOAT" || obj.FIELDTYPE == "DECIMAL" || obj.FIELDTYPE == "INT")
                    {
                        if (txtFieldValue.Text.Trim() == string.Empty)
                        {
                            hfFieldValue.Value = "0";
                            txtFieldValue.Text = "0";
                        }
                    }

                    obj.FIELDVALUE = hfFieldValue.Value.Trim();
                    obj.COLUMNDESCR = txtFieldValue.Text.Trim();
                    obj.ID = hiddenAutoID.Value.Trim() == "" ? 0 : Convert.ToInt32(hiddenAutoID.Value);

                    // The bottom row is always saved with RELTYPE "---", whatever its dropdown
                    // shows.
                    if ((gvQueryBuilder.Rows.Count - 1) == gr.RowIndex)
                    {
                        obj.RELTYPE = "---";
                    }

                    // Rows with no heading picked are dropped. For example, an eight-row new grid
                    // with two headings filled saves two rows.
                    if (!string.IsNullOrEmpty(txtColumnName.Text))
                    {
                        list.Add(obj);
                    }
                }

                #region SORTING FOR QUERYBUILDER
                // Renumbers FIELDID by the dragged position of each row's auto id. With {1:42,
                // 2:17}, the row with ID 17 gets FIELDID "2". Reorder builds keys 1..Count, which
                // the inner loop relies on. Rows whose ID is not in the map keep their grid
                // FIELDID.
                if (dict != null && dict.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        for (int n = 1; n <= dict.Count; n++)
                        {
                            dict.TryGetValue(n, out val);
                            if (val == list[i].ID)
                            {
                                list[i].FIELDID = n.ToString();
                                break;
                            }
                        }
                    }

                    // Only the local reference is cleared. The session copy is removed after the
                    // insert succeeds.
                    dict = null;
                }
                #endregion

                // Nothing is sent when no row has a column, so an empty query is never stored.
                if (list.Count == 0)
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Query data not found. Must have at least one heading and value.", false, null);
                    return;
                }
                int i_reportid = client.InsertQueryExpert(list,accesstoken);

                Session["SortQueryBuilder"] = null;

                // Restricted mode remembers the returned id so the next Page_Load reopens this
                // query.
                if (Request.QueryString["querytype"] != null)
                {
                    if (sQueryType == "W")
                    {
                        Session["iReportWageIDUsed"] = i_reportid.ToString();
                    }
                    if (sQueryType == "U")
                    {
                        Session["iReportIDUsed"] = i_reportid.ToString();
                    }

                }
                // Reloads the list with the returned id selected, then reloads the rows from the
                // service.
                LoadQueryList(i_reportid);
                gvQueryBuilderDataBind();
                btnNewQuery.CommandArgument = "";
                
                hfAddNew.Value = "";

                // The success message appears only when page validation passed.
                if (Page.IsValid)
                {
                    btnNewQuery.CommandArgument = "";
                    LoadQueryByDropDownChange();
                    hfAddNew.Value = "";
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
                }
            }
            catch (Exception ex)
            {
                // Unlike most handlers here, a failure is shown as an error box and not raised
                // again.
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Hides the first declared column of the heading popup after it is bound.
        /// </summary>
        protected void HideColumns()
        {
            if (gvHeaderPopup.Columns.Count > 0)
            {
                gvHeaderPopup.Columns[0].Visible = false;
            }
        }
        #endregion

        #region BUTTON EVENTS
        protected void btnAddNewRow_Click(object sender, EventArgs e)
        {
            // Rebuilds the grid from the current control values plus one blank row at the bottom.
            GridviewRowDataReader(null);
        }

        /// <summary>
        /// Deletes the current query. Restricted mode takes the id from session and also sends the
        /// user and query type; normal mode sends only the dropdown id.
        /// </summary>
        protected void btnDeleteQuery_Click(object sender, EventArgs e)
        {
            try
            {
                ReportCodeM obj = new ReportCodeM();
                ReportDetailBALClient client = new ReportDetailBALClient();

                if (Request.QueryString["querytype"] != null)
                {
                    if (sQueryType == "W")
                    {
                        obj.REPORTID = Convert.ToInt32(iReportID);
                    }
                    else if (sQueryType == "U")
                    {
                        obj.REPORTID = Convert.ToInt32(iReportID);
                    }


                }
                else
                {
                    obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
                }

                if (Request.QueryString["querytype"] != null)//for user view 
                {
                    obj.USERID = UserId;
                    obj.REPORTYTPE = QUERYTYPE;
                }

                client.DeleteQueryReport(obj,accesstoken);

                // -99999 is 0 or less, so the list reloads with nothing selected, and in
                // restricted mode a blank query opens.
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
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Delete);


                    // After a restricted delete the page offers a new blank query and drops the
                    // stored id, so the next load does not reopen the deleted one.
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
                throw new Exception(ex.Message);
            }
        }

        protected void ddlTableSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the heading list and sets the flag that asks for the field dialog to be
            // shown.
            LoadTopGridView();
            ISSHOW_FIELD_DIALOG = "1";
        }

        protected void btnSaveQuery_Click(object sender, EventArgs e)
        {
            // The duplicate-name check applies only while a new query is being entered. Saving an
            // existing query keeps its name.
            if (hfAddNew.Value == "addnew")
            {
                if (IsDuplicateQueryName() == true)
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Duplicate query name.", false, null);
                    return;
                }
            }

            SaveQueryBuilder();
        }

        protected bool IsDuplicateQueryName()
        {
            // Compares the typed name with the item texts currently in the dropdown, so only
            // queries loaded for this user are checked.
            return (ddlExistedReport.Items.FindByText(txtNewQueryName.Text) != null);
        }
        #endregion

        #region SORT
        /// <summary>
        /// Called from client script after rows are dragged. It stores a 1-based position → auto id
        /// map for SaveQueryBuilder to apply. For example, autoid [17, 42, 5] gives {1:17, 2:42,
        /// 3:5}. sortedIDs supplies only the count, and autoid must be at least that long.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static void Reorder(int[] sortedIDs, int[] autoid)
        {
            Dictionary<int, int> obj = new Dictionary<int, int>();

            int val = 0;

            for (int i = 0; i < sortedIDs.Length; i++)
            {
                val = i + 1;
                obj.Add(val, autoid[i]);
            }

            // The method is static, so it reaches the session through HttpContext.Current.
            HttpContext.Current.Session["SortQueryBuilder"] = obj;

        }
        #endregion

        #region PREVIEW
        /// <summary>
        /// Returns "" for null, DBNull, DateTime.MinValue, or a date whose short-date text equals
        /// "01/01/1900". That last test depends on the current culture printing the date in that
        /// exact form; any other date is returned in the culture's short format.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || value.ToDateTime() == DateTime.MinValue || value.ToDateTime().ToShortDateString() == "01/01/1900")
                return "";
            else
                return value.ToDateTime().ToShortDateString();
        }

        /// <summary>
        /// Runs the stored query for the selected report and shows the first result table. The
        /// count label shows the rows held by the preview grid. The export buttons are enabled
        /// here, for this response only.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            if (gvQueryBuilder.Rows.Count == 0)
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Query not found.", false, null);
                return;
            }

            try
            {
                ReportCodeM obj = new ReportCodeM();
                obj.QUERYSTRING = hfQueryString.Value;
                // A blank selection makes Convert.ToInt32 throw inside the try, and the catch
                // raises it again.
                obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
                obj.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
                ReportMainBALClient client = new ReportMainBALClient();
                List<QueryResult> list = new List<QueryResult>();              
                DataSet ds = client.LoadQueryResult(obj,accesstoken);

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    gvPreview.DataSource = ds;
                    gvPreview.DataBind();
                }
                else
                {
                    gvPreview.DataSource = null;
                    gvPreview.DataBind();
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info, "Record not found.", false, null);
                }

                lblRecordCount.Text = gvPreview.Rows.Count.ToString();
                btnGeneratePDF.Enabled = true;
                btnGenerateExcel.Enabled = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // Reloads the rows from the service, which also registers the autocomplete scripts
            // again, so unsaved grid edits are replaced.
            gvQueryBuilderDataBind();
        }

        /// <summary>
        /// Applies the selected query to the session. It clears the stored employee selections,
        /// fetches the query's SQL text into EPayrollSession.XQuery, and records the query name and
        /// description beside it.
        /// </summary>
        protected void btnUseSQL_Click(object sender, EventArgs e)
        {
            ReportCodeM obj = new ReportCodeM();
            ReportMainBALClient client = new ReportMainBALClient();
            List<ReportCodeM> list = new List<ReportCodeM>();
            Session["employeedata_session"] = null;
            Session["empIDSelected"] = null;
            Session["empNameSelected"] = null;
            Session["zero_employee_count_first_tab"] = null;
            Session["empIDSelected"] = null;
            EPayrollSession.SelectedEmpNo = null;
            EPayrollSession.SelectedEmpName = null;

            obj.USERID = EPayrollSession.sUserId;
            obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            obj.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            hfQueryString.Value = client.QueryString(obj,accesstoken);
            EPayrollSession.XQuery = hfQueryString.Value;

            //added for Xquery
            EPayrollSession.QueryCode = ddlExistedReport.SelectedItem.Text;
            EPayrollSession.QueryDescr = txtNewQueryDescr.Text;

            MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, "Selected query is applied.", false, null);
        }
        #endregion


        #region POPUP
        /// <summary>
        /// Each data row calls GetValueHeaderPopup with the row's code, table, data type and code
        /// type, placed inside single-quoted JavaScript arguments. The grid's DataKeys must include
        /// all four names.
        /// </summary>
        protected void gvHeaderPopup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string sCode = string.Empty;
                string sTableName = string.Empty;
                string sColType = string.Empty;
                string sCodeType = string.Empty;
                sTableName = gvHeaderPopup.DataKeys[e.Row.RowIndex].Values["TABLENAME"].ToString().Trim();
                sCode = gvHeaderPopup.DataKeys[e.Row.RowIndex].Values["CODE"].ToString().Trim();
                sColType = gvHeaderPopup.DataKeys[e.Row.RowIndex].Values["DATATYPE"].ToString().Trim();
                sCodeType = gvHeaderPopup.DataKeys[e.Row.RowIndex].Values["CODETYPE"].ToString().Trim();

                e.Row.Attributes["onclick"] = "GetValueHeaderPopup('" + sCode + "','" + sTableName + "','" + sColType + "','" + sCodeType + "');";
            }
        }
        #endregion

        #region AUTO COMPLETE
        /// <summary>
        /// Binds the active codes of one category into the hidden ddlCode list, then writes its
        /// items out as a JavaScript array named code type plus row index.
        /// </summary>
        private string CodeDataBind(string codetype, int row_number)
        {
            CodeBALClient client_code = new CodeBALClient();
            Code code = new Code();
            code.Category.Code = codetype;
            code.IsActive = 1;
            DataTable dtbl = client_code.LoadCodeandDescriptionbyCategoryandIsActive(code,accesstoken).Tables[0];
            if (dtbl.Rows.Count > 0)
            {
                ddlCode.DataSource = dtbl;
                ddlCode.DataBind();
            }

            string strscript = "";
            // For example, code type "PAYGROUP" on row 2 gives the variable "PAYGROUP2", the same
            // name BindDataAutoComplete uses as the autocomplete source.
            sArrayName = codetype.Trim() + row_number.ToString();
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }
            strscript = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < ddlCode.Items.Count; i++)
            {
                // Each entry has the code as value and "text [code]" as label. A comma goes
                // between entries but not after the last.
                strscript = strscript + " { value : \"" + ddlCode.Items[i].Value.Trim() + "\" , label: \"" + ddlCode.Items[i].Text.Trim() + " [" + ddlCode.Items[i].Value.Trim() + "]\" } ";
                if (i == ddlCode.Items.Count - 1)
                {

                }
                else
                {
                    strscript = strscript + " , ";
                }
            }
            strscript = strscript + " ];   \n " ;
            return strscript;
        }

        /// <summary>
        /// Employee-number list. The value is the employee code and the label is "CODE [NAME]" in
        /// upper case. The list is fetched once and cached in Session["list_emp_no"], which
        /// EmployeeDataBindName shares and the first page load clears.
        /// </summary>
        private string EmployeeDataBind(string codetype, int row_number)
        {
            EmployeeBALClient client = new EmployeeBALClient();
            List<CodeAndDesc> list = new List<CodeAndDesc>();
            Period obj = new Period();
            obj.Year = Lorrerex.WebUtil.LoginSession.Year;
            BO.Query query = new BO.Query();
            query.UQuery = EMSGlobal.UserQuery();          
            
            sArrayName = codetype.Trim() + row_number.ToString();

            if (Session["list_emp_no"] != null)
            {
                list = (List<CodeAndDesc>)Session["list_emp_no"];
            }
            else
            {
                list = client.GetAllEmployeeNoAndName(obj, query,accesstoken);
                Session["list_emp_no"] = list;
            }

            string strscript = "";
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }
            strscript = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < list.Count; i++)
            {
                // Every piece passes through JavaScriptStringEncode before it is placed inside the
                // double-quoted literals.
                strscript = strscript + " { value : \"" + HttpUtility.JavaScriptStringEncode(list[i].Code.Trim()) + "\" , label: \"" + HttpUtility.JavaScriptStringEncode(list[i].Code.Trim().ToUpper()) + " [" + HttpUtility.JavaScriptStringEncode(list[i].Desc.Trim().ToUpper()) + "]\" } ";
                if (i == list.Count - 1)
                {

                }
                else
                {
                    strscript = strscript + " , ";
                }
            }
            strscript = strscript + " ];   \n ";
            return strscript;
        }

        /// <summary>
        /// Mirror of EmployeeDataBind with value and label swapped. Picking an entry therefore puts
        /// the employee name, not the number, into the hidden value.
        /// </summary>
        private string EmployeeDataBindName(string codetype, int row_number)
        {
            EmployeeBALClient client = new EmployeeBALClient();
            List<CodeAndDesc> list = new List<CodeAndDesc>();
            Period obj = new Period();
            obj.Year = Lorrerex.WebUtil.LoginSession.Year;
            BO.Query query = new BO.Query();
            query.UQuery = EMSGlobal.UserQuery();
            
             sArrayName = codetype.Trim() + row_number.ToString(); 
          

            if (Session["list_emp_no"] != null)
            {
                list = (List<CodeAndDesc>)Session["list_emp_no"];
            }
            else
            {
                list = client.GetAllEmployeeNoAndName(obj,query,accesstoken);
                Session["list_emp_no"] = list;
            }

            string strscript = "";
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }

            strscript = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < list.Count; i++)
            {
                strscript = strscript + " { value : \"" + HttpUtility.JavaScriptStringEncode(list[i].Desc.Trim()) + "\" , label: \"" + HttpUtility.JavaScriptStringEncode(list[i].Desc.Trim().ToUpper()) + " [" + HttpUtility.JavaScriptStringEncode(list[i].Code.Trim().ToUpper()) + "]\" } ";
                if (i == list.Count - 1)
                {

                }
                else
                {
                    strscript = strscript + " , ";
                }
            }
            strscript = strscript + " ];   \n ";
            return strscript;
        }

        /// <summary>
        /// Pay group list, fetched on every call with no caching. The value is the code and the
        /// label is "DESC [CODE]".
        /// </summary>
        private string PayGroupDataBind(string codetype, int row_number)
        {
            EmployeeBALClient client = new EmployeeBALClient();
            List<CodeAndDesc> list = new List<CodeAndDesc>();
            Period obj = new Period();
            obj.Year = Lorrerex.WebUtil.LoginSession.Year;
            BO.Query query = new BO.Query();
            query.UQuery = EMSGlobal.UserQuery();
            

            list = client.GetAllPayGroup(obj, query,accesstoken);

            string strscript = "";
            sArrayName = codetype.Trim() + row_number.ToString();
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }

            strscript = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < list.Count; i++)
            {
                strscript = strscript + " { value : \"" + list[i].Code.Trim() + "\" , label: \"" + list[i].Desc.Trim().ToUpper() + " [" + list[i].Code.Trim().ToUpper() + "]\" } ";
                if (i == list.Count - 1)
                {

                }
                else
                {
                    strscript = strscript + " , ";
                }
            }
            strscript = strscript + " ];   \n ";
            return strscript;
        }

        /// <summary>
        /// Company list for the session country and profile code. Its entries have the same
        /// value/label layout as the pay group list.
        /// </summary>
        private string CompanyDataBind(string codetype, int row_number)
        {
            EmployeeBALClient client = new EmployeeBALClient();
            List<CodeAndDesc> list = new List<CodeAndDesc>();
            Period obj = new Period();
            obj.Year = Lorrerex.WebUtil.LoginSession.Year;
            BO.Query query = new BO.Query();
            query.UQuery = EMSGlobal.UserQuery();
            obj.Country = EPayrollSession.Country;
            obj.Profile_code = EPayrollSession.sCompanyProfileCode;//administrator code only
            list = client.GetAllCompanyCode(obj, query,accesstoken);

            string strscript = "";
            sArrayName = codetype.Trim() + row_number.ToString();
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }

            strscript = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < list.Count; i++)
            {
                // Leaves out the "ALL" entry, compared after trimming and upper-casing.
                if (list[i].Code.Trim().ToUpper() == "ALL")
                    continue;
                strscript = strscript + " { value : \"" + list[i].Code.Trim() + "\" , label: \"" + list[i].Desc.Trim().ToUpper() + " [" + list[i].Code.Trim().ToUpper() + "]\" } ";
                if (i == list.Count - 1)
                {

                }
                else
                {
                    strscript = strscript + " , ";
                }
            }
            strscript = strscript + " ];   \n ";
            return strscript;
        }

        /// <summary>
        /// Fund/levy list, fetched on every call. Its entries have the same value/label layout as
        /// the pay group list.
        /// </summary>
        private string FundLevyDataBind(string codetype, int row_number)
        {
            EmployeeBALClient client = new EmployeeBALClient();
            List<CodeAndDesc> list = new List<CodeAndDesc>();
            Period obj = new Period();
            obj.Year = Lorrerex.WebUtil.LoginSession.Year;
            BO.Query query = new BO.Query();
            query.UQuery = EMSGlobal.UserQuery();
            
            
            list = client.GetAllFundLevy(obj, query,accesstoken);

            string strscript = "";
            sArrayName = codetype.Trim() + row_number.ToString();
            if (string.IsNullOrEmpty(sArrayName.Trim()))
            {
                return "";
            }

            strscript = " var " + sArrayName.Trim() + " = [ \n";

            for (int i = 0; i < list.Count; i++)
            {
                strscript = strscript + " { value : \"" + list[i].Code.Trim() + "\" , label: \"" + list[i].Desc.Trim().ToUpper() + " [" + list[i].Code.Trim().ToUpper() + "]\" } ";
                if (i == list.Count - 1)
                {

                }
                else
                {
                    strscript = strscript + " , ";
                }
            }
            strscript = strscript + " ];   \n ";
            return strscript;
        }

        /// <summary>
        /// Goes through every builder row, chooses a value list from the row's code type, and
        /// collects the arrays and autocomplete calls into one document-ready block. The block is
        /// registered as a startup script.
        /// </summary>
        private void BindDataAutoComplete()
        {
            StringBuilder strscript = new StringBuilder();
            string strStar = "<script type='text/javascript'> $(document).ready(function () {";
            string strEnd = "}); </script>";

            for (int i = 0; i < gvQueryBuilder.Rows.Count; i++)
            {
                TextBox txtFieldValue = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtFieldValue");
                HiddenField hfFieldValue = (HiddenField)gvQueryBuilder.Rows[i].FindControl("hfFieldValue");

                TextBox txtDataType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtDataType");
                Button btnItem = (Button)gvQueryBuilder.Rows[i].FindControl("btnItem");
                TextBox txtColumnName = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtColumnName");
                TextBox txtCodeType = (TextBox)gvQueryBuilder.Rows[i].FindControl("txtCodeType");
                // The code type, not the data type, decides the behaviour. DATETIME or DATE gets
                // the date picker and no list.
                string sVALUE = txtCodeType.Text.Trim().ToUpper();
                if (sVALUE == "DATETIME" || sVALUE == "DATE")
                {
                    txtFieldValue.Attributes.Add("class", "epayroll_dt_picker CalIcon txtNormal");
                }
                else
                {
                    if (sVALUE == "EMP_NO")
                    {
                        sArrayForCode = EmployeeDataBind(sVALUE, i);
                    }
                    else if (sVALUE == "EMP_NAME")
                    {
                        sArrayForCode = EmployeeDataBindName(sVALUE, i);
                    }
                    else if (sVALUE == "PAYGROUP")
                    {
                        sArrayForCode = PayGroupDataBind(sVALUE, i);
                    }
                    else if (sVALUE == "FUNDLEVY")
                    {
                        sArrayForCode = FundLevyDataBind(sVALUE, i);
                    }
                    else if (sVALUE == "COMPANYCODE" || sVALUE == "COMPANY_CODE" || sVALUE == "COMPANY")
                    {
                        sArrayForCode = CompanyDataBind(sVALUE, i);
                    }
                    else if (sVALUE != string.Empty)
                    {
                        sArrayForCode = CodeDataBind(sVALUE, i);
                    }
                    else
                    {
                        sArrayForCode = "";
                    }

                    // Rows with a list get the search-icon class; the others keep the plain class
                    // and are skipped below.
                    if (sArrayForCode == string.Empty)
                    {
                        txtFieldValue.Attributes.Add("class", "txtNormal");
                    }
                    else
                    {
                        txtFieldValue.Attributes.Add("class", "serachIcon txtNormal");
                    }

                    if (sArrayForCode.Trim() == string.Empty)
                    {
                        continue;
                    }
                    strscript.Append(sArrayForCode);

                    // The source name must match the variable built by the helper (code type plus
                    // row index), so the two must change together. minLength 0 and the keydown on
                    // focus open the list as soon as the box gets focus. The change handler
                    // empties text that matches no listed item. The select handler writes the item
                    // value into the hidden field and the label into the text box.
                    strscript.Append("$('input#" + txtFieldValue.ClientID + "').autocomplete({ source: " + sVALUE + i.ToString() + " , minLength: 0, delay: 100, "
                                       + " change: function (event, ui) { " 
                                        + " var referenceValue = $(this).val(); " 
                                         + " var matches = false; "
                                          + " $('.ui-autocomplete li').each(function(){ " 
                                           + " if( $(this).text()==referenceValue ){ " 
                                            + " matches = true; "
                                             + " return false; " 
                                            + " }" 
                                             + " }); " 
                                              + " if(!matches){ " 
                                               + "$(this).val(''); "
                                                + "}" 
                                                 + "}, " 
                                   + " cache: false, "
                                   + " open: function (event, ui) { "
                                     + "  $('body').css('overflow', 'hidden'); "
                                    + "  $('.ui-widget-overlay').css('width', '100%'); "
                                      + " }, close: function (event, ui) { " 
                                     + "    $('body').css('overflow', 'hidden'); "
                                      + "}, select: function (event, ui) { " 
                                       + "  event.preventDefault ? event.preventDefault() : event.returnValue = false; "
                                        + "  $('input#" + hfFieldValue.ClientID + "').val(ui.item.value); "
                                         + "  $(this).val(ui.item.label); "
                                         + "} " 
                                         + "}).focus(function () { $(this).keydown(); });  \n");
                }
            }

            string strAllScript = strStar + strscript.ToString() + strEnd;
            // A new Guid in the key makes each call register its own script, even when one request
            // binds several times.
            ScriptManager.RegisterStartupScript(this.Page, RegisteredScriptType.ClientScriptBlock.GetType(), "Script_dep" + Guid.NewGuid().ToString().Replace('-', '_'), strAllScript, false);
        }

        #endregion

        #region SaveAs
        /// <summary>
        /// Copies the selected saved query under the name and description typed into the save-as
        /// popup, as type "Q". The returned id is then loaded and selected.
        /// </summary>
        protected void btnSaveAsQuery_Click(object sender, EventArgs e)
        {
            if (ddlExistedReport.SelectedValue == "")
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info, "Query not found.", false, null);
                return;
            }

            ReportCodeM obj = new ReportCodeM();
            obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            obj.REPORTNAME = input_NewQuery.Value;
            obj.REPORTDESCR = inpup_NewQueryDesc.Value;
            obj.PERIOD = Lorrerex.WebUtil.LoginSession.Period;//needed for dynamic column header
            obj.REPORTYTPE = "Q";
            obj.SELECTION = "XQUERY";

            obj.USERID = EPayrollSession.sUserId;

            obj.ISSHARED = ddlIsShared.SelectedValue;

            ReportDetailBALClient client = new ReportDetailBALClient();
            int reportid = client.SaveAsQueryExpert(obj,accesstoken);

            LoadQueryList(reportid);

            if (Page.IsValid)
            {
                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
            }
        }

        protected void fixedQueryExpert_Click(object sender, EventArgs e)
        {
            ReportDetailBALClient client = new ReportDetailBALClient();

            try
            {
                // Called with only the access token. Its outcome is shown as an info message when
                // validation passed.
                client.FixedQueryExpert(accesstoken);

                if (Page.IsValid)
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info, "New Query Expert is ready to use.", false, null);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Looks up the display name of the session's company code for the report header.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient clientCompany = new CompanyBALClient();
            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;
            return clientCompany.LoadNamebyCode(company,accesstoken);
        }

        /// <summary>
        /// Runs the query again and fills the template with the first result table and header
        /// values. It returns null, after a message when one applies, if the result set is null,
        /// the template path is blank, or the error looks like an out-of-memory failure.
        /// </summary>
        protected ExcelFile CreateReport()
        {
            ReportCodeM obj = new ReportCodeM();
            obj.QUERYSTRING = hfQueryString.Value;
            obj.REPORTID = Convert.ToInt32(ddlExistedReport.SelectedValue);
            obj.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            ReportMainBALClient client = new ReportMainBALClient();
            List<QueryResult> list = new List<QueryResult>();
            // Called outside the try, so service errors here pass straight to the caller without
            // the out-of-memory check.
            DataSet ds = client.LoadQueryResult(obj,accesstoken);

            try
            {
                XlsFile result = new XlsFile(true);
                string strfile = GetGenerateFilename();
                if (!string.IsNullOrEmpty(strfile))
                {
                    result.Open(Server.MapPath(strfile));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            // The template refers to the data as "QueryTable", so the first table
                            // is renamed before it is added.
                            ds.Tables[0].TableName = "QueryTable";

                            report.AddTable(ds);
                            report.SetValue("UserID", EPayrollSession.sUserId);
                            report.SetValue("CompanyName", GetCompanyName());
                            // Day, month and year come from the server clock and are not
                            // zero-padded; for example, the fifth day becomes "5".
                            report.SetValue("Days", System.DateTime.Now.Day.ToString());
                            report.SetValue("Months", System.DateTime.Now.Month.ToString());
                            report.SetValue("Years", System.DateTime.Now.Year.ToString());
                            report.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            report.SetValue("QueryParameter", sQueryParam);
                            report.SetValue("EmpCount", ds.Tables[0].Rows.Count);
                            report.Run(result);






                            return result;
                        }
                        else
                            return null;
                    }

                }
                else
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by its message text. Any other error is
                // raised again as a new Exception holding only the message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {


                    GC.Collect();
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;

                }
                else
                    throw new Exception(ex.Message);
            }
        }


        private string GetGenerateFilename()
        {
           
                // Relative path that Server.MapPath resolves against this page's folder.
                return "../Upload/Query/ReportQuery.xls";
            
        }

        /// <summary>
        /// Builds the report and streams it as an attachment in the chosen format. When
        /// CreateReport returns null, nothing is written and the page renders as usual.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile excelFile = CreateReport();

            if (excelFile != null)
            {
                using (MemoryStream memorystream = new MemoryStream())
                {
                    string strfile = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            {
                                excelFile.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                                excelFile.Save(memorystream);

                                memorystream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                                Response.AddHeader("Content-Length", memorystream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(memorystream.ToArray());
                                Response.Flush();
                                // Response.End stops the request here, so nothing after it in the
                                // request runs; the using block still disposes the stream.
                                Response.End();
                            }
                            break;

                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {

                                    // PDF output is A4 landscape with all fonts replaced.
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                    // FlexCel counts sheets from 1, so this exports the first
                                    // sheet.
                                    excelFile.ActiveSheet = 1;

                                    pdf.Workbook = excelFile;

                                    pdf.BeginExport(memorystream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    memorystream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Report.pdf");
                                    Response.AddHeader("Content-Length", memorystream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(memorystream.ToArray());
                                    Response.Flush();
                                    Response.End();
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reached only when the button is enabled, which happens only in a response to Preview.
        /// </summary>
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Builds the same report as the PDF path but sends it as a spreadsheet.
        /// </summary>
        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        #endregion
    }
}
