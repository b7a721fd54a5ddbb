/*
 * Code-behind handlers for a payroll import page. The page sets up import template columns, asks
 * for confirmation or shows a warning through one shared modal, fills grid rows from stored
 * procedures, starts a bank termination import, and pages two reference grids. Each database call
 * goes through PayConnection with a parameter dictionary keyed by the current company. State that
 * must survive a postback is kept in ViewState (StatusMode, SelectedID, FileName, codeindex,
 * currentpage), Session and hidden fields. The handlers that open mpePopup set btnPopupOk's
 * CommandArgument, its client script and the isHeader/isError flags before calling Show, because
 * btnPopupOk_Click reads them. OnPreRender runs after every handler and builds the status and file
 * labels from ViewState.
 */
using Aspose.Cells;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.ExceptionHandling;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebImportModOS : EPayrollBasePage
    {
        /// <summary>
        /// ASP.NET builds a new page object for every request, so these field initializers run
        /// again on each postback. Values that must last across requests are kept in ViewState,
        /// Session or hidden fields instead.
        /// </summary>
        protected string StatusMode;
        protected string tempid;
        protected int seq = 0;
        /// <summary>
        /// btnPopupOk_Click uses these two flags to pick its branch: isHeader leads to DeleteData,
        /// and isError leads to a warning alert showing errormessage. The handlers that open
        /// mpePopup assign them first.
        /// </summary>
        protected bool isHeader = false;
        protected bool isError = false;
        protected string empcodecolseq = "empcode_colseq";
        protected string empcodecolXls = "empcode_colXls";

        protected string empcodefieldname = "empcode_fieldname";
        protected string payeffdatefieldname = "payeffdate_fieldname";
        protected string progcodefieldname = "progcode_fieldname";
        protected string ALLOWCODEfieldname = "ALLOWCODE_fieldname";
        protected string EFFDATEfieldname = "EFFDATE_fieldname";
        protected string ENDDATEfieldname = "ENDDATE_fieldname";
        protected string filenametemp = "";
        protected string fileimportname;
        protected string isProcessRun;
        protected string errormessage;
        protected int timecardID;
        /// <summary>
        /// This counter starts at 1. It is separate from ViewState["currentpage"], which
        /// ddlPageSizePerm_SelectedIndexChanged resets to "0".
        /// </summary>
        protected int currentpage = 1;
        /// <summary>
        /// A new PayrollRunAdapter is created with each page object, so it is never shared between
        /// requests.
        /// </summary>
        PayrollRunAdapter RunObj = new PayrollRunAdapter();
        protected FlexCelAspViewer FlexCelAspViewerImport;

        #region Import from Excel Excel
        /// <summary>
        /// Both totals are decimal fields, so they start at 0 on each request until code in the
        /// class adds to them.
        /// </summary>
        decimal TotalAmount;
        decimal TotalFreq;
        #endregion

        #region "Page Controls"
        /// <summary>
        /// These protected fields are bound by ID to the server controls in the page markup, so
        /// renaming a field or a control ID on only one side breaks the link between them.
        /// </summary>
        protected HtmlForm form1;
        protected HtmlGenericControl divmain;
        protected ScriptManager ScriptManager1;
        protected Label lblPeriodInfo;
        protected DropDownList DropDownList1;
        protected TextBox txtEdit1;
        protected Button btnTblRefPerm;
        protected HtmlGenericControl framecustom; // the frame: Mono has no HtmlIframe
        protected View View1;
        protected HtmlGenericControl DivNavigator;
        protected Button btnFirst;
        protected Button btnPrev;
        protected Button btnNext;
        protected Button btnLast;
        protected Label lblPage;
        protected Label lblStatus;
        protected Panel Panel1;
        protected TextBox txtType;
        protected DropDownList DDLTempID;
        protected TextBox txtTempID;
        protected TextBox txtTempName;
        protected DropDownList DDLFormat;
        protected TextBox txtFormat;
        protected HtmlInputFile flupload;
        protected TextBox txtFileName;
        protected DropDownList ddlWS;
        protected Literal litFileName;
        protected DropDownList ddlFormatFormula;
        protected CheckBox chkActive;
        protected HtmlGenericControl DivBtnHeader;
        protected Button btnNew;
        protected Button btnEdit;
        protected Button btnDeleteHeader;
        protected Button btnSave;
        protected Button btnCancel;
        protected Button btnGenerate;
        protected Panel Panel5;
        protected HtmlGenericControl divCodeSetupDetail;
        protected Panel pnlImportDetail;
        protected GridView gvImportDtl;
        /// <summary>
        /// One modal serves both delete confirmations and validation warnings. Which case it serves
        /// depends on btnPopupOk's CommandArgument and OnClientClick and on the isHeader/isError
        /// flags set just before Show.
        /// </summary>
        protected AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected AjaxControlToolkit.ConfirmButtonExtender confirmDeleteExt;
        protected ValidationSummary vsLB;
        protected Panel pnlPopup;
        protected Label lblDetailConfrimDelete;
        protected Label lblDetailConfrimMessage;
        protected Button btnPopupOk;
        protected Button btnPopupCancel;
        protected AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected AjaxControlToolkit.ConfirmButtonExtender ConfirmButtonExtender1;
        protected Panel pnlPopupDelHeader;
        protected Label Label1;
        protected Label Label2;
        protected Button btnDelOKPopUp;
        protected Button btnDelCancelPopUp;
        protected HtmlGenericControl divCodeSetup;
        protected ValidationSummary ValidationSummary1;
        protected TextBox txtColumnDesc;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected DropDownList ddlColumn;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected DropDownList ddlTableType;
        protected DropDownList ddlFieldCode;
        protected DropDownList ddlTCMap;
        protected HtmlTable TBLDEFAULT;
        protected TextBox txtDefaultValue;
        protected HtmlTable TblPayCode;
        protected DropDownList ddlPayCode;
        protected Button btnAllowDeducBrowse;
        protected Button Button1;
        protected Button btnGetPayCode;
        protected DropDownList ddlRate;
        protected HtmlTable TblCodeSetup;
        protected CheckBox chkCode;
        protected DropDownList ddlColumnCode;
        protected DropDownList ddlCategory;
        /// <summary>
        /// The column setup popup is shown again by btnAddNew_Click and btnGoCancel_Click after
        /// they change which sections are visible.
        /// </summary>
        protected AjaxControlToolkit.ModalPopupExtender ModalPopupExtender3;
        protected HtmlGenericControl divBtnSaveSetup;
        protected Button btnSaveAndViewList;
        protected Button btnSaveAndAddAnother;
        protected Button btnCancelDetail;
        protected Button btnGoCancel;
        protected HiddenField hfID;
        protected Panel pnlBtnDetail;
        protected HtmlGenericControl divBtnDetail;
        protected Button btnAddNew;
        protected Button btnDelete;
        protected Button btnPreviewTemplate;
        protected Button btnExportToExcelTemplate;
        protected Button btnExportToPDFTemplate;
        protected TextBox txtSearchAlw;
        protected View View2;
        protected Panel Panel2;
        protected DropDownList ddlTempIDProc;
        protected HtmlInputFile FileImport;
        protected HtmlGenericControl DivBtnProcess;
        protected Button btnUploadFile;
        protected Button btnProcTerminate;
        protected Button btnProcessEmpServ;
        protected Button btnProcAddress;
        protected DropDownList ddlFileImport;
        protected HtmlGenericControl Div1;
        protected Button btnRemove;
        protected Button btnProcessImport;
        protected Button btnLockPeriod;
        protected GridView gvAllowDeducPopup;
        protected Label lblProgress;
        protected CheckBox chkProcess;
        protected CheckBox chkTC;
        protected Panel pnlGrid;
        protected GridView gvDataImport;
        protected HtmlTable tblProgress;
        protected EO.Web.ProgressBar pbImportStatus;
        protected View View3;
        protected Panel Panel3;
        protected DropDownList ddlFileImportView;
        protected Button btnRemDataTblRef;
        protected Button btnProcessPayroll;
        protected HtmlGenericControl divSearch;
        protected Label Label7;
        protected DropDownList ddlSearchByTblRef;
        protected Button btnSearchTblRef;
        protected HtmlGenericControl divGvTableRef;
        protected GridView gvTableRef;
        protected Label lblFooterRef;
        protected Label lblPageSize;
        protected DropDownList ddlPageSize;
        protected Button btnFirstRef;
        protected Button btnPrevRef;
        protected DropDownList ddlPages;
        protected Label lblPageCount;
        protected Button btnNextRef;
        protected Button btnLastRef;
        protected Panel Panel9;
        protected HtmlGenericControl div4;
        protected Button Button3;
        protected Button btnAddRef;
        protected Button btnDelRef;
        protected Button btnPreviewRef;
        protected Button btnExportToExcelRef;
        protected Button btnExportToPDFRef;
        protected HiddenField hfRefIndex;
        protected HiddenField hfRowIndexRef;
        protected View View4;
        protected Panel Panel4;
        protected GridView gvLogError;
        protected View View7;
        protected Panel Panel10;
        protected DropDownList ddlFileImportViewPerm;
        protected Button btnRemDataTblRefPerm;
        protected Button btnProcessPayrollPerm;
        protected Button btnClearSearchPerm;
        protected Button btnSearchRef;
        protected HtmlGenericControl divSearchRef;
        protected Label lblFilterPerm;
        protected HtmlGenericControl div6;
        protected HiddenField hfCurrentIDPerm;
        protected Panel Panel11;
        protected HtmlGenericControl div5;
        protected Button btnAddRefPerm;
        protected Button btnEditRP;
        protected Button btnDelRefPerm;
        protected Button btnPreviewRefPerm;
        protected Button btnExportToExcelRefPerm;
        protected Button btnExportToPDFRefPerm;
        protected Button btnFirstPerm;
        protected Button btnPrevPerm;
        protected DropDownList ddlPagesPerm;
        protected Label Label6;
        protected Button btnNextPerm;
        protected Button btnLastPerm;
        protected HtmlGenericControl divEditRefPerm;
        protected TextBox txtWSPerm;
        protected TextBox txtEmpNoPerm;
        protected Infragistics.WebUI.WebSchedule.WebDateChooser wdcTransDatePerm;
        protected TextBox txtPayCodePerm;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtEEAmtPerm;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtFreqPerm;
        protected DropDownList ddlRTPermEdit;
        protected HtmlGenericControl divEditRP;
        protected Button btnEditRefPerm;
        protected Button btnSavePerm;
        protected Button btnCancelPerm;
        protected View View5;
        protected Panel Panel6;
        protected DropDownList ddlDocTimeCard;
        protected Button btnRemoveTimeCard;
        protected Button btnProcessTCToPayroll;
        protected Button btnAllocCost;
        protected Button btnClearSearchTC;
        protected Button btnSearchTC;
        protected HtmlGenericControl div7;
        protected Label lblFilterTCInfo;
        protected GridView gvTimeCard;
        protected Panel pnlBtnEditTC;
        protected HtmlGenericControl div2;
        protected Button btnAddTC;
        protected Button btnDelTC;
        protected Button btnPreviewTC;
        protected Button btnExportExcelTC;
        protected Button btnExportPDFTC;
        protected Button btnFirstTC;
        protected Button btnPrevTC;
        protected DropDownList ddlPageTC;
        protected Label lblPageTC;
        protected Button btnNextTC;
        protected Button btnLastTC;
        protected HtmlGenericControl divEditTimeCard;
        protected TextBox txtWS;
        protected TextBox txtArea;
        protected TextBox txtEmpNo;
        protected Infragistics.WebUI.WebSchedule.WebDateChooser wbdTransDate;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtTotalHour;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtOT10;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtOT15;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtOT20;
        protected Infragistics.WebUI.WebDataInput.WebNumericEdit txtPH;
        protected TextBox txtGDATTD;
        protected HtmlGenericControl divEditTC;
        protected Button btnEditTC;
        protected Button btnSaveTC;
        protected Button btnDeleteTC;
        protected Button btnCancelTC;
        protected HiddenField hfCurrentID;
        protected HiddenField hfTCIndexPage;
        protected View View6;
        protected Panel Panel7;
        protected DropDownList ddlCategoryCode;
        protected DropDownList ddlTSCODEMaster;
        protected DropDownList ddlSortCategory;
        protected TextBox txtSearchMapCode;
        protected HtmlGenericControl divMapCode;
        protected Panel Panel8;
        protected GridView gvMapCode;
        protected Panel pnlBtnMapCode;
        protected HtmlGenericControl div3;
        protected Button btnEditMapCode;
        protected Button btnAddMapCode;
        protected Button btnDelMapCode;
        /// <summary>
        /// Holds the current code index. btnAddNew_Click copies it into ViewState["codeindex"], and
        /// the Setup delete in btnPopupOk_Click sends it as CODEINDEX.
        /// </summary>
        protected HiddenField hfCurrentCode;
        protected HiddenField hfCodeIndex;
        protected HiddenField hfRowIndex;
        protected Panel allowDeducPopup;
        protected Label Label8;
        protected Label Label9;
        protected DropDownList ddlSearchBy;
        protected TextBox txtSearchAllowDeduc;
        protected Button btnSearchAllowDeduc;
        protected Button btnAllowpupCancel;
        protected Label Label3;
        protected Label lblFooter;
        protected HiddenField hfProcess;
        protected HiddenField hfAllowID;
        protected HiddenField hfFakeCancel;
        protected HiddenField hfFakeOk;
        protected Button Button2;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpAlloDeduc;
        protected AjaxControlToolkit.ModalPopupExtender ModalPopupExtender2;
        protected HtmlGenericControl DivParam;
        protected Label lblConfirmation;
        protected Button btnYesDel;
        protected Button btnCancelDel;
        protected HtmlGenericControl DivBtnReportShow;
        protected Button btnPreviewRpt;
        protected Button btnExportExcelRpt;
        protected Button btnExportPDFRpt;
        protected Button btnBackRpt;
        protected HtmlGenericControl DivPreview;
        protected ListBox lstProcess;
        protected HtmlTable TableReportPreview;
        protected HtmlTableCell TableView;
        protected HiddenField hfReportActive;
        protected HiddenField hfDocumentActive;
        protected HtmlGenericControl divResultProcess;
        protected ListBox lsdResult;
        protected HtmlGenericControl divResultOK;
        protected Button btnResultOK;
        protected Label lblPeriode;
        protected TextBox txtPeriod;
        protected DropDownList ddlCycle;
        protected HtmlGenericControl div9;
        protected Button btnOKConfirm;
        protected Button btnCancelConfirm;
        protected HtmlGenericControl divPeriodConfirm2;
        protected Label lblPeriode2;
        protected TextBox txtPeriod2;
        protected DropDownList ddlCycle2;
        protected HtmlGenericControl divPrd2;
        protected Button btnOKConfirm2;
        protected Button btnCancelConfirm2;
        protected HtmlGenericControl divSearchFunc;
        protected TextBox txtSrcEmp1;
        protected TextBox txtSrcEmp2;
        protected CheckBox chkSrcEmp;
        protected TextBox txtSrcWS1;
        protected TextBox txtSrcWS2;
        protected CheckBox chkSrcWS;
        protected Label lblSrcAlwCode;
        protected TextBox txtSrcAlw1;
        protected Label lblSrcAlwTo;
        protected TextBox txtSrcAlw2;
        protected CheckBox chkSrcAlw;
        protected Label Label5;
        protected Infragistics.WebUI.WebSchedule.WebDateChooser txtsrcDateTrans1;
        protected Infragistics.WebUI.WebSchedule.WebDateChooser txtsrcDateTrans2;
        protected CheckBox chkDateTrans;
        protected HtmlGenericControl divFootSearchFunc;
        protected Button btnOKSearch;
        protected Button btnCancelSearch;
        protected CheckBox chkSrcEmpTC;
        protected CheckBox chkSrcWSTC;
        protected Label Label11;
        protected CheckBox chkDateTransTC;
        protected HtmlGenericControl div10;
        protected Button btnOKSearchTC;
        protected Button btnCancelSearchTC;
        protected HtmlGenericControl DivRemoveDoc;
        protected Label Label4;
        protected Button btnOKRemove;
        protected Button btnCancelRemove;
        protected HiddenField hfRemove;
        #endregion

        #region "Event Page"
        protected override void OnPreRender(EventArgs e)
        {
            // Only the column setup handlers of this file set ViewState["StatusMode"]; the header
            // modes of the other pieces (InsertMode, EditMode, BrowseMode) keep their own status
            // text in lblStatus, which btnSave_Click reads back, so the labels are left as they are
            // until StatusMode is set.
            if (ViewState["StatusMode"] == null)
                return;
            // Example: with StatusMode "NewSetup", as set by btnAddNew_Click, the label reads the
            // "Status" field label, then ": NewSetup".
            lblStatus.Text = GetFieldLabel("Status") + ": " + ViewState["StatusMode"].ToString();
            // "Edit" is not shown as the raw word; it is replaced by the "Amendment" field label.
            if (ViewState["StatusMode"].ToString() == "Edit")
            {
                lblStatus.Text = GetFieldLabel("Status") + ": " + GetFieldLabel("Amendment");
            }

            // A missing FileName, or one that StringUtility.IsEmptyOrSpace rejects, shows "No file
            // attached". Any other value shows as "File : " followed by the name.
            litFileName.Text = ViewState["FileName"] != null && !StringUtility.IsEmptyOrSpace(ViewState["FileName"].ToString()) ? "File : " + ViewState["FileName"].ToString() : "No file attached";
        }
        #endregion

        #region "Event Declaration"
        /// <summary>
        /// Changing the selection only rebinds gvImportDtl; nothing else on the page is reset.
        /// </summary>
        protected void ddlAllowanceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvImportDetailDataBind();
        }

        protected void ddlPayCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The marker is set before SetAllowanceToPayCode runs. Because it is a hidden field,
            // it also goes back to the browser with the response.
            hfEvent.Value = "PAYCODE";
            SetAllowanceToPayCode();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            isHeader = false;
            // The chained assignment gives the OK button's client script and the extender's
            // confirm text the same string. If the user declines the browser confirm, the script
            // returns false and no postback happens.
            btnPopupOk.OnClientClick = ConfirmButtonExtender1.ConfirmText = "return confirm('" + MessageCode.Message(enumMessage.ConfirmDelete) + "');";
            // The command argument goes back with the OK button's postback, and btnPopupOk_Click
            // compares it to choose what to do.
            btnPopupOk.CommandArgument = "Code";
            mpePopup.Show();
        }

        protected void btnCancelDetail_Click(object sender, EventArgs e)
        {
            // ToggleEnable(true) runs first; the allowance list is then disabled again so the user
            // cannot change it while in list view.
            ToggleEnable(true);
            ddlAllowanceList.Enabled = false;

            btnAddNew.Visible = true;
            btnDelete.Visible = true;
            btnPreviewTemplate.Visible = true;
            btnExportToExcelTemplate.Visible = true;
            btnExportToPDFTemplate.Visible = true;
            // SelectedID "0" means no row is selected; btnAddNew_Click stores the same value.
            ViewState["SelectedID"] = "0";

            // ViewState["StatusMode"] must already be set here, since calling ToString on a null
            // entry throws.
            if (ViewState["StatusMode"].ToString() == "New")
            {
                // The reference grid is rebound only when leaving "New" mode; the detail grid
                // below is rebound in every case.
                BindgvTableRef();
            }

            gvImportDetailDataBind();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Passing false lets the rest of the page lifecycle finish instead of ending the
            // response at once.
            Response.Redirect("WebEmployeeTimeCardModOS.aspx", false);
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // PopulateNewData runs before the visibility changes below, which set up the popup's
            // fields for a new column entry.
            PopulateNewData();
            TblCodeSetup.Visible = false;
            divBtnSaveSetup.Visible = true;
            btnGoCancel.Visible = true;
            div3.Visible = false;
            divMapCode.Visible = false;

            TBLDEFAULT.Visible = false;
            TblPayCode.Visible = false;
            ddlCategory.Visible = false;
            ddlRate.Visible = false;

            // OnPreRender shows this mode as the status text. btnCancelDetail_Click compares
            // StatusMode only with "New", so after this mode it skips the reference grid rebind.
            ViewState["StatusMode"] = "NewSetup";
            // StringUtility.CheckValueExt is given -1 as its second argument when it reads the
            // hidden current code.
            ViewState["codeindex"] = StringUtility.CheckValueExt(hfCurrentCode.Value, -1);
            ViewState["SelectedID"] = "0";
            ToggleEnable(false);
            // Show is called last, so the popup opens with the visibility and enable states set
            // above.
            ModalPopupExtender3.Show();
        }

        protected void btnDelMapCode_Click(object sender, EventArgs e)
        {
            isHeader = false;
            isError = false;
            // "Setup" is the argument btnPopupOk_Click checks to delete this code's detail rows
            // through EIMPORTMODCODESETUP_DELETEDETAIL.
            btnPopupOk.OnClientClick = ConfirmButtonExtender1.ConfirmText = "return confirm('" + MessageCode.Message(enumMessage.ConfirmDelete) + "');";
            btnPopupOk.CommandArgument = "Setup";
            mpePopup.Show();
        }

        protected void btnGoCancel_Click(object sender, EventArgs e)
        {
            // This restores the map code list and hides the entry form. The template and format
            // dropdowns are disabled after ToggleEnableSetup, so they stay read-only whatever that
            // call enables.
            div3.Visible = true;
            divMapCode.Visible = true;
            divCodeSetup.Visible = false;
            TblCodeSetup.Visible = true;
            divBtnSaveSetup.Visible = false;
            btnGoCancel.Visible = false;
            ToggleEnableSetup();
            DDLTempID.Enabled = false;
            DDLFormat.Enabled = false;
            ModalPopupExtender3.Show();
        }

        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            // The column checks run only when a real column is chosen. An empty value or "-1"
            // skips them and goes straight to the save below.
            if (!String.IsNullOrEmpty(ddlColumn.SelectedValue) && !ddlColumn.SelectedValue.Equals("-1"))
            {
                if (ddlColumn.SelectedValue.Equals("PAY"))
                {
                    // A "PAY" column needs a pay code; an empty value or the "-1" placeholder both
                    // count as missing.
                    if (String.IsNullOrEmpty(ddlPayCode.SelectedValue) || ddlPayCode.SelectedValue.Equals("-1"))
                    {
                        isHeader = false;
                        isError = true;
                        errormessage = MessageCode.Message(enumMessage.itemRequired);
                        // Clearing the confirm script lets OK post back without a browser prompt,
                        // so btnPopupOk_Click can show the warning held in errormessage.
                        btnPopupOk.OnClientClick = ConfirmButtonExtender1.ConfirmText = string.Empty;
                        mpePopup.Show();
                        return;
                    }
                }
                if (ddlColumn.SelectedValue.Equals("DEDUC"))
                {
                    // For "DEDUC" only an empty category is rejected; this check does not test for
                    // "-1".
                    if (String.IsNullOrEmpty(ddlCategory.SelectedValue))
                    {
                        isHeader = false;
                        isError = true;
                        errormessage = MessageCode.Message(enumMessage.categoryRequired);
                        btnPopupOk.OnClientClick = ConfirmButtonExtender1.ConfirmText = string.Empty;
                        mpePopup.Show();
                        return;
                    }
                }
            }

            // Once validation passes, the save itself is done by btnSaveAndAddAnother_Click with
            // the same sender and arguments.
            btnSaveAndAddAnother_Click(sender, e);
        }

        protected void btnPopupOk_Click(object sender, EventArgs e)
        {
            // isHeader is checked before isError. When both are true, only DeleteData runs and no
            // warning is shown.
            if (isHeader)
            {
                DeleteData();
            }
            else
            {
                if (isError)
                {
                    Alert(GetMessage(enumMessage.Warning), errormessage, false);
                }
                else if (btnPopupOk.CommandArgument == "Setup")
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("COMPID", CurrentCompanyID());
                    // int.Parse throws if the value from StringUtility.CheckValue is not an
                    // integer string.
                    param.Add("SECTIONID", int.Parse(StringUtility.CheckValue(ddlAllowanceList.SelectedValue)));
                    param.Add("CODEINDEX", StringUtility.CheckValueExt(hfCurrentCode.Value));
                    param.Add("DELETEEMPCODE", "DELETEEMPCODE");
                    PayConnection.ExecuteNonQueryProc("EIMPORTMODCODESETUP_DELETEDETAIL", param);

                    gvImportDetailDataBind();
                    gvImportDetailDataBind();
                    // The map code grid is rebound as well as the detail grid, so the deleted
                    // entry disappears from both views.
                    BindgvMapCode();
                }
            }
        }

        protected void btnGetEmployees_Click(object sender, EventArgs e)
        {
            // The grid is rebound first so that its rows and header controls exist before the loop
            // below writes into them.
            gvImportDetailDataBind();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COMPID", CurrentCompanyID());
            param.Add("TEMPID", DDLTempID.SelectedValue.ToString());
            // The header query must return at least one row; Rows[0] below throws on an empty
            // result.
            DataTable data = PayConnection.ExecuteProc("EIMPORTMODTEMPLATE_LOADHEADER", param);
            data = PayConnection.CleanTypeDate(data, new string[] { });

            // The same dictionary is reused, so ESAVEDDATA_LIST gets COMPID, TEMPID and SECTIONID.
            // A "PAY" section sends the current pay code; any other section sends the literal "not
            // pay".
            param.Add("SECTIONID", data.Rows[0]["SECTIONID"].ToString() == "PAY" ? CurrentPayCode().ToString() : "not pay");
            DataTable dt = PayConnection.ExecuteProc("ESAVEDDATA_LIST", param);

            int i = 0;
            // Result row i fills the txtEmpCode box in grid row i. The grid needs at least as many
            // rows as the result, or the index into gvImportDtl.Rows goes out of range.
            foreach (DataRow r in dt.Rows)
            {
                TextBox txtEmpCode;
                txtEmpCode = (TextBox)gvImportDtl.Rows[i].Cells[0].FindControl("txtEmpCode");
                txtEmpCode.Text = r["EMPCODE"].ToString();

                i++;
            }

            if (data.Rows[0]["SECTIONID"].ToString() == "PAY")
            {
                DropDownList ddlAllowCode;
                // The allowance dropdown sits in the header row at cell index 7, not in the data
                // rows.
                ddlAllowCode = (DropDownList)gvImportDtl.HeaderRow.Cells[7].FindControl("ddlAllowCode2");
                // FindByValue guards the assignment: setting SelectedValue to a value that is not
                // in the list makes the DropDownList throw.
                if (ddlAllowCode.Items.FindByValue(CurrentPayCode().ToString()) != null)
                {
                    ddlAllowCode.SelectedValue = CurrentPayCode().ToString();
                }
            }
        }

        protected void btnGetAllowCode_Click(object sender, EventArgs e)
        {
            // As in btnGetEmployees_Click, the grid is rebound first so that each row's
            // ddlAllowCode exists.
            gvImportDetailDataBind();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COMPID", CurrentCompanyID());
            // The header is looked up here by TYPEID taken from DDLType; btnGetEmployees_Click
            // uses TEMPID instead.
            param.Add("TYPEID", DDLType.SelectedValue);
            DataTable data = PayConnection.ExecuteProc("EIMPORTMODTEMPLATE_LOADHEADER", param);
            data = PayConnection.CleanTypeDate(data, new string[] { });

            param.Add("SECTIONID", data.Rows[0]["SECTIONID"].ToString());
            DataTable dt = PayConnection.ExecuteProc("EIMPORTMODCODE_LIST", param);

            int i = 0;
            foreach (DataRow r in dt.Rows)
            {
                DropDownList ddlAllowCode;
                // Each code from EIMPORTMODCODE_LIST goes to the matching grid row. No FindByValue
                // check is made, so a code missing from a row's list makes the SelectedValue
                // assignment throw.
                ddlAllowCode = (DropDownList)gvImportDtl.Rows[i].Cells[7].FindControl("ddlAllowCode");
                ddlAllowCode.SelectedValue = r["ALLOWDEDUCCODE"].ToString();

                i++;
            }
        }

        protected void btnSearchAllowDeduc_Click(object sender, EventArgs e)
        {
            // The level value is written to ViewState before the bind, so it is already stored
            // when BindAllowDeducPopup builds the popup list.
            ViewState["AllowDeducLevelID"] = 4;
            BindAllowDeducPopup();
        }
        #endregion

        #region "Event New Import"

        #region "Process Page"
        protected void btnRemDataTblRef3_Click(object sender, EventArgs e)
        {
            // "REMOVEPERM" is the key passed along with the confirmation text to
            // popupConfirmDelete.
            popupConfirmDelete("Are you sure want to <b>REMOVE</b> this data. ?", "REMOVEPERM");
        }

        protected void btnProcTerminateBank_Click(object sender, EventArgs e)
        {
            isError = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COMPID", CurrentCompanyID());
            // The parameter set combines the current period, cycle and user with the chosen import
            // ID, the file name stored in Session and the template ID.
            param.Add("DOCUMENT", "^SDP");
            param.Add("PERIOD", CurrentPeriod());
            param.Add("CYCLE", CurrentCycle());
            param.Add("USERID", CurrentUserID());

            param.Add("IMPORTID", Convert.ToInt32(ddlFileImport.SelectedValue));
            // Session["filenameimport"] must be set by an earlier step; if it is null, ToString
            // throws.
            param.Add("FILENAME", Session["filenameimport"].ToString());
            param.Add("TEMPID", tempid);

            Hashtable result = new Hashtable();
            result = PayConnection.ExecuteProcOutput("EPROCESSIMPORTMODTERMINATEBANK_LOADPERIOD", param);
            // A pRetVal of "0" counts as success; any other value shows the error alert.
            if (result["pRetVal"].ToString() == "0")
            {
                // The returned ID is stored per company and user. For example, company 3 and user
                // 12 give the key "ALWDEDUCID_3_12".
                Session["ALWDEDUCID_" + CurrentCompanyID() + "_" + CurrentUserID()] = StringUtility.CheckValue(result["vReturn"].ToString());
                isError = false;
                // Passing true ends the response at once, so nothing after this call runs in this
                // request.
                Response.Redirect("WebEmployeeTimeCardMod.aspx", true);
            }
            else
            {
                isError = true;
                // The alert text comes from QueryMsg.ErrNumber, not from the procedure's output
                // values.
                Alert(GetMessage(enumMessage.Warning), GetMessage(QueryMsg.ErrNumber), isError);
            }
        }

        protected void btnProcessForForm_Click(object sender, EventArgs e)
        {
            // Remove and process are disabled and the process check box is cleared before
            // LoadDataImportProcessForm reloads the data.
            btnRemove.Enabled = false;
            btnProcessImport.Enabled = false;
            chkProcess.Checked = false;
            LoadDataImportProcessForm();
        }
        #endregion

        #region "Page Load"
        #endregion

        #region "Upload File"
        #endregion

        #region "Process Data Import"
        #endregion

        #region "Validation Data Table Ref"
        protected void btnNextRef_Click(object sender, EventArgs e)
        {
            btnFirstRef.Enabled = true;
            btnPrevRef.Enabled = true;
            // Example with 5 page items (indexes 0 to 4): from index 2, the test 2 < 3 holds, so
            // it moves to 3. From index 3 the test fails, so the selection stays at 3 (Count - 2)
            // and Next and Last are disabled.
            if (ddlPages.SelectedIndex < ddlPages.Items.Count - 2)
            {
                ddlPages.SelectedIndex = ddlPages.SelectedIndex + 1;
                BindgvTableRef();
            }
            else
            {
                // Next stops at index Count - 2, while btnLastRef_Click selects Count - 1.
                ddlPages.SelectedIndex = ddlPages.Items.Count - 2;
                BindgvTableRef();
                btnNextRef.Enabled = false;
                btnLastRef.Enabled = false;
            }
        }

        protected void btnPrevRef_Click(object sender, EventArgs e)
        {
            // Nothing happens at index 0. On reaching 0, Next and Last are enabled again and First
            // and Prev are disabled; a step that does not reach 0 leaves the buttons as they are.
            if (ddlPages.SelectedIndex > 0)
            {
                ddlPages.SelectedIndex = ddlPages.SelectedIndex - 1;
                BindgvTableRef();
                if (ddlPages.SelectedIndex <= 0)
                {
                    btnNextRef.Enabled = true;
                    btnLastRef.Enabled = true;
                    btnFirstRef.Enabled = false;
                    btnPrevRef.Enabled = false;
                }
            }
        }

        protected void btnFirstRef_Click(object sender, EventArgs e)
        {
            btnFirstRef.Enabled = false;
            btnPrevRef.Enabled = false;
            // The first test holds for any selected index up to the last item, including -1 when
            // nothing is selected. With a non-empty list, every click resets to page 0.
            if ((ddlPages.SelectedIndex <= ddlPages.Items.Count - 1) || (ddlPages.SelectedIndex <= 0))
            {
                ddlPages.SelectedIndex = 0;
                BindgvTableRef();
                btnNextRef.Enabled = true;
                btnLastRef.Enabled = true;
            }
        }

        protected void btnLastRef_Click(object sender, EventArgs e)
        {
            // This holds for any valid selection, so Last always jumps to the final item and flips
            // the four buttons to the end-of-list state.
            if (ddlPages.SelectedIndex <= ddlPages.Items.Count - 1)
            {
                ddlPages.SelectedIndex = ddlPages.Items.Count - 1;
                BindgvTableRef();
                btnNextRef.Enabled = false;
                btnLastRef.Enabled = false;
                btnFirstRef.Enabled = true;
                btnPrevRef.Enabled = true;
            }
        }

        #endregion

        #region "Edit Data Table Perm"
        protected void btnNextPerm_Click(object sender, EventArgs e)
        {
            btnFirstPerm.Enabled = true;
            btnPrevPerm.Enabled = true;
            // This uses the same Count - 2 limit as btnNextRef_Click, applied to the Perm page
            // list and grid.
            if (ddlPagesPerm.SelectedIndex < ddlPagesPerm.Items.Count - 2)
            {
                ddlPagesPerm.SelectedIndex = ddlPagesPerm.SelectedIndex + 1;
                BindgvTableRefPerm();
            }
            else
            {
                ddlPagesPerm.SelectedIndex = ddlPagesPerm.Items.Count - 2;
                BindgvTableRefPerm();
                btnNextPerm.Enabled = false;
                btnLastPerm.Enabled = false;
            }
        }

        protected void btnPrevPerm_Click(object sender, EventArgs e)
        {
            if (ddlPagesPerm.SelectedIndex > 0)
            {
                ddlPagesPerm.SelectedIndex = ddlPagesPerm.SelectedIndex - 1;
                BindgvTableRefPerm();
                if (ddlPagesPerm.SelectedIndex <= 0)
                {
                    btnNextPerm.Enabled = true;
                    btnLastPerm.Enabled = true;
                    btnFirstPerm.Enabled = false;
                    btnPrevPerm.Enabled = false;
                }
            }
        }

        protected void btnFirstPerm_Click(object sender, EventArgs e)
        {
            btnFirstPerm.Enabled = false;
            btnPrevPerm.Enabled = false;
            // As in btnFirstRef_Click, this test is met for any selection within the list, so the
            // reset to page 0 runs.
            if ((ddlPagesPerm.SelectedIndex <= ddlPagesPerm.Items.Count - 1) || (ddlPagesPerm.SelectedIndex <= 0))
            {
                ddlPagesPerm.SelectedIndex = 0;
                BindgvTableRefPerm();
                btnNextPerm.Enabled = true;
                btnLastPerm.Enabled = true;
            }
        }

        protected void btnLastPerm_Click(object sender, EventArgs e)
        {
            if (ddlPagesPerm.SelectedIndex <= ddlPagesPerm.Items.Count - 1)
            {
                ddlPagesPerm.SelectedIndex = ddlPagesPerm.Items.Count - 1;
                BindgvTableRefPerm();
                btnNextPerm.Enabled = false;
                btnLastPerm.Enabled = false;
                btnFirstPerm.Enabled = true;
                btnPrevPerm.Enabled = true;
            }
        }

        protected void ddlPageSizePerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The stored page goes back to "0" before GetPagePerm runs, so paging starts again at
            // the first page for the new page size.
            ViewState["currentpage"] = "0";
            GetPagePerm();
            btnNextPerm.Enabled = true;
            btnLastPerm.Enabled = true;
            btnFirstPerm.Enabled = false;
            btnPrevPerm.Enabled = false;

            // With one page, all four navigation buttons are disabled, overriding the states just
            // set above.
            if (ddlPagesPerm.Items.Count == 1)
            {
                btnFirstPerm.Enabled = false;
                btnPrevPerm.Enabled = false;
                btnNextPerm.Enabled = false;
                btnLastPerm.Enabled = false;
            }

            // The grid is rebound last, after the page list and buttons are updated for the new
            // size.
            BindgvTableRefPerm();
        }
        #endregion

        #region "Edit Data Table Perm"
        #endregion
        #endregion
    }
}
