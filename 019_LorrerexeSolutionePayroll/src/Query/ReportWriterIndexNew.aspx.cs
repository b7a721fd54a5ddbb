/*
 * Lets a user edit a saved report's column list and preview it. Columns of a chosen source table
 * appear in gv1, ticked ones are copied into TempTable and shown in gv2, each can be edited, and
 * Save sends the list to the report writer service. TempTable and the report header
 * TempTableReportMain live in ViewState. gv2 is bound to TempTable's view sorted by Sort, so a
 * grid row index serves as a view index. Page_Load runs before every handler and refreshes the
 * access token and layout. A client-side reorder reaches btnSave_Click through Session. Preview
 * validates grouping and sorting, stores a ReportWriter in Session and redirects.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.UI.WebControls.WebParts;
using AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.ReportWriterService;
using Lorrerex.eSolution.ePayroll.PeriodService;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public class ReportWriterIndexNew : EPayrollBasePage
    {
        // Initialization.			
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        /// <summary>
        /// Working column list of the selected report, kept in ViewState so it survives postbacks.
        /// The getter builds an empty table with the expected columns on first read, so callers
        /// never get null. Setting it replaces the stored table outright, which is how gv2_DataBind
        /// and btnSave_Click swap in service data.
        /// </summary>
        private DataTable TempTable
        {
            get
            {
                if (ViewState["TempTable"] == null)
                {
                    CreateTempTable();
                }
                return ViewState["TempTable"] as DataTable;
            }
            set { ViewState["TempTable"] = value; }
        }

        /// <summary>
        /// Header record of the selected report; code reads only Rows[0] (ReportID, ReportType,
        /// ReportName, ReportDescr). TempTableReportMain_DataBind refills it on each selection.
        /// With no report selected it leaves a single blank row, so Rows[0] still exists and its
        /// fields read as empty strings.
        /// </summary>
        private DataTable TempTableReportMain
        {
            get
            {
                if (ViewState["TempTableReportMain"] == null)
                {
                    CreateTempTableReportMain();
                }
                return ViewState["TempTableReportMain"] as DataTable;
            }
            set { ViewState["TempTableReportMain"] = value; }
        }
        /// <summary>
        /// Set from GetAccessToken at the start of every request in Page_Load and passed to each
        /// service call. As an ordinary instance field it does not carry over between requests.
        /// </summary>
        private AccessToken accesstoken;

        /// <summary>
        /// Controls declared in the page markup; ASP.NET assigns each field to the control whose ID
        /// matches its name.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Label labSelectedReportName;
        protected Label labMessage;
        protected Label labReportname;
        protected DropDownList ddlReportName;
        protected Button btnNewReport;
        protected Button btnDeleteReport;
        protected Button btnPreviewReport;
        protected HtmlTable tblTableSelection;
        protected Label Label9;
        protected Label Label10;
        protected Label Label7;
        protected DropDownList ddlTableName;
        protected Label Label8;
        protected HtmlInputText id_search;
        protected HtmlTable tblGV1_Header;
        protected Label lblQEEmployeeSearchHeading;
        protected Label lblQEEmployeeSearchDescription;
        protected Panel panelFilter;
        protected TextBox txtShowHide;
        protected Panel panelFilterBody;
        protected HtmlGenericControl divgv1;
        protected GridView gv1;
        protected HtmlGenericControl divButton;
        protected Button btnAdd;
        protected Button btnSave;
        protected Button btnDeleteAll;
        protected HtmlTable tblGV2_Header;
        protected CheckBox chkgv2HSelect;
        protected Label Label2;
        protected Label Label4;
        protected Label Label13;
        protected Label Label14;
        protected Label Label6;
        protected HtmlGenericControl divgv2;
        protected GridView gv2;
        protected HtmlGenericControl tblNewReport;
        protected Label lblNewReport;
        protected Label lblReportName;
        protected TextBox txtReportName;
        protected RequiredFieldValidator rfvReportName;
        protected Label lblDescr;
        protected TextBox txtDescription;
        protected Label lblType;
        protected DropDownList ddlReportType;
        protected Label lblShared;
        protected DropDownList ddlShared;
        protected Panel pnlPresetsNew;
        protected HtmlTableRow trPeriodFrom;
        protected Label lblNewPeriodFrom;
        protected DropDownList ddlNewPeriodFrom;
        protected HtmlTableRow trPeriodTo;
        protected Label lblNewPeriodTo;
        protected DropDownList ddlNewPeriodTo;
        protected Panel pnlCycleNew;
        protected CheckBox chkCycleNew1;
        protected CheckBox chkCycleNew2;
        protected CheckBox chkCycleNew3;
        protected CheckBox chkCycleNew4;
        protected CheckBox chkCycleNew5;
        protected CheckBox chkCycleNew6;
        protected CheckBox chkCycleNew7;
        protected CheckBox chkCycleNew8;
        protected CheckBox chkCycleNew9;
        protected Button btnNewReportSave;
        protected Button btnNewReportCancel;
        protected HtmlTable tblPreviewReport;
        protected Panel PanelPrint;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Panel Panel1;
        protected Label Label12;
        protected DropDownList ddlGroupby1;
        protected Label Label15;
        protected DropDownList ddlGroupby2;
        protected Label lblGroupby3;
        protected DropDownList ddlGroupby3;
        protected Label lblGroupby4;
        protected DropDownList ddlGroupby4;
        protected Panel Panel3;
        protected Label lblNewPage1;
        protected TextBox txtNewPage1;
        protected RadioButton rdo1;
        protected Label lblNewPage2;
        protected TextBox txtNewPage2;
        protected RadioButton rdo2;
        protected Label lblNewPage3;
        protected TextBox txtNewPage3;
        protected RadioButton rdo3;
        protected Label lblNewPage4;
        protected TextBox txtNewPage4;
        protected RadioButton rdo4;
        protected Panel Panel2;
        protected Label lblSortby1;
        protected DropDownList ddlSortby1;
        protected Label lblSortby2;
        protected DropDownList ddlSortby2;
        protected Label lblSortby3;
        protected DropDownList ddlSortby3;
        protected Label lblSortby4;
        protected DropDownList ddlSortby4;
        protected Label lblReportType;
        protected DropDownList DropDownList1;
        protected Label lblGrandTotalOption;
        protected CheckBox chbGrandTotal;
        protected Label lblShowTitle;
        protected CheckBox chbPageTitle;
        protected Label lblCurrentMonthResign;
        protected CheckBox rbCurMthResign;
        protected Label lblCurrentYearResign;
        protected CheckBox rbCurYearResign;
        protected Label lblPastYearResign;
        protected CheckBox rbPastYearResign;
        protected Label lblPreviousMthResign;
        protected CheckBox rbPreviousMthResign;
        protected Label lblExcludeHeaderTextEx;
        protected CheckBox chkExcludeHeadTextEx;
        protected Label lblRetrieveLatestCareer;
        protected CheckBox chkRetrieveLatestCareer;
        protected Label lblIncludeZero;
        protected CheckBox chkIncludeZero;
        protected Button btnPreview;
        protected Button btnCancel;
        protected HiddenField hdnField1;
        protected HiddenField hdnField2;
        protected HiddenField hdnField3;
        protected HiddenField hdnField4;
        protected HiddenField hdfpnlDetailPopUpSort;
        protected HiddenField hdfReportMenu;
        protected CollapsiblePanelExtender CollapsiblePanelExtender1;
        protected ModalPopupExtender mpeDetail;
        protected Panel pnlDetail;
        protected Label Label1;
        protected HtmlGenericControl pnlDetailBox;
        protected HtmlTable Table1;
        protected Label lblDescription;
        protected TextBox txtpnlDetailDescription;
        protected Label lblHeader;
        protected TextBox txtpnlDetailHeader;
        protected Label lblWidth;
        protected TextBox txtpnlWidth;
        protected HtmlTableRow rowPeriodFrom;
        protected Label lblFEFrom;
        protected DropDownList ddlpnlFEFrom;
        protected HtmlTableRow rowPeriodTo;
        protected Label lblFETo;
        protected DropDownList ddlpnlFETo;
        protected HtmlTableRow rowCycle;
        protected Panel pnlCycles;
        protected CheckBox chkMidMonth;
        protected CheckBox chkEndMonth;
        protected CheckBox chkSpecial;
        protected CheckBox chkBonus;
        protected CheckBox chkFirst;
        protected CheckBox chkSecond;
        protected CheckBox chkThird;
        protected CheckBox chkFourth;
        protected CheckBox chkFifth;
        protected Label Label11;
        protected DropDownList ddlpnlFormat;
        protected Label lblID;
        protected TextBox txtID;
        protected TextBox txtHeading;
        protected Button btngv2Save;
        protected Button btngv2Close;
        protected HiddenField hdfFakeTargetControlID;
        
        /// <summary>
        /// Gives each gv1 data row a hover highlight and wires both the row and its tick box to the
        /// client function ValidateThis with the row index. RowCreated also runs when rows are
        /// rebuilt from ViewState on postback, so the attributes are added again on every request.
        /// </summary>
        protected void gv1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {                
                CheckBox chkSelect = e.Row.FindControl("chkIDelete") as CheckBox;               
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'");
                e.Row.Attributes.Add("onmouseout", "this.style.textDecoration='none';this.style.backgroundColor=''");
                // The index passed matches the position of this row's IDs in the chkIDelete and
                // txt client arrays emitted by gv1_PreRender.
                e.Row.Attributes.Add("onclick", "ValidateThis(" + e.Row.RowIndex.ToString() + ")");
                chkSelect.Attributes.Add("onclick", "ValidateThis(" + e.Row.RowIndex.ToString() + ")");                
            }
        }

        protected void gv1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Emits two client arrays, chkIDelete and txt, holding the client IDs of each row's tick
        /// box and step box. Both are filled in the same row order, so entry i of each belongs to
        /// row i, the index ValidateThis receives.
        /// </summary>
        protected void gv1_PreRender(object sender, EventArgs e)
        {
            //Set Java Script Variable         			
            ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow oItem in gv1.Rows)
            {
                CheckBox chkSelect = (CheckBox)oItem.FindControl("chkIDelete");
                TextBox txt = (TextBox)oItem.FindControl("txt");
                cs.RegisterArrayDeclaration("chkIDelete", "'" + chkSelect.ClientID + "'");
                cs.RegisterArrayDeclaration("txt", "'" + txt.ClientID + "'");
            }
        }

        /// <summary>
        /// Removes one column from the report list. The button sits in a cell inside the row, so
        /// two Parent steps reach the GridViewRow, whose RowIndex is applied to the view sorted by
        /// Sort, the order gv2 was bound in. Delete only marks the row, AcceptChanges then removes
        /// it from TempTable, and rebinding shows the shorter list. The service is not called until
        /// btnSave_Click.
        /// </summary>
        protected void btngv2Delete_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            GridViewRow gr = btn.Parent.Parent as GridViewRow;

            // The view is the same object gv2 was bound to; setting Sort again keeps its index
            // order equal to the grid's rows.
            DataView dv = TempTable.DefaultView;
            dv.Sort = "Sort";
            dv.Delete(gr.RowIndex);
            TempTable.AcceptChanges();
            gv2.DataSource = dv;
            gv2.DataBind();
        }

        /// <summary>
        /// Adds the hover highlight to rows with a data item (header and footer rows report -1).
        /// For data rows whose trimmed ShowFormat text is not 0, it enables the format list and
        /// selects the stored CodeFlag. A CodeFlag not among the list's items makes the
        /// SelectedValue setter throw. Rows with ShowFormat 0 keep the list as the markup declares
        /// it.
        /// </summary>
        protected void gv2_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ClientScriptManager cs = Page.ClientScript;
            if (e.Row.DataItemIndex != -1)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            }
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                TextBox txtShowHeading = e.Row.FindControl("txtgv2ShowFormat") as TextBox;
                DropDownList ddlFormat = e.Row.FindControl("ddlgv2Format") as DropDownList;
                TextBox txtCodeFlag = e.Row.FindControl("txtgv2CodeFlag") as TextBox;
                if (txtShowHeading.Text.Trim().ToUpper() != "0")
                {
                    ddlFormat.Enabled = true;
                    ddlFormat.SelectedValue = txtCodeFlag.Text;
                }

            }
        }

        /// <summary>
        /// Writes the chosen format straight into the working table. It finds the row through the
        /// view sorted by Sort, whose order matches the grid's displayed order.
        /// </summary>
        protected void ddlgv2Format_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridViewRow gr = ddl.Parent.Parent as GridViewRow;

            DataView dv = TempTable.DefaultView;
            dv.Sort = "Sort";
            // Only TempTable changes; the grid is not rebound, and the value travels with
            // TempTable in ViewState until btnSave_Click sends it.
            dv[gr.RowIndex].Row["CodeFlag"] = ddl.SelectedValue;
        }

        /// <summary>
        /// Copies the detail popup's values back into the chosen grid row and into TempTable. The
        /// hidden field holds a 1-based position, so 3 addresses grid row 2 and row 2 of TempTable
        /// sorted by Sort.
        /// </summary>
        protected void btngv2Save_Click(object sender, EventArgs e)
        {
            int iIndex = hdfpnlDetailPopUpSort.Value.ToInt() - 1;

            // A cell is not a naming container, so FindControl resolves in the row's scope and
            // finds these template controls wherever they sit in the row. The grid controls are
            // updated alongside the table so the change shows without a rebind.
            TextBox txtShowHeading = gv2.Rows[iIndex].Cells[1].FindControl("txtgv2Heading") as TextBox;
            TextBox txtHeadingDesc = gv2.Rows[iIndex].Cells[1].FindControl("txtgv2Description") as TextBox;
            TextBox txtWidth = gv2.Rows[iIndex].Cells[1].FindControl("txtWidth") as TextBox;
            TextBox txtCycle = gv2.Rows[iIndex].Cells[1].FindControl("txtCycle") as TextBox;
            DropDownList ddlFormat = gv2.Rows[iIndex].Cells[1].FindControl("ddlgv2Format") as DropDownList;

            txtShowHeading.Text = txtpnlDetailHeader.Text;
            txtHeadingDesc.Text = txtpnlDetailDescription.Text;
            txtWidth.Text = txtpnlWidth.Text;
            // RetrieveCycles turns the popup's cycle boxes into a comma list such as E,B,2, and
            // the same text then goes into TempTable's Cycle field.
            txtCycle.Text = RetrieveCycles();
            ddlFormat.SelectedValue = ddlpnlFormat.SelectedValue;

            // TempTable is read through the view sorted by Sort, the same order as the grid.
            DataView dv = TempTable.DefaultView;
            dv.Sort = "Sort";
            DataRow dr = dv[iIndex].Row;
            dr["Heading"] = txtpnlDetailHeader.Text;
            dr["Description"] = txtpnlDetailDescription.Text;
            dr["Width"] = txtpnlWidth.Text;
            dr["Cycle"] = txtCycle.Text;
            dr["CodeFlag"] = ddlpnlFormat.SelectedValue;

        }

        /// <summary>
        /// Builds a comma-separated list of the cycle codes ticked in the detail popup, in the
        /// fixed order E, M, B, S, 1 to 5. With End Month, Bonus and Second ticked the string grows
        /// to E,B,2, with a trailing comma, which is then cut to E,B,2. With nothing ticked it
        /// returns an empty string.
        /// </summary>
        protected string RetrieveCycles()
        {
            string strReturn = string.Empty;
            List<string> cycles = new List<string>();

            strReturn += chkEndMonth.Checked ? "E," : "";
            strReturn += chkMidMonth.Checked ? "M," : "";
            strReturn += chkBonus.Checked ? "B," : "";
            strReturn += chkSpecial.Checked ? "S," : "";
            strReturn += chkFirst.Checked ? "1," : "";
            strReturn += chkSecond.Checked ? "2," : "";
            strReturn += chkThird.Checked ? "3," : "";
            strReturn += chkFourth.Checked ? "4," : "";
            strReturn += chkFifth.Checked ? "5," : "";
            // The trailing comma is cut only when something was added, so an empty result stays
            // empty instead of reaching Substring with a length of -1.
            strReturn = string.IsNullOrEmpty(strReturn) || strReturn.Length <= 0 ? strReturn : strReturn.Substring(0, strReturn.Length - 1);

            return strReturn;
        }

        /// <summary>
        /// Same scheme for the new-report form's nine boxes, giving M, E, S, B, 1 to 5 for
        /// chkCycleNew1 to chkCycleNew9. Ticking boxes 2 and 6 gives E,2. The result becomes the
        /// new report's FCYCLE.
        /// </summary>
        protected string RetrieveNewCycles()
        {
            string strReturn = string.Empty;
            List<string> cycles = new List<string>();

            strReturn += chkCycleNew1.Checked ? "M," : "";
            strReturn += chkCycleNew2.Checked ? "E," : "";
            strReturn += chkCycleNew3.Checked ? "S," : "";
            strReturn += chkCycleNew4.Checked ? "B," : "";
            strReturn += chkCycleNew5.Checked ? "1," : "";
            strReturn += chkCycleNew6.Checked ? "2," : "";
            strReturn += chkCycleNew7.Checked ? "3," : "";
            strReturn += chkCycleNew8.Checked ? "4," : "";
            strReturn += chkCycleNew9.Checked ? "5," : "";
            strReturn = string.IsNullOrEmpty(strReturn) || strReturn.Length <= 0 ? strReturn : strReturn.Substring(0, strReturn.Length - 1);

            return strReturn;
        }

        /// <summary>
        /// Creates a report header from the new-report form for the session user. A false result
        /// from CheckReportMainTable stops with a name-exists message before anything is inserted.
        /// ReportMain_Insert takes the record by ref and its ID is read afterwards, so the list is
        /// rebound first to contain the new entry before it is selected. gv2_DataBind then loads
        /// that report, and menu value 2 shows the column-editing layout.
        /// </summary>
        protected void btnNewReportSave_Click(object sender, EventArgs e)
        {
            ReportMain record = new ReportMain();
            record.User.UserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId.Trim();
            record.Name = txtReportName.Text.Trim();
            record.Description = txtDescription.Text.Trim();
            record.Type = ddlReportType.SelectedValue;
            // Only the value 0 means not shared; any other selected value stores true.
            record.IsShared = ddlShared.SelectedValue.ToString() == "0" ? false : true;
            record.Selection = "";
            record.FPERIODFROM = ddlNewPeriodFrom.SelectedValue;
            record.FPERIODTO = ddlNewPeriodTo.SelectedValue;
            record.FCYCLE = RetrieveNewCycles();

            ReportWriterBALClient bal = new ReportWriterBALClient();
            if (bal.CheckReportMainTable(record, accesstoken) == false)
            {

                JqueryMsgBox(this, false, "The name already existed!", "Message", false);
                return;
            }

            bal.ReportMain_Insert(ref record, accesstoken);


            ddlReportName_DataBind();
            ddlReportName.SelectedValue = record.ID.ToString();
            gv2_DataBind();
            CloseDB();
            hdfReportMenu.Value = "2";
            FormShowHide();
            JqueryMsgBox(this, true, "Report is saved successful.", "Message", false);
        }

        /// <summary>
        /// Reloads the selected report's columns from the service. gv2_DataBind replaces TempTable,
        /// so unsaved grid edits are dropped. Rows[0] of TempTableReportMain is read first, which
        /// needs that table to hold at least one row.
        /// </summary>
        protected void btnLoadExistingReport_Click(object sender, EventArgs e)
        {
            if (TempTableReportMain.Rows[0]["ReportType"].ToString() == ("T"))
            {
            }
            else
            {
            }

            gv2_DataBind();
        }

        /// <summary>
        /// Deletes the selected report through the report-main service. When the cached header row
        /// belongs to the deleted ID, the working list and grid are emptied first. The report list
        /// is then rebound so the deleted entry disappears, and gv2_DataBind loads the report now
        /// selected, or only a blank header when the list is empty.
        /// </summary>
        protected void btnDeleteReport_Click(object sender, EventArgs e)
        {
            ReportMainBALClient bal = new ReportMainBALClient();
            ReportMain record = new ReportMain();

            record.ID = Convert.ToInt32(ddlReportName.SelectedValue);
            bal.Delete(record, accesstoken);

            // DataTable column lookup falls back to a case-insensitive match, so ReportId finds
            // the ReportID column.
            if (TempTableReportMain.Rows[0]["ReportId"].ToString() == ddlReportName.SelectedValue)
            {
                TempTable.Clear();
                gv2.DataSource = TempTable;
                gv2.DataBind();
            }
            ddlReportName_DataBind();
            gv2_DataBind();

            //Show Message
            JqueryMsgBox(this, true, "Report is Deleted successfully.", "Message", false);
        }

        /// <summary>
        /// Runs before any postback event handler, so accesstoken is ready for them. The menu field
        /// is reset to null and FormShowHide applied, giving the default editing layout, and
        /// handlers that need another layout set the field and call FormShowHide again. On the
        /// first visit only, data is loaded; the report-name list must be bound before
        /// TempTableReportMain_DataBind and gv2_DataBind, which both read its selected value.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = this.GetAccessToken();
            hdfReportMenu.Value = null;
            FormShowHide();
            ddlReportType.Attributes.Add("onChange", "return OnSelectedReportTypeIndexChanged();");
            // Registered on every response, so ddlChange runs in the browser after each postback
            // as well as the first load.
            Page.ClientScript.RegisterStartupScript(GetType(), "a", "<script language='javascript'>ddlChange();</script>");
            if (!IsPostBack)
            {
                gv1_DataBind();
                ddlReportName_DataBind();
                TempTableReportMain_DataBind();
                gv2_DataBind();
                CheckBoxList_AutoSelect();
                BindDDLPeriodWithBlank(ddlNewPeriodFrom);
                BindDDLPeriodWithBlank(ddlNewPeriodTo);

                if (TempTableReportMain.Rows[0]["ReportType"].ToString() == ("T"))
                {
                }
                else
                {
                }
            }
            // Cleared here, before event handlers run, so a message a handler such as
            // btnSave_Click sets shows for that one response only.
            labMessage.Text = "";



        }

        /// <summary>
        /// Fills a period dropdown with a blank first item followed by each PERIOD value the period
        /// service returns for the login period. Items get only a Value, which ListItem also shows
        /// as its text. With no rows returned nothing is added, not even the blank. Items are
        /// appended rather than replaced, and the call is made only on the first visit.
        /// </summary>
        protected void BindDDLPeriodWithBlank(DropDownList ddl)
        {
            ListItem Item;
            PeriodBALClient bal = new PeriodBALClient();
            Period record = new Period();
            record.Value = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period;
            DataTable dt = bal.BindDDLPeriod(record, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                Item = new ListItem();
                Item.Value = "";
                ddl.Items.Add(Item);
                foreach (DataRow dr in dt.Rows)
                {
                    Item = new ListItem();
                    Item.Value = dr["PERIOD"].ToString().Trim();
                    ddl.Items.Add(Item);
                }
            }
        }

        /// <summary>
        /// Switching reports loads the new report's header and columns, replacing TempTable and any
        /// unsaved edits, then shows the column-editing layout.
        /// </summary>
        protected void ddlReportName_SelectedIndexChanged(object sender, EventArgs e)
        {
            gv2_DataBind();
            if (TempTableReportMain.Rows[0]["ReportType"].ToString() == ("T"))
            {
            }
            else
            {
            }
            hdfReportMenu.Value = "2";
            FormShowHide();
        }

        /// <summary>
        /// A new source table clears the client-side search box and lists that table's columns in
        /// gv1.
        /// </summary>
        protected void ddlTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            id_search.Value = "";
            gv1_DataBind();
        }

        /// <summary>
        /// Copies each ticked gv1 column into TempTable as a new report column with CodeFlag 0.
        /// Sort is the row's step value added to the Sort of the last row gv2 shows, or the step
        /// alone when gv2 is empty. gv2.Rows is not rebound inside the loop, so each added row
        /// counts from that same last row: with the last Sort at 30 and steps 10 and 20, the new
        /// rows get 40 and 50.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow oItem in gv1.Rows)
            {
                CheckBox chkSelect = (CheckBox)oItem.FindControl("chkIDelete");
                TextBox txt = (TextBox)oItem.FindControl("txt");

                TextBox txtColumnname = (TextBox)oItem.FindControl("txtgv1ColumnName");
                TextBox txtWidth = (TextBox)oItem.FindControl("txtgv1Width");
                TextBox txtDataType = (TextBox)oItem.FindControl("txtgv1DataType");

                // Unticked rows are skipped and their step box keeps its text.
                if (chkSelect.Checked)
                {
                    DataRow dr = TempTable.NewRow();
                    dr["Sort"] = gv2.Rows.Count == 0 ? txt.Text.ToInt() : ((TextBox)gv2.Rows[gv2.Rows.Count - 1].Cells[0].FindControl("txtgv2Sort")).Text.ToInt() + txt.Text.ToInt();
                    dr["Heading"] = oItem.Cells[1].Text;
                    dr["Description"] = oItem.Cells[2].Text;
                    dr["ShowFormat"] = ((TextBox)oItem.FindControl("txtgv1ShowFormat")).Text;
                    dr["ColumnName"] = txtColumnname.Text;
                    // Stores the full table name resolved from the chosen code, not the code
                    // itself (the report writer service's GetFullTableName, as gv1_DataBind resolves it).
                    dr["TableName"] = new ReportWriterBALClient().GetFullTableName(ddlTableName.SelectedValue);
                    dr["Width"] = txtWidth.Text;
                    dr["DataType"] = txtDataType.Text;
                    dr["CodeFlag"] = "0";

                    TempTable.Rows.Add(dr);
                    // Tick and step are cleared after adding, so a second click does not add the
                    // same column again.
                    chkSelect.Checked = false;
                    txt.Text = string.Empty;

                }
            }
            // Binding the sorted view places new rows among existing ones by Sort and keeps grid
            // row indexes equal to view indexes.
            DataView dv = TempTable.DefaultView;
            dv.Sort = "Sort";
            gv2.DataSource = dv;
            gv2.DataBind();
        }

        /// <summary>
        /// Sends the working list to the report writer service for the report in the cached header
        /// row, so a report must be selected before saving. Any order set on the client and
        /// captured in Session by Reorder goes along and is removed after use, so a later save does
        /// not apply it again. The returned table replaces TempTable, then gv2_DataBind reloads the
        /// stored state, replacing TempTable again and rebuilding the sort-by lists.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            ReportMain record = new ReportMain();
            record.User.UserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId.Trim();
            record.ID = Convert.ToInt32(TempTableReportMain.Rows[0]["ReportID"].ToString());

            ReportWriterBALClient bal = new ReportWriterBALClient();
            DataSet ds = new DataSet();
            ds.Tables.Add(TempTable);
            string[] sortedIDs = Session["sortedIDs"] as string[];

            // The dataset is passed by ref, and Tables[0] of the result becomes the working list.
            TempTable = bal.Save(record, ref ds, sortedIDs, accesstoken).Tables[0];
            if (sortedIDs != null) Session.Remove("sortedIDs");
            gv2_DataBind();
            labMessage.Text = "Report is saved successful.";
        }

        /// <summary>
        /// Removes every gv2 row whose tick box is set, but only when the header box is ticked;
        /// otherwise a message asks for it. x walks the sorted view and iRowIndex walks the grid. A
        /// deleted row drops out of the view, so x steps back while iRowIndex still advances. With
        /// rows A, B, C and only B ticked, B goes at x 1, x returns to 1 where C now sits, and
        /// iRowIndex 2 points at C's grid row.
        /// </summary>
        protected void btnDeleteAll_Click(object sender, EventArgs e)
        {
            if (chkgv2HSelect.Checked)
            {
                DataView dv = TempTable.DefaultView;
                dv.Sort = "Sort";
                int iRowIndex = 0;
                if (gv2.Rows.Count != 0)
                {
                    for (int x = 0; x < dv.Count; x++)
                    {
                        CheckBox chkSelect = gv2.Rows[iRowIndex].FindControl("chkgv2ISelect") as CheckBox;
                        string strSortText = gv2.Rows[iRowIndex].Cells[1].Text;
                        if (chkSelect.Checked)
                        {
                            dv.Delete(x);
                            x--;
                        }
                        iRowIndex++;
                    }
                }
                // Makes the marked deletions final in TempTable before the view is rebound.
                TempTable.AcceptChanges();
                gv2.DataSource = dv;
                gv2.DataBind();
                chkgv2HSelect.Checked = false;
            }
            else
                JqueryMsgBox(this, false, "Please Checked the Header", "Message", false);
        }

        /// <summary>
        /// Static, so one copy is shared by every request and user of the application.
        /// btnPreview_Click compares Table plus a dot plus Column with the other group-by values
        /// whenever a group-by holds 1ST, 2ND, 3RD or 4TH.
        /// </summary>
        private static string FirstTable = string.Empty;
        private static string FirstColum = string.Empty;
        private static string SecondTable = string.Empty;
        private static string SecondColum = string.Empty;
        private static string ThirdTable = string.Empty;
        private static string ThirdColum = string.Empty;
        private static string ForthTable = string.Empty;
        private static string ForthColum = string.Empty;
        /// <summary>
        /// Validates the group-by and sort-by choices, then builds the preview request. Group-by 1
        /// is compared with the other three first. Later pairs, the rule that a lower group-by
        /// needs the upper ones, and the sort-by checks run only while the lists above hold none of
        /// 1ST, 2ND, 3RD or 4TH. Each failing check registers an alert script and the page renders
        /// again without redirecting.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            // These first three failures skip the whole else block, so no return is needed to keep
            // the redirect from running.
            if (ddlGroupby1.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == ddlGroupby2.SelectedItem.Value.ToString())
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else if (ddlGroupby1.SelectedItem.Value.ToString() != "" && ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == ddlGroupby3.SelectedItem.Value.ToString())
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else if (ddlGroupby1.SelectedItem.Value.ToString() != "" && ddlGroupby4.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == ddlGroupby4.SelectedItem.Value.ToString())
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else
            {
                // Each of 1ST to 4TH picks one static table and column pair, and that pair's
                // Table.Column text must not equal any other group-by value.
                if (ddlGroupby1.SelectedItem.Value.ToString() == "1ST")
                {
                    if (FirstTable + "." + FirstColum == ddlGroupby2.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if(FirstTable + "." + FirstColum == ddlGroupby3.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if(FirstTable + "." + FirstColum == ddlGroupby4.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                }
                else if (ddlGroupby1.SelectedItem.Value.ToString() == "2ND")
                {
                    if (SecondTable + "." + SecondColum == ddlGroupby2.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if (SecondTable + "." + SecondColum == ddlGroupby3.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if(SecondTable + "." + SecondColum == ddlGroupby4.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                }
                else if (ddlGroupby1.SelectedItem.Value.ToString() == "3RD")
                {
                    if (ThirdTable + "." + ThirdColum == ddlGroupby2.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>"); return;
                    }
                    else if (ThirdTable + "." + ThirdColum == ddlGroupby3.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if (ThirdTable + "." + ThirdColum == ddlGroupby4.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                }
                else if (ddlGroupby1.SelectedItem.Value.ToString() == "4TH")
                {
                    if (ForthTable + "." + ForthColum == ddlGroupby2.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if (ForthTable + "." + ForthColum == ddlGroupby3.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if (ForthTable + "." + ForthColum == ddlGroupby4.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                }
                else
                {
                    // Group-by 1 holds none of the four special values, so level two is checked:
                    // it needs group-by 1 and must differ from group-by 3 and 4.
                    if (ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby1.SelectedItem.Value.ToString() == "")
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choice Upper Groupby!Retry!')</script>");
                        return;
                    }
                    else if (ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() == ddlGroupby3.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    else if (ddlGroupby2.SelectedItem.Value.ToString() != "" && ddlGroupby4.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() == ddlGroupby4.SelectedItem.Value.ToString())
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                        return;
                    }
                    if (ddlGroupby2.SelectedItem.Value.ToString() == "1ST")
                    {
                        if (FirstTable + "." + FirstColum == ddlGroupby1.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if(FirstTable + "." + FirstColum == ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if(FirstTable + "." + FirstColum == ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }


                    }
                    else if (ddlGroupby2.SelectedItem.Value.ToString() == "2ND")
                    {
                        if (SecondTable + "." + SecondColum == ddlGroupby1.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if (SecondTable + "." + SecondColum == ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if(SecondTable + "." + SecondColum == ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else if (ddlGroupby2.SelectedItem.Value.ToString() == "3RD")
                    {
                        if (ThirdTable + "." + ThirdColum == ddlGroupby1.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if (ThirdTable + "." + ThirdColum == ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if (ThirdTable + "." + ThirdColum == ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                    }
                    else if (ddlGroupby2.SelectedItem.Value.ToString() == "4TH")
                    {
                        if (ForthTable + "." + ForthColum == ddlGroupby1.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if (ForthTable + "." + ForthColum == ddlGroupby3.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        else if (ForthTable + "." + ForthColum == ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        
                    }

                    else
                    {
                        // Level three in turn needs levels one and two and must differ from level
                        // four.
                        if (ddlGroupby3.SelectedItem.Value.ToString() != "" && (ddlGroupby1.SelectedItem.Value.ToString() == "" || ddlGroupby2.SelectedItem.Value.ToString() == ""))
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choice Upper Groupby!Retry!')</script>");
                            return;
                        }
                        else if (ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby2.SelectedItem.Value.ToString() == "")
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choice 2st Groupby!Retry!')</script>");
                            return;
                        }
                        else if (ddlGroupby3.SelectedItem.Value.ToString() != "" && ddlGroupby4.SelectedItem.Value.ToString() != "" && ddlGroupby3.SelectedItem.Value.ToString() == ddlGroupby4.SelectedItem.Value.ToString())
                        {
                            Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                            return;
                        }
                        if (ddlGroupby3.SelectedItem.Value.ToString() == "1ST")
                        {
                            if (FirstTable + "." + FirstColum == ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (FirstTable + "." + FirstColum == ddlGroupby2.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (FirstTable + "." + FirstColum == ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else if (ddlGroupby3.SelectedItem.Value.ToString() == "2ND")
                        {
                            if (SecondTable + "." + SecondColum == ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (SecondTable + "." + SecondColum == ddlGroupby2.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (SecondTable + "." + SecondColum == ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else if (ddlGroupby3.SelectedItem.Value.ToString() == "3RD")
                        {
                            if (ThirdTable + "." + ThirdColum == ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (ThirdTable + "." + ThirdColum == ddlGroupby2.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (ThirdTable + "." + ThirdColum == ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }
                        else if (ddlGroupby3.SelectedItem.Value.ToString() == "4TH")
                        {
                            if (ForthTable + "." + ForthColum == ddlGroupby1.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (ForthTable + "." + ForthColum == ddlGroupby2.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                            else if (ForthTable + "." + ForthColum == ddlGroupby4.SelectedItem.Value.ToString())
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                return;
                            }
                        }

                        else
                        {
                            // Level four needs all three levels above it.
                            if (ddlGroupby4.SelectedItem.Value.ToString() != "" && (ddlGroupby1.SelectedItem.Value.ToString() == "" || ddlGroupby2.SelectedItem.Value.ToString() == "" || ddlGroupby3.SelectedItem.Value.ToString() == ""))
                            {
                                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('You Need To Choice Upper Groupby!Retry!')</script>");
                                return;
                            }
                            if (ddlGroupby4.SelectedItem.Value.ToString() == "1ST")
                            {
                                if (FirstTable + "." + FirstColum == ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (FirstTable + "." + FirstColum == ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (FirstTable + "." + FirstColum == ddlGroupby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else if (ddlGroupby4.SelectedItem.Value.ToString() == "2ND")
                            {
                                if (SecondTable + "." + SecondColum == ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (SecondTable + "." + SecondColum == ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (SecondTable + "." + SecondColum == ddlGroupby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else if (ddlGroupby4.SelectedItem.Value.ToString() == "3RD")
                            {
                                if (ThirdTable + "." + ThirdColum == ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ThirdTable + "." + ThirdColum == ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ThirdTable + "." + ThirdColum == ddlGroupby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else if (ddlGroupby4.SelectedItem.Value.ToString() == "4TH")
                            {
                                if (ForthTable + "." + ForthColum == ddlGroupby1.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ForthTable + "." + ForthColum == ddlGroupby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ForthTable + "." + ForthColum == ddlGroupby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                            else
                            {
                                // Reached only when no group-by holds a special value. Any two
                                // filled sort-by lists with the same value are rejected, checking
                                // all six pairs.
                                if (ddlSortby1.SelectedItem.Value.ToString() != "" && ddlSortby2.SelectedItem.Value.ToString() != "" && ddlSortby1.SelectedItem.Value.ToString() == ddlSortby2.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ddlSortby1.SelectedItem.Value.ToString() != "" && ddlSortby3.SelectedItem.Value.ToString() != "" && ddlSortby1.SelectedItem.Value.ToString() == ddlSortby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ddlSortby1.SelectedItem.Value.ToString() != "" && ddlSortby4.SelectedItem.Value.ToString() != "" && ddlSortby1.SelectedItem.Value.ToString() == ddlSortby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ddlSortby2.SelectedItem.Value.ToString() != "" && ddlSortby3.SelectedItem.Value.ToString() != "" && ddlSortby2.SelectedItem.Value.ToString() == ddlSortby3.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ddlSortby2.SelectedItem.Value.ToString() != "" && ddlSortby4.SelectedItem.Value.ToString() != "" && ddlSortby2.SelectedItem.Value.ToString() == ddlSortby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                    return;
                                }
                                else if (ddlSortby3.SelectedItem.Value.ToString() != "" && ddlSortby4.SelectedItem.Value.ToString() != "" && ddlSortby3.SelectedItem.Value.ToString() == ddlSortby4.SelectedItem.Value.ToString())
                                {
                                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Sort By] fields are same!Retry!')</script>");
                                    return;
                                }
                            }
                        }
                    }
                }
                // All checks passed; from here the preview request is assembled from the form and
                // the login session, with ReportType fixed to T.
                Period recordPeriod = new Period();
                recordPeriod.Value = ((LoginToken)Session["LoginToken"]).Period.Trim();

                ReportWriter record = new ReportWriter();
                PeriodBALClient bal = new PeriodBALClient();

                record.PeriodFrom = ((LoginToken)Session["LoginToken"]).Period.Trim();
                record.ReportId = ddlReportName.SelectedValue.ToInt();
                record.UserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
                record.ReportType = "T";
                // Each group level sends both the visible text and the value of its selection.
                record.Group1Descr = ddlGroupby1.SelectedItem.Text;
                record.Group2Descr = ddlGroupby2.SelectedItem.Text;
                record.Group3Descr = ddlGroupby3.SelectedItem.Text;
                record.Group4Descr = ddlGroupby4.SelectedItem.Text;
                record.Groupby1 = ddlGroupby1.SelectedValue;
                record.Groupby2 = ddlGroupby2.SelectedValue;
                record.Groupby3 = ddlGroupby3.SelectedValue;
                record.Groupby4 = ddlGroupby4.SelectedValue;
                // The request field rdo names the chosen page-break radio button. With none chosen
                // all four NewPage fields are blanked; otherwise only the matching one is set to 1
                // and the rest keep their initial values.
                if (Request.Params["rdo"] == null)
                {
                    record.NewPage1 = string.Empty;
                    record.NewPage2 = string.Empty;
                    record.NewPage3 = string.Empty;
                    record.NewPage4 = string.Empty;
                }
                else if (Request.Params["rdo"].ToString() == "rdo1")
                    record.NewPage1 = "1"; 
                else if (Request.Params["rdo"].ToString() == "rdo2")
                    record.NewPage2 = "1"; 
                else if (Request.Params["rdo"].ToString() == "rdo3")
                    record.NewPage3 = "1"; 
                else if (Request.Params["rdo"].ToString() == "rdo4")
                    record.NewPage4 = "1"; 

                record.Orderby1 = ddlSortby1.SelectedItem.Value.ToString();
                record.Orderby2 = ddlSortby2.SelectedItem.Value.ToString();
                record.Orderby3 = ddlSortby3.SelectedItem.Value.ToString();
                record.Orderby4 = ddlSortby4.SelectedItem.Value.ToString();
                // GrandTotal goes as the boolean's text, True or False, while IncludeZero,
                // ExcludeExportHeader and RetrieveLatestCareer go as 1 or 0.
                record.GrandTotal = chbGrandTotal.Checked.ToString();
                record.IncludeZero = chkIncludeZero.Checked ? "1" : "0";
                record.Period = " FOR PERIOD " + recordPeriod.MonthName.Trim();
                // The label holds HTML-encoded text set by gv2_DataBind, so it is decoded back to
                // the plain name for the title.
                record.ReportTitle = HttpUtility.HtmlDecode(labSelectedReportName.Text);
                record.ExcludeExportHeader = chkExcludeHeadTextEx.Checked ? "1" : "0";
                record.RetrieveLatestCareer = chkRetrieveLatestCareer.Checked ? "1" : "0";
                // Resignation options combine into a comma list in the order CM (current month),
                // CY (current year), PY (past year). Month and year give CM,CY; year and past year
                // give CY,PY; all three give CM,CY,PY. With none of these ticked the field keeps
                // its initial value.
                if (rbCurMthResign.Checked == true) //CM
                    record.IncludeResign = "CM";

                if (rbCurYearResign.Checked == true && rbCurMthResign.Checked == true) //CM,CY
                    record.IncludeResign = "CM,CY";
                else if (rbCurYearResign.Checked == true) //CY
                    record.IncludeResign = "CY";

                if (record.IncludeResign != null && !string.IsNullOrEmpty(record.IncludeResign) && rbPastYearResign.Checked == true) //CM,CY,PY
                    record.IncludeResign = record.IncludeResign + ",PY";
                else if (rbPastYearResign.Checked == true) //PY
                    record.IncludeResign = "PY";


                // Selected cycle values from both lists are joined with quote-comma-quote. Picking
                // E and M builds E','M',' and the cut below leaves E','M, while a single E becomes
                // E.
                string strCycle = string.Empty;
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected)
                    {
                        strCycle += ckbCycle1.Items[i].Value.ToString() + "','";
                    }
                }

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected)
                    {
                        strCycle += ckbCycle2.Items[j].Value.ToString() + "','";
                    }
                }

                // Cut only when more than the three-character separator is present; the characters
                // removed are the trailing quote, comma and quote.
                if (strCycle.Length > 3)
                {
                    strCycle = strCycle.Substring(0, strCycle.Length - 3);
                }

                // The matching display texts are joined with slashes and the last slash dropped,
                // so texts A and B give A/B.
                string strCycleText = string.Empty;

                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected)
                    {
                        strCycleText += ckbCycle1.Items[i].Text.ToString() + "/";
                    }
                }

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected)
                    {
                        strCycleText += ckbCycle2.Items[j].Text.ToString() + "/";
                    }
                }

                if (strCycleText.Length > 1)
                {
                    strCycleText = strCycleText.Substring(0, strCycleText.Length - 1);
                }

                record.Cycle = strCycle;
                record.CycleText = strCycleText;

                // The request is handed over in Session under ReportWriterProfileItem. Redirect
                // ends the current response, so nothing after it runs.
                Session["ReportWriterProfileItem"] = record;
                Response.Redirect("ReportWriterReport_NTL.aspx");
            }
        }

        /// <summary>
        /// Lists the columns of the table picked in ddlTableName. The chosen code is sent as
        /// CodeType and also resolved to the full table name. A null table shows the record's error
        /// text; otherwise the rows bind to gv1, whose template controls btnAdd_Click reads.
        /// </summary>
        private void gv1_DataBind()
        {
            ReportWriterBALClient bal = new ReportWriterBALClient();
            ReportCodeMaster record = new ReportCodeMaster();

            record.CodeType = ddlTableName.SelectedValue;
            record.Header = "%%";
            record.TableName = bal.GetFullTableName(ddlTableName.SelectedValue);
            DataTable dt = bal.gv1DataBind(record, accesstoken).Tables[0];

            if (dt == null)
            {
                MsgBox.ErrPrompt(this, record.ErrMsg);

            }
            else
            {
                gv1.DataSource = dt;
                gv1.DataBind();
            }
        }

        /// <summary>
        /// Loads the selected report's header and columns from the service and binds them. The
        /// title shows the HTML-encoded name, plus the description in parentheses when there is
        /// one, e.g. Name (Descr). The detail table replaces TempTable, dropping unsaved changes.
        /// The service derives the sort-by choices from the sorted list, and all four sort lists
        /// share that source.
        /// </summary>
        private void gv2_DataBind()
        {
            ReportWriterBALClient bal = new ReportWriterBALClient();
            ReportDetail record = new ReportDetail();
            // An empty report list leaves no selection, so only a blank header is prepared.
            if (ddlReportName.SelectedValue == string.Empty)
            {
                TempTableReportMain_DataBind();
                labSelectedReportName.Text = string.Empty;
                return;
            }
            // Report IDs are converted as 32-bit values here and in TempTableReportMain_DataBind.
            record.ReportMain.ID = Convert.ToInt32(ddlReportName.SelectedValue);

            TempTableReportMain_DataBind();
            if (TempTableReportMain.Rows[0]["ReportDescr"].ToString() == string.Empty)
            {
                labSelectedReportName.Text = HttpUtility.HtmlEncode(TempTableReportMain.Rows[0]["ReportName"].ToString());
            }
            else
            {
                labSelectedReportName.Text = HttpUtility.HtmlEncode(TempTableReportMain.Rows[0]["ReportName"].ToString() + " (" + TempTableReportMain.Rows[0]["ReportDescr"].ToString() + ")");
            }
            DataTable dt = bal.GetReportDtl(record, accesstoken).Tables[0];
            // Named to match the table CreateTempTable builds, so the working list keeps one name
            // whichever way it was created.
            dt.TableName = "TempTable";
            // An error prompt appears only when the table is null and ErrMsg is not empty;
            // otherwise the table becomes the new working list.
            if (dt == null && record.ErrMsg != string.Empty)
            {
                MsgBox.ErrPrompt(this, record.ErrMsg);
                CloseDB();
            }
            else
            {
                TempTable = dt;

                DataView dv = TempTable.DefaultView;

                dv.Sort = "Sort";

                DataTable dtSortBy = bal.SortBy(dv.ToTable(), accesstoken).Tables[0];

                ddlSortby1.DataSource = dtSortBy;
                ddlSortby1.DataTextField = "ColumnName";
                ddlSortby1.DataValueField = "Value";
                ddlSortby1.DataBind();

                ddlSortby2.DataSource = dtSortBy;
                ddlSortby2.DataTextField = "ColumnName";
                ddlSortby2.DataValueField = "Value";
                ddlSortby2.DataBind();

                ddlSortby3.DataSource = dtSortBy;
                ddlSortby3.DataTextField = "ColumnName";
                ddlSortby3.DataValueField = "Value";
                ddlSortby3.DataBind();
                
                ddlSortby4.DataSource = dtSortBy;
                ddlSortby4.DataTextField = "ColumnName";
                ddlSortby4.DataValueField = "Value";
                ddlSortby4.DataBind();


                gv2.DataSource = dv;
                gv2.DataBind();
            }
        }



     

        /// <summary>
        /// Empty schema used when ViewState has no working list yet. Sort is the integer column
        /// every view sorts on, and CodeFlag holds the chosen format value. It writes ViewState
        /// directly, so the TempTable getter returns it right after.
        /// </summary>
        private void CreateTempTable()
        {
            DataTable dt = new DataTable("TempTable");
            dt.Columns.Add("Sort", typeof(int));
            dt.Columns.Add("ColumnName", typeof(string));
            dt.Columns.Add("TableName", typeof(string));
            dt.Columns.Add("Width", typeof(string));
            dt.Columns.Add("Heading", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("ShowFormat", typeof(string));
            dt.Columns.Add("DataType", typeof(string));
            dt.Columns.Add("CodeFlag", typeof(string));
            ViewState["TempTable"] = dt;
        }

        /// <summary>
        /// Empty header schema; TempTableReportMain_DataBind adds one blank row to it when no
        /// report is selected.
        /// </summary>
        private void CreateTempTableReportMain()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ReportID", typeof(int));
            dt.Columns.Add("UserID", typeof(string));
            dt.Columns.Add("ReportName", typeof(string));
            dt.Columns.Add("ReportType", typeof(string));
            dt.Columns.Add("IsShared", typeof(string));
            dt.Columns.Add("Selection", typeof(string));
            ViewState["TempTableReportMain"] = dt;
        }

        /// <summary>
        /// Binds the list of reports the service returns for the session user. The selected value
        /// is the ReportID that the other loaders convert with Convert.ToInt32.
        /// </summary>
        private void ddlReportName_DataBind()
        {
            ReportWriterBALClient bal = new ReportWriterBALClient();
            ReportMain record = new ReportMain();
            record.User.UserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId.Trim();
            ddlReportName.DataSource = bal.GetReportMain(record, accesstoken);
            ddlReportName.DataBind();
        }

        /// <summary>
        /// Fills TempTableReportMain for the selected report. With no selection it resets to the
        /// empty schema plus one blank row, so Rows[0] reads elsewhere still find a row. A null
        /// table with an error message shows the error and leaves the previous header in place.
        /// </summary>
        private void TempTableReportMain_DataBind()
        {
            ReportWriterBALClient bal = new ReportWriterBALClient();
            ReportMain record = new ReportMain();

            if (ddlReportName.SelectedValue == string.Empty)
            {
                CreateTempTableReportMain();
                TempTableReportMain.Rows.Add(TempTableReportMain.NewRow());
                return;
            }
            // The list value is converted with Convert.ToInt32, so a non-numeric value throws
            // here.
            record.ID = Convert.ToInt32(ddlReportName.SelectedValue);
            DataTable dt = bal.GetReportMainByReportID(record, accesstoken).Tables[0];
            if (dt == null && record.ErrMsg != string.Empty)
            {
                MsgBox.ErrPrompt(this, record.ErrMsg);
                CloseDB();
            }
            else
                TempTableReportMain = dt;


        }



        /// <summary>
        /// Page method callable from client script. It stores the sortedIDs order in Session, where
        /// btnSave_Click picks it up and removes it. Being static, it cannot reach the page's
        /// controls or ViewState.
        /// </summary>
        [System.Web.Services.WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static void Reorder(string[] sortedIDs, string[] autoid, string[] reportid)
        {
            HttpContext.Current.Session["sortedIDs"] = sortedIDs;
        }

        /// <summary>
        /// Picks one layout per menu value by toggling CSS display. Value 1 shows only the
        /// new-report form and 4 only the preview options. Value 2, or any other value including
        /// the null set in Page_Load, shows the table selection, both grids and their buttons.
        /// </summary>
        private void FormShowHide()
        {
            switch (hdfReportMenu.Value)
            {
                case "1": //New
                    tblTableSelection.Style["display"] = "none";
                    tblGV1_Header.Style["display"] = "none";
                    tblGV2_Header.Style["display"] = "none";
                    panelFilterBody.Style["display"] = "none";
                    divButton.Style["display"] = "none";
                    divgv2.Style["display"] = "none";
                    tblPreviewReport.Style["display"] = "none";
                    tblNewReport.Style["display"] = "";                    
                    break;
                case "2":
                    tblTableSelection.Style["display"] = "";
                    tblGV1_Header.Style["display"] = "";
                    tblGV2_Header.Style["display"] = "";
                    panelFilterBody.Style["display"] = "";
                    divButton.Style["display"] = "";
                    divgv2.Style["display"] = "";
                    tblPreviewReport.Style["display"] = "none";
                    tblNewReport.Style["display"] = "none";
                    break;
                case "4":
                    tblTableSelection.Style["display"] = "none";
                    tblGV1_Header.Style["display"] = "none";
                    tblGV2_Header.Style["display"] = "none";
                    panelFilterBody.Style["display"] = "none";
                    divButton.Style["display"] = "none";
                    divgv2.Style["display"] = "none";
                    tblPreviewReport.Style["display"] = "";
                    tblNewReport.Style["display"] = "none";
                    break;
                default:
                    tblTableSelection.Style["display"] = "";
                    tblGV1_Header.Style["display"] = "";
                    tblGV2_Header.Style["display"] = "";
                    panelFilterBody.Style["display"] = "";
                    divButton.Style["display"] = "";
                    divgv2.Style["display"] = "";
                    tblPreviewReport.Style["display"] = "none";
                    tblNewReport.Style["display"] = "none";
                    break;
            }
        }

        /// <summary>
        /// Builds a month list from the login period's first four characters read as a year. For
        /// 2024 the start year is 2022, and rows 202201 to 202212 and 202301 to 202306 are added
        /// before Clear empties the table. The table then ends with 202307 to 202312 followed by
        /// 202401 to 202412, eighteen rows, each with the same Text and Value.
        /// </summary>
        private void MultipleSelection_DataBind()
        {
            int iNumYear;
            iNumYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim().Substring(0, 4).ToInt();

            int iCurrentStartYear;

            iCurrentStartYear = iNumYear - 2;

            DataTable dt = new DataTable();
            dt.Columns.Add("Text", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            DataRow dr = null;
            for (int i = 1; i <= 12; i++)
            {
                dr = dt.NewRow();
                dr["Text"] = iCurrentStartYear.ToString() + i.ToString().PadLeft(2, '0');
                dr["Value"] = iCurrentStartYear.ToString() + i.ToString().PadLeft(2, '0');
                dt.Rows.Add(dr);
            }

            iCurrentStartYear = iCurrentStartYear + 1;
            for (int i = 1; i <= 6; i++)
            {
                dr = dt.NewRow();
                dr["Text"] = iCurrentStartYear.ToString() + i.ToString().PadLeft(2, '0');
                dr["Value"] = iCurrentStartYear.ToString() + i.ToString().PadLeft(2, '0');
                dt.Rows.Add(dr);
            }
            dt.Clear();
            for (int i = 7; i <= 12; i++)
            {
                dr = dt.NewRow();
                dr["Text"] = iCurrentStartYear.ToString() + i.ToString().PadLeft(2, '0');
                dr["Value"] = iCurrentStartYear.ToString() + i.ToString().PadLeft(2, '0');
                dt.Rows.Add(dr);
            }

            for (int i = 1; i <= 12; i++)
            {
                dr = dt.NewRow();
                dr["Text"] = iNumYear.ToString() + i.ToString().PadLeft(2, '0');
                dr["Value"] = iNumYear.ToString() + i.ToString().PadLeft(2, '0');
                dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Returns the control's sValue trimmed, or an empty string. The comma appended is removed
        /// again straight away, so a value of 202401,202402 comes back unchanged.
        /// </summary>
        private string GetFinancialPeriod(UserControls.MultipleSelection ms)
        {
            string strSelValue = string.Empty;
            strSelValue = ms.sValue != string.Empty ? ms.sValue.Trim() + "," : string.Empty;
            if (ms.sValue != string.Empty)
            {
                strSelValue = strSelValue.Substring(0, strSelValue.Length - 1);

            }
            return strSelValue;
        }

        /// <summary>
        /// Pre-ticks, in both cycle lists, each item whose value equals the login session's cycle;
        /// other items keep their state. Called only on the first visit, so the user's later
        /// choices survive postbacks.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string strCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == strCycle)
                    ckbCycle1.Items[i].Selected = true;
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Value == strCycle)
                    ckbCycle2.Items[j].Selected = true;
            }
        }
    }
}
