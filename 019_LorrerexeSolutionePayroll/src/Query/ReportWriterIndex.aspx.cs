/*
 * Backs a report writer page whose Page_Load sets up the screen from session values and, on the
 * first request only, from the database. On every request it sets control visibility from the
 * user, the company customization and the country, removes a country-specific table option, reads
 * the user id from the session token and attaches browser-side scripts. On the first request it
 * opens the connection, reads a setup flag and checks for date columns, then enables or disables
 * the main editing controls. It then sets a default sort, binds the module, table and period
 * lists, and reloads a report remembered in session when both pre-validation checks pass.
 * BindDDLPeriodWithBlank fills each period list from a table that adpPeriod loads into DbConn's
 * data set, so the lists depend on that shared connection object.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;
using System.Data.SqlClient;

using AjaxControlToolkit;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;




using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;
namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        /// <summary>
        /// Protected fields for the page's server controls; each name must match a control ID in
        /// the page markup so that ASP.NET can assign the control instance to the field.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected HtmlGenericControl divMain;
        protected Label lblModuleName;
        protected DropDownList DDLMODULE;
        protected Label lblTableName;
        protected DropDownList ddlTableName;
        protected Button btnContent;
        protected Button btnFind;
        protected TextBox txtQuery;
        protected Label lblQuery;
        protected Label lblRWISearchDescription;
        protected Label lblRWISearchHeading;
        protected GridView GridView1;
        protected Button btnNewParameter;
        protected Button btnSaveReport;
        protected Button btnExistedReport;
        protected Button btnPreview;
        protected Button btnReSort;
        protected Button btnTroubleshoot;
        protected Button btnSyncReport;
        protected Button btnSaveAs;
        protected Button btnUp;
        protected Button btnDown;
        protected Button btnUndo;
        protected Label lblGrid3RWDescription;
        /// <summary>
        /// The new modifier hides the inherited Page.Header property (an HtmlHead) with a table
        /// cell of the same name, so code in this class that uses Header gets the cell and not the
        /// page head.
        /// </summary>
        protected new HtmlTableCell Header;
        protected Label lblGrid3RWHeading;
        protected Label lblGrid3RWWidth;
        protected Label lblGrid3RWUSQL;
        protected Label Label25;
        protected Label lblGrid3RWFromTo;
        protected HtmlTableCell Cycle;
        protected Label lblGrid3RWCycle;
        protected Label lblGrid3RWFormat;
        protected Label lblGrid3RWDisplayHeader;
        protected Label lblRowID;
        protected Label lblColumnID;
        protected HiddenField HFReportTitle;
        protected HiddenField confirmed;
        protected HiddenField HFilter;
        /// <summary>
        /// Each ModalPopupExtender pairs with a Panel and a hidden anchor to show that panel as a
        /// modal dialog: report print, field detail, new field, new report, report list, cycle,
        /// sync, save-as and UI blocking.
        /// </summary>
        protected ModalPopupExtender ModalPopupExtenderReportPrint;
        protected Panel PanelReportPrint;
        protected Label Label2;
        protected Label lblPeriodFrom;
        protected DropDownList ddlFromPeriod;
        protected Label lblPrintRptName;
        protected DropDownList ddlReportSelect;
        protected Panel PanelPrint;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Label lblPeriodTo;
        protected DropDownList ddlToPeriod;
        protected Panel Panel1;
        protected Label lblGroupby1;
        protected DropDownList ddlGroupby1;
        protected Label lblGroupby2;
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
        protected Label lblSortby2;
        protected Label lblSortby3;
        protected Label lblSortby4;
        protected Label lblOrderBy;
        protected DropDownList ddlOrderBy;
        protected Label lblReportType;
        protected DropDownList ddlReportType;
        protected Label lblGrandTotalOption;
        protected CheckBox chbGrandTotal;
        protected Label Label22;
        protected CheckBox ChkSubTotal;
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
        protected Label lblRetrieveLatestRecord;
        protected CheckBox chkRetrieveLatestRecord;
        protected Label lblIncludeZero;
        protected CheckBox chkIncludeZero;
        protected Label Label5;
        protected CheckBox chkExcludeZeroVal;
        protected Label lblPrintRemark;
        protected CheckBox chkPrintRemark;
        protected Label Label20;
        protected CheckBox chkIncludeDataBeforeHired;
        protected Label Label24;
        protected CheckBox chkPrintAllEmployees;
        protected Button btnExportExcel;
        protected Button btnOK;
        protected Button btnCancel;
        protected HtmlAnchor lnkReportPrint;
        protected ModalPopupExtender ModalPopupExtenderFieldDetail;
        protected HtmlAnchor lnkFieldDetail;
        protected Panel PanelFieldDetail;
        protected Label lblHeaderFieldDetail;
        protected HtmlGenericControl DivFieldDetail;
        protected UpdatePanel UpdatePanelAllowAmtType;
        protected Label lblDescription;
        protected TextBox txtDescr;
        protected Label lblHeader;
        protected TextBox txtHeader;
        protected Label lblWidth;
        protected TextBox txtWidth;
        protected Panel ColumnFromToPopup;
        protected HtmlTableRow rowColumnFrom;
        protected Label lblColumnFrom;
        protected TextBox txtColumnFrom;
        protected HtmlTableRow rowColumnTo;
        protected Label lblColumnTo;
        protected TextBox txtColumnTo;
        protected Panel PRowPopup;
        protected HtmlTableRow rowPeriodFrom;
        protected Label lblFEFrom;
        /// <summary>
        /// These custom drop-downs are passed to BindDDLPeriodWithBlank, which takes a
        /// DropDownList, so the type must derive from DropDownList.
        /// </summary>
        protected CustomDropDown.ePayrollDropDown ddlFEFrom;
        protected HtmlTableRow rowPeriodTo;
        protected Label lblFETo;
        protected CustomDropDown.ePayrollDropDown ddlFETo;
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
        protected Label lblFromDate;
        protected Label lblToDate;
        protected TextBox txtStartDate;
        protected Button btnStartDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected TextBox txtEndDate;
        protected Button btnEndDate;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected CompareValidator CompareValidator1;
        protected Label lblMonthFilter;
        protected TextBox txtMonthFilter;
        protected Label lblFormat;
        protected DropDownList ddlFormat;
        protected Label Label3;
        protected TextBox txtUSQL;
        protected HtmlTableRow tr_AlwCode;
        protected Label Label23;
        protected DropDownList ddlFilter;
        protected Label lblID;
        protected TextBox txtID;
        protected HtmlTableRow trAllowAmtType;
        protected Label lblAllowAmtType;
        protected DropDownList ddlAllowAmtType;
        protected TextBox txtHeading;
        protected Button btnFieldSave;
        protected Button btnFieldCancel;
        protected ModalPopupExtender ModalPopupExtenderNewField;
        protected HtmlAnchor lnkNewField;
        protected Panel PanelNewField;
        protected Label Label4;
        protected Panel PanelFieldEdit;
        protected GridView GridFieldEdit1;
        protected GridView GridFieldEdit2;
        protected Button btnFieldEditClose;
        protected ModalPopupExtender ModalPopupExtenderNewReport;
        protected HtmlAnchor lnkNewReport;
        protected Panel PanelNewReport;
        protected Label lblNewReport;
        protected Label lblReportName;
        protected TextBox txtReportName;
        protected Label lblDescr;
        protected TextBox txtDescription;
        protected Label lblType;
        protected DropDownList ddlRptType;
        protected Label lblShared;
        protected DropDownList ddlNewShare;
        protected Panel pnlPresetsNew;
        protected HtmlTableRow trPeriodFrom;
        protected Label lblNewPeriodFrom;
        protected CustomDropDown.ePayrollDropDown ddlNewPeriodFrom;
        protected CustomDropDown.ePayrollDropDown ddlNewPeriodTo;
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
        protected Button btnNewSave;
        protected Button btnNewCancel;
        protected ModalPopupExtender ModalPopupExtenderReportList;
        protected HtmlAnchor lnkReportList;
        protected HtmlAnchor lnkReportClose;
        protected Panel PanelReportList;
        protected Label Label1;
        protected HtmlGenericControl dvExistedVerticalScroll;
        protected Label lblRWListQueryName;
        protected DropDownList ddlExistedReport;
        protected Label lblRWListDescription;
        protected TextBox txtEDescr;
        protected Label lblESharedTo;
        protected DropDownList ddlIsShared;
        protected Label lblUserId;
        protected TextBox txtUserId;
        protected Panel pnlPresetsExisted;
        protected HtmlTableRow trPresetsExisted1;
        protected Label lblPeriodFromExisted;
        protected CustomDropDown.ePayrollDropDown ddlPeriodFromExisted;
        protected CustomDropDown.ePayrollDropDown ddlPeriodToExisted;
        protected Panel pnlCycleExisted;
        protected CheckBox chkCycleExisted1;
        protected CheckBox chkCycleExisted2;
        protected CheckBox chkCycleExisted3;
        protected CheckBox chkCycleExisted4;
        protected CheckBox chkCycleExisted5;
        protected CheckBox chkCycleExisted6;
        protected CheckBox chkCycleExisted7;
        protected CheckBox chkCycleExisted8;
        protected CheckBox chkCycleExisted9;
        protected Button btnRptOK;
        protected Button btnDelete;
        protected Button btnESave;
        protected Button btnClose;
        protected Label lblReportIdData;
        protected TextBox txtEReportName;
        protected ModalPopupExtender ModalPopupExtenderCycle;
        protected HtmlAnchor lnkExtenderCycle;
        protected Panel PanelCycle;
        protected Label Label6;
        protected Panel pancelCycle;
        protected CheckBoxList ckbCycle3;
        protected CheckBoxList ckbCycle4;
        protected Label lblLine;
        protected Button btnCycleOK;
        protected Button btnCycleCancel;
        protected ModalPopupExtender ModalPopupExtenderSyncReport;
        protected HtmlAnchor lnkSyncReport;
        protected HtmlAnchor lnkSyncReportClose;
        protected Panel PanelSyncReport;
        protected Label Label7;
        protected HtmlGenericControl dvSyncReportVerticalScroll;
        protected Label Label8;
        protected DropDownList ddlSyncReportName;
        protected Label Label9;
        protected TextBox txtSyncReportDescr;
        protected Label Label10;
        protected DropDownList ddlSyncReportIsShared;
        protected Panel pnlSyncReportPeriods;
        protected HtmlTableRow tr1;
        protected Label Label11;
        protected DropDownList ddlSyncReportPeriodFrom;
        protected HtmlTableRow tr2;
        protected Label Label12;
        protected DropDownList ddlSyncReportPeriodTo;
        protected Panel pnlSyncReportCycle;
        protected CheckBox chkSyncReportCycle1;
        protected CheckBox chkSyncReportCycle2;
        protected CheckBox chkSyncReportCycle3;
        protected CheckBox chkSyncReportCycle4;
        protected CheckBox chkSyncReportCycle5;
        protected CheckBox chkSyncReportCycle6;
        protected CheckBox chkSyncReportCycle7;
        protected CheckBox chkSyncReportCycle8;
        protected CheckBox chkSyncReportCycle9;
        protected DropDownList ddlDbGroup;
        protected UpdatePanel UpdatePanel3;
        protected GridView gvUserDbAssignment;
        protected Button btnSyncReportSync;
        protected Button btnSyncReportClose;
        protected ModalPopupExtender ModalPopupExtenderSaveAs;
        protected HtmlAnchor lnkSaveAs;
        protected HtmlAnchor lnkSaveAsClose;
        protected Panel PanelSaveAs;
        protected Label Label14;
        protected HtmlGenericControl dvSaveAsVerticalScroll;
        protected Label Label21;
        protected Label lblSaveAsReportId;
        protected Label Label15;
        protected TextBox txtSelectedReportName;
        protected Label Label16;
        protected TextBox txtSaveAsReportName;
        protected Label Label17;
        protected TextBox txtSaveAsReportDescr;
        protected Label lblSaveAsReportType;
        protected DropDownList ddlSaveAsRptType;
        protected Label Label18;
        protected DropDownList ddlSaveAsIsShared;
        protected Panel pnlSaveAsPeriods;
        protected HtmlTableRow tr3;
        protected Label Label19;
        protected CustomDropDown.ePayrollDropDown ddlSaveAsPeriodFrom;
        protected CustomDropDown.ePayrollDropDown ddlSaveAsPeriodTo;
        protected Panel pnlSaveAsCycle;
        protected CheckBox chkSaveAsCycle1;
        protected CheckBox chkSaveAsCycle2;
        protected CheckBox chkSaveAsCycle3;
        protected CheckBox chkSaveAsCycle4;
        protected CheckBox chkSaveAsCycle5;
        protected CheckBox chkSaveAsCycle6;
        protected CheckBox chkSaveAsCycle7;
        protected CheckBox chkSaveAsCycle8;
        protected CheckBox chkSaveAsCycle9;
        protected Button btnSaveAsNew;
        protected Button btnSaveAsClose;
        protected ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label13;


        /// <summary>
        /// Everything outside the IsPostBack block runs on every request, so visibility, script
        /// attributes and the grid edit index are reapplied after each postback; the database
        /// checks and list binding run once, on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only an exact, case-sensitive match on this user id shows the troubleshoot button;
            // all other users get it hidden on every request.
            if (EPayrollSession.sUserId == "DEVSUPPORT")
                btnTroubleshoot.Visible = true;
            else
                btnTroubleshoot.Visible = false;

            // There is no else branch, so for other customizations the remark label and check box
            // keep whatever visibility the markup gives them.
            if (EPayrollSession.Customize_Company == "CUSTOMCO")
            {
                lblPrintRemark.Visible = true;
                chkPrintRemark.Visible = true;
            }

            // CountryCode is tested first, so "IDN" yields "ID" even if Country were "MALAYSIA";
            // when neither matches, sCountryCode keeps its existing value, which is later copied
            // into the report profile.
            if (EPayrollSession.CountryCode == "IDN")
                this.sCountryCode = "ID";
            else if (EPayrollSession.Country == "MALAYSIA")
                this.sCountryCode = "MY";

            // Drops the Malaysia-only table option before any code below reads ddlTableName, so
            // non-Malaysian sessions cannot pick it.
            if (EPayrollSession.Country != "MALAYSIA")
                ddlTableName.Items.Remove(ddlTableName.Items.FindByValue("EMP_PAYITEM_MY"));

            // If the session holds no EPayrollToken, the cast gives null and this line throws
            // NullReferenceException; the id is upper-cased so later comparisons do not depend on
            // the case the user typed.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();


            // Pressing Enter (key code 13) in the query box clicks the find button and returns
            // false, which stops the browser's default form submission, so Enter runs the search
            // rather than some other default button.
            txtQuery.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnFind.UniqueID + "').click();return false;}} else {return true}; ");

            // If the user cancels the browser confirmation, the handler returns false and the
            // delete postback does not happen.
            btnDelete.Attributes.Add("onclick", "if(confirm('Are you sure to delete?')){}else{return false}");
            // The client function's return value decides whether the change goes on to any further
            // handling.
            ddlRptType.Attributes.Add("onChange", "return OnSelectedReportTypeIndexChanged();");


            if (!Page.IsPostBack)
            {
                // The setup parameter read and the column check both take DbConn by reference, so
                // the connection is opened before them and closed afterward.
                OpenDB();

                // Only the exact value "1" shows the sync button; any other value, including an
                // empty one, hides it.
                if (EPayrollToken.GetSetupParam("ReportWriterSync", ref DbConn) == "1")
                    btnSyncReport.Visible = true;
                else
                    btnSyncReport.Visible = false;


                {
                    // The result decides whether the report editing controls can be used at all on
                    // this load.
                    bool retVal = adpReportWriter.CheckDateFromToColumn(ref DbConn, false);

                    if (retVal == false)
                    {
                        // The warning tells the user which columns the check looked for; the
                        // controls below are then disabled, so the user can still see the page but
                        // cannot build or save reports.
                        MsgBoxPayroll(Page, MessageIcon.Warning, "[DATEFROM] and [DATETO] Fields are missing in [REPORTDETAIL] and [REPORTDTL] Table.", false, null);

                        btnNewParameter.Enabled = false;
                        btnSaveReport.Enabled = false;
                        btnExistedReport.Enabled = false;
                        btnPreview.Enabled = false;
                        btnReSort.Enabled = false;

                        // Enabled state is set separately from visibility, so for most users the
                        // troubleshoot button stays hidden either way.
                        btnTroubleshoot.Enabled = false;
                        btnSyncReport.Enabled = false;
                        btnSaveAs.Enabled = false;
                        DDLMODULE.Enabled = false;
                        ddlTableName.Enabled = false;
                    }
                    else
                    {
                        // The same ten controls are set in both branches, so their state never
                        // depends on a default from the markup.
                        btnNewParameter.Enabled = true;
                        btnSaveReport.Enabled = true;
                        btnExistedReport.Enabled = true;
                        btnPreview.Enabled = true;
                        btnReSort.Enabled = true;

                        btnTroubleshoot.Enabled = true;
                        btnSyncReport.Enabled = true;
                        btnSaveAs.Enabled = true;
                        DDLMODULE.Enabled = true;
                        ddlTableName.Enabled = true;
                    }
                }

                CloseDB();

                // The default sort (ID, ascending) is kept in ViewState, so it carries across
                // postbacks until a handler changes it.
                ViewState["SortField"] = "ID";
                ViewState["SortDirect"] = "ASC";

                TableItemColumnBind();

                // The table list is filtered by the module selected at this point, then the
                // table-change handler is called directly with DDLMODULE as sender, so the first
                // render goes through the same steps as a user selection.
                BindDDLTABLEBYMODULE(DDLMODULE.SelectedValue);
                DDLTABLE_SelectedIndexChanged(DDLMODULE, e);
                // Both print-dialog period lists must be bound before their SelectedValue is set
                // below.
                BindDDLPeriod(ddlFromPeriod);
                BindDDLPeriod(ddlToPeriod);

                // Report Print screen
                ddlFromPeriod.SelectedValue = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
                // Both ends default to the login period, so an unchanged print dialog covers one
                // period; Trim strips any padding from the token value, and setting SelectedValue
                // to a value that is not in the list throws ArgumentOutOfRangeException.
                ddlToPeriod.SelectedValue = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();



                // These ten lists get a blank first entry, so the dialogs can leave a period
                // unset; each call reloads the period table through adpPeriod.
                BindDDLPeriodWithBlank(ddlFEFrom);
                BindDDLPeriodWithBlank(ddlFETo);
                BindDDLPeriodWithBlank(ddlNewPeriodFrom);
                BindDDLPeriodWithBlank(ddlNewPeriodTo);
                BindDDLPeriodWithBlank(ddlPeriodFromExisted);
                BindDDLPeriodWithBlank(ddlPeriodToExisted);
                BindDDLPeriodWithBlank(ddlSaveAsPeriodFrom);
                BindDDLPeriodWithBlank(ddlSaveAsPeriodTo);
                BindDDLPeriodWithBlank(ddlSyncReportPeriodFrom);
                BindDDLPeriodWithBlank(ddlSyncReportPeriodTo);




                // Both checks are assigned before the test, so both always run even when the first
                // one fails.
                bool bOK = PreValidationCheck();
                bool bOK2 = PreValidationCheckCol();
                if (bOK == true && bOK2 == true)
                {


                    // A report id left in session (ReportId_Back) means a report should be
                    // reloaded into the editor on first load.
                    if (Session["ReportId_Back"] != null)
                    {
                        ReportWriterProfileItem rwPrf = new ReportWriterProfileItem();
                        rwPrf.sCountryCode = this.sCountryCode;

                        // int.Parse throws FormatException if the session value is not a plain
                        // integer; the parsed id also goes into lblRptID.
                        rwPrf.ReportId = int.Parse(Session["ReportId_Back"].ToString());
                        lblRptID.Text = rwPrf.ReportId.ToString();

                        OpenDB();
                        // This runs on the connection opened just above; the import is called
                        // before the delete, and both get the same profile, which holds only the
                        // report id and the country code, and an empty string.
                        adpReportWriter.ImportToRptDtlTable(ref DbConn, false, rwPrf, "");

                        adpReportWriter.DeleteReportDetailByFilter(ref DbConn, false, rwPrf, "");

                        BindColumnTable();
                        // ReportTitle_Back must be in the session whenever ReportId_Back is, or
                        // ToString on null throws NullReferenceException.
                        lblResult.Text = "Selected report: " + Session["ReportTitle_Back"].ToString().Trim();
                    }
                }

                // Runs on every first load, whether or not pre-validation passed.
                CheckBoxList_AutoSelect();
                OpenDB();
            }

            // Clearing the edit index on every request means no row of GridView3 starts in edit
            // mode; event handlers that run later in the page cycle can still set it.
            GridView3.EditIndex = -1;
            JqueryAlertBox(MessageIcon.Info, null);

        }


        /// <summary>
        /// Adds items without clearing the list, so calling it twice on the same drop-down
        /// duplicates every entry. Each ListItem gets only a Value, and ListItem.Text falls back to
        /// Value, so each shown text is the period itself and the first entry shows as empty.
        /// </summary>
        protected void BindDDLPeriodWithBlank(DropDownList ddl)
        {
            // The periods are loaded into DbConn.dbDataSet under the table name "Period"; if
            // loading fails, the method returns before adding anything, not even the blank entry.
            bool bOK = adpPeriod.OpenTableAllPeriodProfile(ref DbConn, "Period");
            if (bOK == false)
            {
                return;
            }
            ListItem Item;



            // The blank entry comes first, with value "", so an unselected period reads as an
            // empty string.
            Item = new ListItem();
            Item.Value = "";
            ddl.Items.Add(Item);

            // Items follow the row order of the loaded table, one per row.
            foreach (DataRow Dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                Item = new ListItem();
                // Values are trimmed, so padded PERIOD column values still match trimmed period
                // strings.
                Item.Value = Dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(Item);
            }


        }
    }
}
