/*
 * Runs an ASP.NET Web Forms page for setting up import schedulers. A scheduler (PHeader) holds a
 * file name, a PLogic choice and run flags, and lists templates in gvPdetail; each row ties a
 * THeader to a TCondition through a PDetail, and selecting a row loads that template's TDetail
 * column mappings into gvTDetail. Event handlers read the grids and hidden fields, call the BAL
 * service clients to insert, update or delete, and then rebind through reloadPage,
 * LoadSchedulerDetail and LoadgvTDetail. State that must survive postbacks lives in hidden fields
 * such as hfLatestTHID, hfLatestTHName, hfTCID and hfTempSelectedIdx, and in
 * btnNew.CommandArgument, which holds "addnew" while a new scheduler is being entered. Static page
 * methods give client script category lists and save row order, and a FlexCel export streams a
 * template's column layout as an .xls download.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.Adapter;
using System.IO;
using System.Data.OleDb;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using System.Drawing;
using System.Text;
using FlexCel.AspNet;
using Lorrerex.eSolution.ePayroll.CategoryService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class New_Template : EPayrollBasePage
    {
        /// <summary>
        /// Shared service client field. LoadPHeader, SaveSchedularHeader and btnDelete_Click each
        /// assign a fresh client to it before use, and LoadPHeader sets it back to null in its
        /// finally block, so no method may rely on a value another method left here.
        /// </summary>
        PHeaderService.PHeaderBALClient pheaderBAL;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Makes gvPdetail's commands do full postbacks even inside the UpdatePanel. The Export
            // command writes a file download straight to the Response, and an asynchronous partial
            // postback cannot deliver one.
            ScriptManager.GetCurrent(Page).RegisterPostBackControl(gvPdetail);
            if (!IsPostBack)
            {
               
                // First-request setup. Each dropdown gets its blank item inserted after DataBind,
                // so the item sits at index 0 and survives the bind. Reset runs last because it
                // sets SelectedValue to "" on ddlSchedulerName, ddlTDTableName and ddlPLogic, and
                // that value must already exist in each list.
                BindImportTableName();
                ddlPLogic.DataSource = LoadPLogic();
                ddlPLogic.DataBind();
                DataTable dtPHeader = LoadPHeader();
                ddlSchedulerName.DataSource = dtPHeader;
                ddlSchedulerName.DataBind();
                LoadTHeaderUI();
                ddlPLogic.Items.Insert(0, new ListItem("", ""));
                ddlSchedulerName.Items.Insert(0, new ListItem("", ""));
                // Starting state: the scheduler is picked from the dropdown rather than typed.
                // Save, cancel and delete stay disabled until
                // ddlSchedulerName_SelectedIndexChanged or btnNew_Click enables them.
                txtSchedulerName.Visible = false;
                btnSave.Enabled = false;
                btnCacel.Enabled = false;
                btnDelete.Enabled = false;

                // The table dropdown stays disabled until LoadgvTDetail loads a template's detail
                // and enables it.
                ddlTDTableName.Enabled = false;
                this.MainTemplateDetailRow.Visible = false;
                Reset();
              

            }
            JqueryConfirmDialog(85);
            LoadValidationDialog(400, false);
            // Cleared on every request before any click handler runs. The "N" that btnNew_Click
            // writes is therefore sent only with the response to that click.
            hfNewChecking.Value = "";          
        }


        #region "Event Handling"

      
       

        protected void ddlTDTableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the column lists for the newly chosen table. It then disables every
            // gvTDetail row whose TDTableName differs, so only mappings for the chosen table stay
            // editable.
            LoadColumnsByTableName(ddlTDTableName.SelectedValue);
            DisabledRowByTableSelected();
            // Every handler registers this startup script under the fixed type and key "a". A
            // script with the same type and key is emitted only once per response, so
            // registrations repeated within one request do not run it twice.
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);            
        }
        protected void ddlTemplateAndConditionName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the blank item clears the condition editors and hfTCID. With hfTCID empty,
            // a later SaveTCondition sees TCID 0 and inserts a new condition instead of updating
            // one.
            if (this.ddlTemplateAndConditionName.SelectedValue == string.Empty)
            {
                this.txtNewTCName.Text = string.Empty;
                this.txtNewTCValue.Text = string.Empty;
                this.hfTCID.Value = string.Empty;
                return;
            }
            // The selected value is passed as the THID. The editors and hfTCID are filled from the
            // first condition row the service returns for it.
            TCondition TConditionObj = GetConditionByThID(Convert.ToInt32(this.ddlTemplateAndConditionName.SelectedValue));
            this.txtNewTCName.Text = TConditionObj.TCName;
            this.txtNewTCValue.Text = TConditionObj.Value;
            this.hfTCID.Value = TConditionObj.TCID.ToString();
        }

        protected void ddlSchedulerName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Hidden first. LoadSchedulerDetail shows it again when the first template's name
                // contains DYNAMIC.
                btnGenerateColumn.Visible = false;
                if (ddlSchedulerName.SelectedValue != string.Empty)
                {
                   
                    // Non-blank values come from the PHeader rows bound by LoadPHeader. Loading
                    // one fills the header fields and gvPdetail, and loads the first template's
                    // detail into gvTDetail.
                    LoadSchedulerDetail(Convert.ToInt32(ddlSchedulerName.SelectedValue));
                    btnAddNewTempl.Enabled = true;
                    btnSave.Enabled = true;
                    btnCacel.Enabled = true;
                    btnDelete.Enabled = true;
                    btnNew.Enabled = true;
                    btnAddNewTempl.Attributes.Add("class", "add-new");       

                    // 1-based index of the selected gvPdetail row, numbered like RowCommand's
                    // index + 1. "1" matches LoadSchedulerDetail marking the first row as
                    // selected.
                    hfTempSelectedIdx.Value = "1";
                    ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);  
                }
                else
                {
                    // Choosing the blank item leaves edit mode. Reset clears every field and grid,
                    // and the buttons that need a scheduler are disabled.
                    Reset();
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    btnCacel.Enabled = false;
                    btnAddNewTempl.Enabled = false;
                    ddlTDTableName.Enabled = false;
                    btnGenerateColumn.Visible = false;     
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), false);
            }
           
        }

       
        protected void gvPdetail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
           
            try
            {
                 // Reads the row's IDs from hidden inputs in its first cell. A row that was added
                 // but never saved can hold empty values, and these become 0, so RemoveTemplate
                 // skips the PDetail delete for it.
                 GridViewRow gv = gvPdetail.Rows[e.RowIndex];

                string strPDID = (gv.Cells[0].FindControl("hidPDID") as HtmlInputHidden).Value;
                string strTCID = (gv.Cells[0].FindControl("hidTCID") as HtmlInputHidden).Value;
                string strTHID = (gv.Cells[0].FindControl("hidTHID") as HtmlInputHidden).Value;
              
                int intPDID = strPDID == string.Empty ? 0 : Convert.ToInt32(strPDID);
                int intTCID =strTCID == string.Empty ? 0 : Convert.ToInt32(strTCID);
                int intTHID = strTHID == string.Empty ? 0 : Convert.ToInt32(strTHID);

                //Delete:Make sure the template is not being used by others
                RemoveTemplate(intTCID , intPDID , intTHID );

                // Reloads from the server instead of editing the grid in place, with THID 0 so the
                // first remaining template is shown. RemoveTemplate catches and reports its own
                // errors, so this reload and the success message still follow when one of its
                // service calls failed. An empty ddlSchedulerName makes Convert.ToInt32 throw, and
                // the catch below reports it.
                if (Page.IsValid)
                {
                    //AFter select row, You cannot insert new template, so I reloaded the page.
                    reloadPage(Convert.ToInt32(ddlSchedulerName.SelectedValue),0);
                    // Rebinds the template dropdown because RemoveTemplate may have deleted a
                    // THeader that was listed there.
                    LoadTHeaderUI();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), false);
            }
        }
        protected void gvPdetail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // For these commands CommandArgument carries the grid row index. The row's THID is in
            // a hidden input in cell 0 and its name in the text box in cell 2.
            int intIndex = Convert.ToInt32(e.CommandArgument);
         
            GridViewRow gv = gvPdetail.Rows[intIndex];
           
            string strTHID = (gv.Cells[0].FindControl("hidTHID") as HtmlInputHidden).Value;

            string strTHName = (gv.Cells[2].FindControl("txtThName") as TextBox).Text;


            if (e.CommandName == "Select")
            {
                // Select makes this row the current template. Later handlers (save, export,
                // generate, add row) read hfLatestTHID and hfLatestTHName to know which template
                // is being edited.
                MainTemplateDetailRow.Visible = true;
                hfLatestTHID.Value = strTHID;
                hfLatestTHName.Value = strTHName;
                // Stored 1-based: CommandArgument "0" (the first row) becomes "1", the same
                // numbering that reloadPage and btnAddNewTempl_Click use.
                hfTempSelectedIdx.Value = (Convert.ToInt32(e.CommandArgument) + 1).ToString();
                LoadgvTDetail(Convert.ToInt32(strTHID)); 
                // Case-insensitive substring test. A name such as "Dynamic Allowance" shows the
                // generate button and "Monthly" hides it. btnGenerateColumn_Click repeats the same
                // test before it acts.
                if (strTHName.ToUpper().Trim().Contains("DYNAMIC"))
                {
                    btnGenerateColumn.Visible = true;
                }
                else
                {
                    btnGenerateColumn.Visible = false;
                }
            }
            else if(e.CommandName == "Export")
            {
                // Export needs the same two hidden fields: ExportToExcel loads columns by
                // hfLatestTHID, and SaveExcel names the file after hfLatestTHName.
                hfLatestTHID.Value = strTHID;
                hfLatestTHName.Value = strTHName;
                ExportToExcel();
            }
            
        }
        protected void btnRowDelete_Click(object sender, EventArgs e)
        {
           
            // Deletes one TDetail row by the TDID held in hfDeleteRowID, then reloads gvTDetail
            // for the current template so the grid shows what is left on the server.
            TDetailService.TDetailBALClient tDalTemp = new TDetailService.TDetailBALClient();

            TDetail tDetail = new TDetail();
            AccessToken accessToken = GetAccessToken();
            try
            {
                // Convert.ToInt32 throws on an empty or non-numeric value. The catch turns that
                // into an error message and nothing is deleted.
                tDetail.TDID = Convert.ToInt32(this.hfDeleteRowID.Value);
                tDalTemp.Delete(tDetail, accessToken);
                LoadgvTDetail(Convert.ToInt32(hfLatestTHID.Value));
             
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);  
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
            // Runs after success or failure. It ends add-new mode, so the next SaveSchedularHeader
            // takes the name from ddlSchedulerName rather than from txtSchedulerName.
            btnNew.CommandArgument = string.Empty;
        }

        protected void btnLoadGridviewDetail_Click(object sender, EventArgs e)
        {
            // Reloads only when a saved scheduler is selected. hfLatestTHID must then hold a
            // number, because this handler has no catch around the conversion.
            if (ddlSchedulerName.SelectedValue != string.Empty)
            {
                LoadgvTDetail(Convert.ToInt32(hfLatestTHID.Value));
            }
           
        }
        protected void btnAddNewSchedularLogic_Click(object sender, EventArgs e)
        {
            try
            {
                // Rebuilds gvPdetail from what is on screen, because a GridView does not keep its
                // DataSource across postbacks. Each row's hidden IDs, edited text and checkboxes
                // are copied into a fresh table, one blank row is appended, and the whole table is
                // rebound.
                DataTable EmptyTable = CreateEmptyRow();
                DataRow item;
                //Existing Data
                foreach (GridViewRow item1 in gvPdetail.Rows)
                {
                    item = EmptyTable.NewRow();

                    string strPDID = (item1.FindControl("hidPDID") as HtmlInputHidden).Value;
                    string strTCID = (item1.FindControl("hidTCID") as HtmlInputHidden).Value;
                    string strTHID = (item1.FindControl("hidTHID") as HtmlInputHidden).Value;

                    item["PDID"] = strPDID != String.Empty ? Convert.ToInt32(strPDID) : 0;
                    item["TCID"] = strTCID != String.Empty ? Convert.ToInt32(strTCID) : 0;
                    item["THID"] = strTHID != String.Empty ? Convert.ToInt32(strTHID) : 0;
                    item["THNAME"] = (item1.FindControl("txtThName") as TextBox).Text.Trim();
                    item["TCNAME"] = (item1.FindControl("txtTcName") as TextBox).Text.Trim();
                    item["PDEXTERNALTABLENAME"] = (item1.FindControl("txtPDExternalTableName") as TextBox).Text.Trim();
                    item["PDRUN"] = (item1.FindControl("chkPDRun") as CheckBox).Checked;
                    item["PDAUTOMATED"] = (item1.FindControl("chkPDAutomated") as CheckBox).Checked;

                    EmptyTable.Rows.Add(item);
                }
                //New Data
                item = EmptyTable.NewRow();

                // Zero IDs mark the appended row as unsaved. On btnSave_Click a PDID of 0 makes
                // SaveSchedularDetail insert a new PDetail.
                item["PDID"] = 0;
                item["TCID"] = 0;
                item["THID"] = 0;
                item["THNAME"] = "";
                item["TCNAME"] = "";
                item["PDEXTERNALTABLENAME"] = "";
                item["PDRUN"] = false;
                item["PDAUTOMATED"] = false;
                
                EmptyTable.Rows.Add(item);
                //Binding Data
                gvPdetail.DataSource = EmptyTable;
                gvPdetail.DataBind();
              
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
        }
      
        protected void gvColumnPopup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItemIndex is -1 for header, footer and other non-data rows, so only data rows
            // get the hover highlight script.
            if (e.Row.DataItemIndex != -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=style.backgroundColor;style.cursor='pointer';style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "style.backgroundColor=currentcolor");
            }
        }
        protected void btnGenerateColumn_Click(object sender, EventArgs e)
        {
            try
            {
                Lorrerex.eSolution.ePayroll.TDetailService.TDetailBALClient tDetailBalClient = new TDetailService.TDetailBALClient();
                // Both guards need a template chosen by gvPdetail's Select command,
                // btnAddNewTempl_Click or LoadSchedulerDetail, which are what set hfLatestTHName.
                if (hfLatestTHName.Value == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please Select Template Header First.", false);
                    return;
                }
                if(!hfLatestTHName.Value.ToUpper().Trim().Contains("DYNAMIC"))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Generate column is only for dynamic import allowance.", false);
                    return;
                }

                Period PeriodObj = new Period();
                // The year comes from the LoginToken object stored in session. The template to
                // generate is the current hfLatestTHID.
                PeriodObj.Year = (((Lorrerex.WebUtil.LoginToken)Context.Session["LoginToken"]).Year);
                THeader THeaderobj = new THeader();
                THeaderobj.THID = Convert.ToInt32(hfLatestTHID.Value);
                AccessToken accessToken = GetAccessToken();

                // This only asks the service to generate columns and does not rebind gvTDetail.
                // The generated rows show up once the template's detail is loaded again, for
                // example by selecting the row.
                tDetailBalClient.GenerateDynamicTemplate(THeaderobj, PeriodObj,accessToken);
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Columns Generated.", false);
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);  
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), false);
            }
        }
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Switches to add-new mode, in which the name is typed into txtSchedulerName instead
            // of being chosen. CommandArgument "addnew" tells SaveSchedularHeader to use that text
            // and btnSave_Click to report Save instead of Update.
            hfNewChecking.Value = "N";
            ddlSchedulerName.Visible = false;
            txtSchedulerName.Visible = true;
            txtSchedulerName.Text=string.Empty;

             // Reset runs before CommandArgument is set and puts ddlSchedulerName on its blank
             // item. The save that follows therefore sees PHID 0 and inserts a new PHeader.
             Reset();
            btnNew.CommandArgument = "addnew";

            btnNew.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCacel.Enabled = true;
            txtSchedulerName.Focus();

            MainTemplateDetailRow.Visible = false;
            // A new scheduler starts with Run checked.
            chkRun.Checked = true;
            btnDelete.Enabled = true;

            // Templates can be added before the scheduler itself is saved. btnAddNewTempl_Click
            // only builds the grid rows, and btnSave_Click later writes the PDetail links with the
            // new PHID.
            btnAddNewTempl.Attributes.Add("class", "add-new");
            btnAddNewTempl.Enabled = true;

        }

        protected void reloadPage(int PHID ,int THID)
        {
            // Returns to pick-from-list mode and rebinds the scheduler list, so a newly inserted
            // PHeader appears and can be selected by value.
            txtSchedulerName.Visible = false;
            ddlSchedulerName.Visible = true;
            ddlSchedulerName.DataSource = LoadPHeader();
            ddlSchedulerName.DataBind();
            ddlSchedulerName.Items.Insert(0, new ListItem("", ""));

            // A nonzero PHID reselects that scheduler and loads its header fields, its template
            // rows and the first template's detail. A PHID of 0 clears everything through Reset.
            if (PHID != 0)
            {
                ddlSchedulerName.SelectedValue = PHID.ToString();
                LoadSchedulerDetail(PHID);
            }
            else
            {
                Reset();
            }

            // A nonzero THID then replaces the first template's detail with that template's. For
            // example, reloadPage(5, 12) shows scheduler 5 with template 12's columns. In that
            // case hfTempSelectedIdx keeps its posted value.
            if (THID != 0)
            {
                LoadgvTDetail(THID);
            }
            else
            {
                hfTempSelectedIdx.Value = "1";
                
            }
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);

        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                #region save PHeader then Save PDetail
                    // The header is saved first because every PDetail needs its PHID. For a new
                    // scheduler, the Insert call writes the new PHID back through its ref
                    // argument.
                    int PHID = SaveSchedularHeader();

                    foreach (GridViewRow gvr in gvPdetail.Rows)
                    {
                    //No proper way to get the existing template inside the gridview all have to be hardcoded.Dumb way
                        string strPDID = (gvr.FindControl("hidPDID") as HtmlInputHidden).Value;
                        // SaveTCondition takes its name, value and TCID only from hfNewTCName,
                        // hfNewTCValue and hfTCID. Each row's values are copied into those hidden
                        // fields just before the call, overwriting whatever they held before.
                        string strTCID = (gvr.FindControl("hidTCID") as HtmlInputHidden).Value;
                        string strTHID = (gvr.FindControl("hidTHID") as HtmlInputHidden).Value;
                        hfNewTCName.Value = (gvr.FindControl("txtTcName") as TextBox).Text;
                        hfNewTCValue.Value = (gvr.FindControl("txtTcValue") as TextBox).Text;
                        hfTCID.Value = strTCID;
                    //Step1 : Save TCondition
                        int TCID = SaveTCondition(Convert.ToInt32(strTHID));
                    //Step 2 : Save PDetail
                        int intPDID = strPDID == string.Empty ? 0 : Convert.ToInt32(strPDID);
                        // The row's PDID decides insert or update in SaveSchedularDetail, and an
                        // empty PDID or 0 inserts a new link (for example, a row added by
                        // btnAddNewTempl_Click). The TCID used is the one SaveTCondition just
                        // returned, which is a newly inserted ID when hfTCID was empty.
                        int intTCID = TCID;
                        string strSheetName = (gvr.FindControl("txtPDExternalTableName") as TextBox).Text.Trim();
                        bool isRun = (gvr.FindControl("chkPDRun") as CheckBox).Checked;
                        bool isAuto = (gvr.FindControl("chkPDAutomated") as CheckBox).Checked;

                        SaveSchedularDetail(PHID, intPDID, intTCID, strSheetName, isRun, isAuto);
                    }

                    //Save Template 
                    if (gvTDetail.Rows.Count > 0 && hfLatestTHID.Value != "")
                    {
                        // Only the template currently shown in gvTDetail (hfLatestTHID) has its
                        // detail rows written. The other templates' detail rows are left as they
                        // are.
                        SaveTemplateDetail(Convert.ToInt32(hfLatestTHID.Value));
                    }
                #endregion

                if (Page.IsValid)
                {
                    // CommandArgument is still "addnew" only when this save follows btnNew_Click,
                    // so the message says Save for a new scheduler and Update otherwise.
                    if (btnNew.CommandArgument == "addnew")
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                    //After Insert ,reload and selected the current row
                    
                    reloadPage(PHID , hfLatestTHID.Value == "" ? 0 : Convert.ToInt32(hfLatestTHID.Value) );
                }
            }
            catch (Exception ex)
            { 
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false); 
            }
            // Cleared whether or not the save succeeded, which ends add-new mode after one save
            // attempt.
            btnNew.CommandArgument = string.Empty;
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            AccessToken accessToken = GetAccessToken();
            try
            {

                // Needs a saved scheduler: an empty ddlSchedulerName makes Convert.ToInt32 throw
                // FormatException before anything is deleted.
                pheaderBAL = new Lorrerex.eSolution.ePayroll.PHeaderService.PHeaderBALClient();
                PDetailService.PDetailBALClient pdBAL = new Lorrerex.eSolution.ePayroll.PDetailService.PDetailBALClient();
                THeaderService.THeaderBALClient thBal = new Lorrerex.eSolution.ePayroll.THeaderService.THeaderBALClient();

                PHeader pheaderObj = new PHeader();
                pheaderObj.PHID = Convert.ToInt32(ddlSchedulerName.SelectedValue);

                //Checking and delete template if the template is not being used by the other template
                foreach (GridViewRow item in gvPdetail.Rows)
                {
                    // Each row's hidden THID must be numeric. An empty one makes Convert.ToInt32
                    // throw, and the whole delete stops in the catch.
                    string strPDID = (item.FindControl("hidPDID") as HtmlInputHidden).Value;
                    string strTHID = (item.FindControl("hidTHID") as HtmlInputHidden).Value;
                    THeader thObj = new THeader();
                    thObj.THID = Convert.ToInt32(strTHID);

                    PDetailService.PDetailBALClient pdetailBal = new Lorrerex.eSolution.ePayroll.PDetailService.PDetailBALClient();
                    System.Data.DataTable dtPHeader = pdetailBal.LoadAllByTHeaderID(thObj, accessToken).Tables["Template"];
                    // The shared-template check runs before the PHeader delete, while this
                    // scheduler's own PDetail rows still exist. For example, one returned row with
                    // PDID 7 for a grid row whose PDID is 7 means nothing else uses the THeader,
                    // so it is deleted. Two or more rows mean another scheduler uses it, and it is
                    // kept.
                    if (dtPHeader.Rows.Count == 1 && dtPHeader.Rows[0]["PDID"].ToString() == strPDID.ToString())
                    {
                        
                        thBal.Delete(thObj, accessToken);

                    }
                    
                }

                ///Delete  PHID , PDID and Delete PHeader Table

                pheaderBAL.Delete(pheaderObj, accessToken);
                // On success both lists are rebound, so the deleted scheduler and any deleted
                // templates disappear from ddlSchedulerName and ddlTemplateAndConditionName.
                if (Page.IsValid)
                {
                    ddlSchedulerName.DataSource = LoadPHeader();
                    ddlSchedulerName.DataBind();
                    ddlSchedulerName.Items.Insert(0, new ListItem("", ""));
                    LoadTHeaderUI();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                }
                // Reset and the button states run even when Page.IsValid is false, returning the
                // page to its no-selection state.
                Reset();
                btnNew.Enabled = true;
                btnSave.Enabled = false;
                btnDelete.Enabled = false;
                btnCacel.Enabled = false;
            }

            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
        }
        protected void clearTemplateDetail()
        {
            // Hides the detail area. Binding null empties gvTDetail and gvColumns.
            this.MainTemplateDetailRow.Visible = false;
            gvTDetail.DataSource = null;
            gvTDetail.DataBind(); gvColumns.DataSource = null;
            gvColumns.DataBind(); 
        }
        protected void btnCacel_Click(object sender, EventArgs e)
        {
            // Abandons add-new mode or the current selection. Reset clears the fields, the
            // dropdown returns in place of the name box, and clearing CommandArgument ends add-new
            // mode.
            Reset();
            ddlSchedulerName.Visible = true;
            txtSchedulerName.Visible = false;
            
            btnCacel.Enabled = false;
            btnDelete.Enabled = false;
            btnSave.Enabled = false;
            btnNew.Enabled = true;

            btnNew.CommandArgument = string.Empty;
            clearTemplateDetail();
             
            
        }
        protected void gvColumns_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Same hover script as gvColumnPopup, applied to data rows only.
            if (e.Row.DataItemIndex != -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=style.backgroundColor;style.cursor='pointer';style.backgroundColor='#F6F6F3'");
                e.Row.Attributes.Add("onmouseout", "style.backgroundColor=currentcolor");

            }
        }

        protected void btnAddNewRow_Click(object sender, EventArgs e)
        {

            AccessToken accessToken = GetAccessToken();
            CategoryService.CategoryBALClient categBAl = new CategoryBALClient();
            // Rebuilds gvTDetail from its current rows, since the grid does not keep a data source
            // between postbacks. One new TDetail row built from hfColumnName, hfDataType and
            // hfDataLength is then appended, and its TDID of 0 makes SaveTemplateDetail insert it.
            DataTable emptyTable = GridToDataTableDetail();
            DataRow item = emptyTable.NewRow();
            // The new row takes the table currently chosen in ddlTDTableName, so
            // DisabledRowByTableSelected at the end leaves it enabled.
            item["TDTableName"] = ddlTDTableName.SelectedValue;
            item["TDColumnType"] = this.hfDataType.Value;
            item["TDID"] = 0;
            item["TDColumnName"] = hfColumnName.Value;
            item["TDMappingType"] = string.Empty;
            item["TDFormat"] = string.Empty;
            item["TDFormula"] = string.Empty;
            // An empty hfDataLength stores length 0. The external column name starts out equal to
            // the column name.
            item["TDLength"] = this.hfDataLength.Value==string.Empty ? 0 : Convert.ToInt32(hfDataLength.Value);
            item["TDExternalColumnName"] = hfColumnName.Value;
            emptyTable.Rows.Add(item);

            gvTDetail.DataSource = emptyTable;
            gvTDetail.DataBind();

            // DataBind regenerates every row's controls from the table. The mapping text and
            // date-format controls therefore have to be rebuilt here, just as LoadgvTDetail does
            // after its own bind.
            string strTableName = string.Empty;
            if (emptyTable != null && emptyTable.Rows.Count > 0)
            {
                // Only the first row's table name decides whether the extra lookup tables are
                // loaded.
                strTableName = emptyTable.Rows[0]["TDTableName"].ToString().Trim();
            }
            DataTable dDynamic= new DataTable();
            DataTable dTC = new DataTable();
            DataTable dTable = categBAl.Load(accessToken).Tables[0];
            // For a scheduler whose displayed name contains DYNAMIC and a table name containing
            // TABLE_REF, the selected table's column list and the time-card categories are also
            // loaded, so GetTextByValueFromMappingCode can choose between them.
            if (ddlSchedulerName.SelectedItem.Text.ToUpper().Contains("DYNAMIC") && strTableName.ToUpper().Contains("TABLE_REF"))
            {
                Lorrerex.eSolution.ePayroll.SQLService.SQLBALClient sqlBal = new SQLService.SQLBALClient();
                dDynamic = sqlBal.LoadColumn(ddlTDTableName.SelectedItem.Text, accessToken).Tables[0];
                dTC = categBAl.LoadTimeCard(accessToken).Tables[0];
            }

            // strTC stays empty in this loop and is passed as the table name.
            // GetTextByValueFromMappingCode therefore never takes its dynamic branch here and
            // resolves every mapping against the category table dTable.
            string strTC = string.Empty;
            //Binding mapping type textbox (step1:textbox mapping id) //Binding Date format
            for (int i = 0; i < gvTDetail.Rows.Count; i++)
            {
                //Template Header Name and Table
                string strIDAuto = ((HiddenField)(gvTDetail.Rows[i].FindControl("hiddenAutoID"))).Value;

                string strColumnType = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumType"))).Text;

                string strMappingID = ((TextBox)(gvTDetail.Rows[i].FindControl("txtMappingID"))).Text;
                string strColumnName = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumnName"))).Text;

                // Date columns show a format dropdown. The stored format has '/' turned into '-',
                // so dd/MM/yyyy becomes dd-MM-yyyy. If the dropdown lists that value it is
                // selected and the free-text box is hidden; otherwise the dropdown falls to its ""
                // item and the text box stays visible.
                if (strColumnType.ToLower().Contains("datetime"))
                {
                    TextBox txtTDFormat = (TextBox)(gvTDetail.Rows[i].FindControl("txtTDFormat"));
                    DropDownList ddlDateFormat = (DropDownList)(gvTDetail.Rows[i].FindControl("dllDateFormat"));

                    if (txtTDFormat.Text != string.Empty)
                    {
                        txtTDFormat.Text = txtTDFormat.Text.Trim().Replace('/', '-');
                    }

                    ddlDateFormat.Visible = true;
                    if (ddlDateFormat.Items.FindByValue(txtTDFormat.Text.Trim()) != null)
                    {
                        ddlDateFormat.SelectedValue = txtTDFormat.Text.Trim();
                        txtTDFormat.Visible = false;
                    }
                    else
                    {
                        ddlDateFormat.SelectedValue = "";
                    }

                }
                // A mapping ID that is empty or "0" means no mapping. The display text is cleared
                // and the ID is normalised to "0", which SaveTemplateDetail can parse.
                if (strMappingID == string.Empty || strMappingID == "0" || strMappingID == string.Empty)
                {
                    ((TextBox)(gvTDetail.Rows[i].FindControl("txtMapping"))).Text = string.Empty;
                    ((TextBox)(gvTDetail.Rows[i].FindControl("txtMappingID"))).Text = "0"; 
                }
                else
                {
                    // The lookup returns "0" when no category row matches, and that is shown as a
                    // blank mapping.
                    string strMapping = GetTextByValueFromMappingCode(dTable, dDynamic, dTC, strTC, strColumnName, ddlSchedulerName.SelectedItem.Text , strMappingID);
                    if (strMapping == "0")
                    {
                        ((TextBox)(gvTDetail.Rows[i].FindControl("txtMapping"))).Text = string.Empty;
                    }
                    else
                    {
                        ((TextBox)(gvTDetail.Rows[i].FindControl("txtMapping"))).Text = strMapping;
                    }
                }


                // Rows with TDID 0, such as the one just added, are tinted light blue, which sets
                // unsaved rows apart from saved ones.
                if (strIDAuto == "0")
                {
                    gvTDetail.Rows[i].BackColor = Color.LightBlue;
                }
                // Unlike LoadgvTDetail, this rebuild adds the nodrag and nodrop CSS classes to
                // every row.
                gvTDetail.Rows[i].Attributes.Add("class", "nodrag nodrop");
            }
            DisabledRowByTableSelected();
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);  
        }
        protected void btnAddNewTempl_Click(object sender, EventArgs e)
        {
            try
            {
                int nTHID, nTCID;
                string nPDID;

                // hfNewOrExistingTempl chooses the path. On "new", a THeader named
                // hfNewTemplateName is inserted, and SaveTemplateHeader copies the TCID it gets
                // back into hfTCID, so SaveTCondition updates that condition when the TCID is
                // positive and inserts one otherwise. A new template has no PDetail yet, so PDID
                // is "0".
                if (hfNewOrExistingTempl.Value == "new")
                {
                    
                    nTHID = SaveTemplateHeader();
                    //Add  new Template condition row with new thid. because new template will be created
                    nTCID = SaveTCondition(nTHID);
                    nPDID = "0";
                }
                else
                {
                    // An existing template is refused when any gvPdetail row already holds its
                    // THID. The check parses every row's hidden THID, so an empty one throws, and
                    // the catch reports it.
                    nTHID = Convert.ToInt32(hfExistingTemplId.Value);
                    //Checking for duplicate template
                    foreach (GridViewRow row in gvPdetail.Rows)
                    {
                        if (Convert.ToInt32(((HtmlInputHidden)(row.FindControl("hidTHID") as HtmlInputHidden)).Value) == nTHID)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Duplicate Template are not allowed.", false);
                            return;
                        }
                    
                    }


                    // The condition is saved from the current hidden fields, then read back by
                    // THID to get its TCID. The PDID of a PDetail already using that TCID is then
                    // looked up; finding none gives "0", so btnSave_Click will insert the link.
                    SaveTCondition(nTHID);
                    nTCID = Convert.ToInt32(GetConditionByThID(nTHID).TCID);
                    nPDID = getPDetailID(nTHID, nTCID);
                    nPDID = nPDID != string.Empty ? nPDID : "0";
                }

                #region Add newly selected template incase exist and populate in Gridview
                // Same rebuild as btnAddNewSchedularLogic_Click, except that this one also copies
                // each row's condition text into the Condition column.
                DataTable EmptyTable = CreateEmptyRow();

                DataRow item;

                foreach (GridViewRow item1 in gvPdetail.Rows)
                {
                    item = EmptyTable.NewRow();

                    string strPDID = (item1.FindControl("hidPDID") as HtmlInputHidden).Value;
                    string strTCID = (item1.FindControl("hidTCID") as HtmlInputHidden).Value;
                    string strTHID = (item1.FindControl("hidTHID") as HtmlInputHidden).Value;

                    item["PDID"] = strPDID != String.Empty ? Convert.ToInt32(strPDID) : 0;
                    item["TCID"] = strTCID != String.Empty ? Convert.ToInt32(strTCID) : 0;
                    item["THID"] = strTHID != String.Empty ? Convert.ToInt32(strTHID) : 0;
                    item["THNAME"] = (item1.FindControl("txtThName") as TextBox).Text.Trim();
                    item["TCNAME"] = (item1.FindControl("txtTcName") as TextBox).Text.Trim();
                    item["Condition"] = (item1.FindControl("txtTcValue") as TextBox).Text.Trim();
                    item["PDEXTERNALTABLENAME"] = (item1.FindControl("txtPDExternalTableName") as TextBox).Text.Trim();
                    item["PDRUN"] = (item1.FindControl("chkPDRun") as CheckBox).Checked;
                    item["PDAUTOMATED"] = (item1.FindControl("chkPDAutomated") as CheckBox).Checked;

                    EmptyTable.Rows.Add(item);
                }

                item = EmptyTable.NewRow();

                // The appended row takes the IDs worked out above and the names from
                // hfNewTemplateName, hfNewTCName and hfNewTCValue. The values are strings, and the
                // int columns convert them, so "0" becomes 0.
                item["PDID"] = nPDID;
                item["TCID"] = nTCID.ToString();
                item["THID"] = nTHID.ToString();
                item["THNAME"] = hfNewTemplateName.Value;
                item["TCNAME"] = hfNewTCName.Value;
                item["Condition"] = hfNewTCValue.Value;
                item["PDEXTERNALTABLENAME"] = "";
                item["PDRUN"] = false;
                item["PDAUTOMATED"] = false;

                EmptyTable.Rows.Add(item);
               
                gvPdetail.DataSource = EmptyTable;
                gvPdetail.DataBind();
                #endregion

                #region Auto load the newly inserted/selected template into grid view

                // The appended row is the last one, so it is selected at once, as the Select
                // command would do. Its THID and name become the current template and its detail
                // is loaded.
                MainTemplateDetailRow.Visible = true;

                int intIndex = gvPdetail.Rows.Count - 1;

                GridViewRow gv = gvPdetail.Rows[intIndex];

                string strSelectedTHID = (gv.Cells[0].FindControl("hidTHID") as HtmlInputHidden).Value;
                string strSelectedTHName = (gv.Cells[2].FindControl("txtThName") as TextBox).Text;

                hfLatestTHID.Value = strSelectedTHID;
                hfLatestTHName.Value = strSelectedTHName;

                LoadgvTDetail(Convert.ToInt32(strSelectedTHID));

                if (strSelectedTHName.ToUpper().Trim().Contains("DYNAMIC"))
                {
                    btnGenerateColumn.Visible = true;
                }
                else
                {
                    btnGenerateColumn.Visible = false;
                }

                //After Select the added row , clear the fields 
                if (hfNewOrExistingTempl.Value == "new")
                {
                    // For a brand-new template the table choice and column grid are cleared, since
                    // it has no detail rows yet. The template list is rebound so the new THeader
                    // can be picked later.
                    this.ddlTDTableName.SelectedValue = "";
                    gvColumns.DataSource = null;
                    gvColumns.DataBind();
                    LoadTHeaderUI();
                }
                this.ddlTemplateAndConditionName.SelectedValue = "";
                // 1-based index of the last row, for example "3" when the grid now has three rows.
                hfTempSelectedIdx.Value = gvPdetail.Rows.Count.ToString();
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);
                #endregion
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message.ToString(), false);
            }
        }

        #endregion




        #region "Methods" 
        private string GetTextByValueFromMappingCode(DataTable dTable, DataTable dDynamic, DataTable dTc, string tablename, string columnname, string templatename, string MappingID)
        {
            try
            {
                // Chooses the lookup table, which is normally dTable, the category list. For a
                // DYNAMIC template on a TABLE_REF table, a column name found in dDynamic's first
                // column (compared trimmed and upper-cased) keeps dTable, while one not found
                // switches to dTc. For example, a column absent from dDynamic is resolved against
                // the time-card list.
                if (templatename.ToUpper().Contains("DYNAMIC") && tablename.ToUpper().Contains("TABLE_REF"))
                {
                    bool bFound = false;
                
                    if(dDynamic != null)
                    {
                        for (int i = 0; i < dDynamic.Rows.Count; i++)
                        {
                            if (dDynamic.Rows[i][0].ToString().ToUpper().Trim() == columnname.ToUpper().ToString().Trim())
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }

                   
                    if (!bFound)
                    {
                        dTable = dTc;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Selects the row whose ID equals MappingID, quoted as a string literal in the filter,
            // and returns that row's second column. It returns "0" when the table is null or empty
            // or nothing matches, and callers treat "0" as no mapping.
            if (dTable != null && dTable.Rows.Count > 0)
            {
                DataRow[] foundCategory = dTable.Select("ID = '" + MappingID + "'");
                if (foundCategory.Length != 0)
                {
                    return foundCategory[0][1].ToString();
                }
            }
            return "0";
        }
        private void LoadSchedulerDetail(int PHID)
        {
            PHeaderService.PHeaderBALClient BALPheader = new PHeaderService.PHeaderBALClient();
            DataSet dss = new DataSet();
            DataTable dtPheader = new DataTable();
            AccessToken accessToken = GetAccessToken();

            // One call returns the scheduler's template rows. The header fields are read from the
            // first row, and the whole table is bound to gvPdetail.
            dss = BALPheader.loadScheduler(accessToken, PHID);

            if (dss != null && dss.Tables.Count > 0)
            {
                dtPheader = dss.Tables[0];
                if (dtPheader.Rows.Count > 0)
                {

                    string strPLID = dtPheader.Rows[0]["PLID"].ToString();
                    string strPHFileName = dtPheader.Rows[0]["PHFileName"].ToString();
                    bool isRun = Convert.ToBoolean(dtPheader.Rows[0]["PHRun"]);
                    bool isAutomated = Convert.ToBoolean(dtPheader.Rows[0]["PHAutomated"]);

                    // A PLID no longer listed in ddlPLogic falls back to the blank item instead of
                    // being assigned as an unknown SelectedValue.
                    ddlPLogic.SelectedValue = ddlPLogic.Items.FindByValue(strPLID) != null ? strPLID : "";
                    txtFileName.Text = strPHFileName;
                    chkRun.Checked = isRun;
                    chkAutoMated.Checked = isAutomated;

                    gvPdetail.DataSource = dtPheader;
                    gvPdetail.DataBind();
                    MainTemplateDetailRow.Visible = true;

                    // The first row is styled GridDefaultSelectedRow and its template's detail is
                    // loaded, which matches the hfTempSelectedIdx "1" set by
                    // ddlSchedulerName_SelectedIndexChanged.
                    gvPdetail.Rows[0].Attributes.Remove("class");
                    gvPdetail.Rows[0].Attributes.Add("class", "GridDefaultSelectedRow");

                    string strThColumnID = dtPheader.Rows[0]["THID"].ToString();
                    string strTHName = dtPheader.Rows[0]["THName"].ToString();
                    hfLatestTHID.Value = strThColumnID;
                    hfLatestTHName.Value = strTHName;
                    LoadgvTDetail(Convert.ToInt32(strThColumnID));

                    if (strTHName.ToUpper().Trim().Contains("DYNAMIC"))
                    {
                        btnGenerateColumn.Visible = true;
                    }
                    else
                    {
                        btnGenerateColumn.Visible = false;
                    }

                }
                else ///take cate of sp_deleteScheduler PHeader.PHID No logntger exist(from load exist templte dropdown)
                {
                    // A result with no rows empties gvPdetail and hides the detail area. A null
                    // DataSet, or one with no tables, leaves the page unchanged.
                    gvPdetail.DataSource = null;
                    gvPdetail.DataBind();
                    clearTemplateDetail();
                }
            }
        }

        protected DataTable LoadPLogic()
        {
            PLogicService.PLogicBALClient dBAL = new PLogicService.PLogicBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                // Returns the first table of the service result. The finally block only drops the
                // local client reference.
                dt = dBAL.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dBAL = null;
            }
            return dt;
        }
        private void LoadgvTDetail(int THID)
        {
            DataTable dt = new DataTable();
            THeader tHeader = new THeader();
            TDetailService.TDetailBALClient tDetailBalClient = new TDetailService.TDetailBALClient();
            AccessToken accessToken = GetAccessToken();

            try
            {
                tHeader.THID = THID;
               
                // Binds the template's TDetail rows, then post-processes each bound row: the
                // column names are locked, mapping IDs become display text, and date columns get
                // their format dropdown.
                dt = tDetailBalClient.LoadbyTHeader(tHeader, accessToken).Tables[0];
                gvTDetail.DataSource = dt;
                gvTDetail.DataBind();

                string strTableName = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    strTableName = dt.Rows[0]["TDTableName"].ToString().Trim();
                }
                DataTable dDynamic = new DataTable();
                DataTable dTC = new DataTable();
                CategoryBALClient categBAl = new CategoryBALClient();
                DataTable dTable = categBAl.Load(accessToken).Tables[0];
                // Same condition as in btnAddNewRow_Click. The dynamic column list and the
                // time-card categories are loaded only for a DYNAMIC scheduler on a TABLE_REF
                // table.
                if (ddlSchedulerName.SelectedItem.Text.ToUpper().Contains("DYNAMIC") && strTableName.ToUpper().Contains("TABLE_REF"))
                {
                    Lorrerex.eSolution.ePayroll.SQLService.SQLBALClient sqlBal = new SQLService.SQLBALClient();
                    dDynamic = sqlBal.LoadColumn(ddlTDTableName.SelectedItem.Text, accessToken).Tables[0];
                    dTC = categBAl.LoadTimeCard(accessToken).Tables[0];
                }

                string strTC = string.Empty;

                ddlTDTableName.Enabled = true;
                // The first row's TDTableName becomes the selected table. With no rows the name
                // stays empty and the dropdown falls back to its blank item.
                ddlTDTableName.SelectedValue = ddlTDTableName.Items.FindByValue(strTableName) != null ? strTableName : "";

                //Binding mapping type textbox (step1:textbox mapping id)
                if (gvTDetail.Rows.Count > 0)
                {


                    for (int i = 0; i < gvTDetail.Rows.Count; i++)
                    {
                        //Template Header Name and Table
                        string strTableName1 = gvTDetail.DataKeys[i].Values["TDTableName"].ToString().Trim();

                        string strColumnType = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumType"))).Text;

                        string strMappingID = ((TextBox)(gvTDetail.Rows[i].FindControl("txtMappingID"))).Text;
                        // After the name is read, the row's column-name box is locked with an HTML
                        // readonly attribute. Unlike the TextBox ReadOnly property, this still
                        // lets ASP.NET load the posted text, which SaveTemplateDetail reads.
                        string strColumnName = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumnName"))).Text;                        

                        //Lock for name until any parameter setting is there
                        ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumnName"))).Attributes.Add("readonly", "readonly");

                        // strTC takes each row's own table name, so GetTextByValueFromMappingCode
                        // can apply its dynamic branch row by row.
                        strTC = gvTDetail.DataKeys[i]["TDTableName"].ToString().Trim();

                        // As in btnAddNewRow_Click, an empty or "0" mapping ID is shown blank and
                        // normalised to "0". Any other ID is resolved to display text.
                        if (strMappingID == string.Empty || strMappingID == "0" || strMappingID == string.Empty)
                        {
                            ((TextBox)(gvTDetail.Rows[i].FindControl("txtMapping"))).Text = string.Empty;
                            ((TextBox)(gvTDetail.Rows[i].FindControl("txtMappingID"))).Text = "0";
                        }
                        else
                        {

                            ((TextBox)(gvTDetail.Rows[i].FindControl("txtMapping"))).Text = GetTextByValueFromMappingCode(dTable, dDynamic, dTC , strTC, strColumnName, ddlSchedulerName.SelectedItem.Text, strMappingID);
                        }

                        //Binding Date format
                        if (strColumnType.ToLower().Contains("datetime"))
                        {
                            TextBox txtTDFormat = (TextBox)(gvTDetail.Rows[i].FindControl("txtTDFormat"));
                            DropDownList ddlDateFormat = (DropDownList)(gvTDetail.Rows[i].FindControl("dllDateFormat"));
                            if (txtTDFormat.Text != string.Empty)
                            {
                                txtTDFormat.Text = txtTDFormat.Text.Trim().Replace('/', '-');
                            }

                            ddlDateFormat.Visible = true;
                            if (ddlDateFormat.Items.FindByValue(txtTDFormat.Text.Trim()) != null)
                            {
                                ddlDateFormat.SelectedValue = txtTDFormat.Text.Trim();
                                txtTDFormat.Visible = false;
                            }
                            else
                            {
                                ddlDateFormat.SelectedValue = "";
                            }
                        }
                    }
                    // Rows belonging to other tables are disabled, and the column grids are filled
                    // for the first row's table.
                    DisabledRowByTableSelected();
                    LoadColumnsByTableName(strTableName);
                }
                else
                {
                    // With no detail rows the column grid is emptied.
                    gvColumns.DataSource = null;
                    gvColumns.DataBind();
                }
                ddlTDTableName.Enabled = true;

            }//try
            catch (Exception ex)
            {
                // Service errors are shown in a message box rather than thrown, so callers such as
                // reloadPage and btnAddNewTempl_Click carry on after a failed load.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
            finally
            {
                dt = null;
                tHeader = null;
            }
        }

        private DataTable LoadImportTables()
        {
            BaseAdapter baseAdapter = new BaseAdapter();
            DataTable dt = new DataTable();
            // Builds the import-table list in memory with two string columns, table_name and
            // import_name. Which rows appear depends on EPayrollSession.Country, the user ID,
            // setup parameters and Customize_Company.
            DataColumn dc = new DataColumn("import_name", typeof(string));
            DataColumn dc1 = new DataColumn("table_name", typeof(string));
            dt.Columns.Add(dc);
            dt.Columns.Add(dc1);


            DataRow dr = dt.NewRow();
            dr = dt.NewRow();
            dr["table_name"] = "EMP_PROS";
            dr["import_name"] = "Career";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "CODE";
            dr["import_name"] = "Code";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "EMPLOYEE";
            dr["import_name"] = "Employee";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "EMPLOYMT";
            dr["import_name"] = "Employment";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "EMPMISC";
            dr["import_name"] = "Free Field";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "FAMILY";
            dr["import_name"] = "Family";
            dt.Rows.Add(dr);
            // Singapore sessions add four tables unconditionally, plus a Pay history entry that is
            // conditional.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                dr = dt.NewRow();
                dr["table_name"] = "IRDX8A";
                dr["import_name"] = "IRAS Appendix 8A";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["table_name"] = "APPD8B";
                dr["import_name"] = "Share Option (APP8B)";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["table_name"] = "IR8A_ADJ";
                dr["import_name"] = "IR8A Adjustment";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                // The row is created either way, but it is added only when the user ID (trimmed
                // and upper-cased) is one of the two listed, or when the setup parameter returns
                // "1". Otherwise it is discarded.
                if (EPayrollSession.sUserId.ToUpper().Trim()== "SUPPORT" || EPayrollSession.sUserId.ToUpper().Trim()== "TSDEV" || baseAdapter.LoadSetupParam("enable_payhis_import ", "ePayroll") == "1")
                {
                    dr["table_name"] = "P_HTRX";
                    dr["import_name"] = "Pay history";
                    dt.Rows.Add(dr);
                }

                dr = dt.NewRow();
                dr["table_name"] = "EMP_CLD";
                dr["import_name"] = "Working Calendar";
                dt.Rows.Add(dr);
            }

            dr = dt.NewRow();
            dr["table_name"] = "TABLE_REF";
            dr["import_name"] = "Payroll Import";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "EMP_ALW";
            dr["import_name"] = "Recurring Allowance/Deduction";
            dt.Rows.Add(dr);

            // Malaysia adds statutory info and pay history without further checks.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                dr = dt.NewRow();
                dr["table_name"] = "EMP_PAYITEM_MY";
                dr["import_name"] = "Statutory Info";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["table_name"] = "P_HTRX";
                dr["import_name"] = "Pay history";
                dt.Rows.Add(dr);
            }
            dr = dt.NewRow();
            dr["table_name"] = "PayGroupMaster";
            dr["import_name"] = "Pay Group Master";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "TABLE_REF_TEMP";
            dr["import_name"] = "Table Ref Temp";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "LEV_BEF_SCHEME";
            dr["import_name"] = "Leave/Benefit Scheme";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["table_name"] = "LEAV_TRX";
            dr["import_name"] = "Leave Transaction";
            dt.Rows.Add(dr);
            // Four leave and service tables are added only for one specific Customize_Company
            // value.
            if (EPayrollSession.Customize_Company=="LORREVEX")
            {
                dr = dt.NewRow();
                dr["table_name"] = "EMPLEAVE";
                dr["import_name"] = "Employee Leave";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["table_name"] = "EMP_LVTX";
                dr["import_name"] = "Employee Leave Transaction";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["table_name"] = "EMPSERV";
                dr["import_name"] = "Employee Transaction";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr["table_name"] = "TERMINATION";
                dr["import_name"] = "Termination";
                dt.Rows.Add(dr);
            }

            dr = dt.NewRow();
            dr["table_name"] = "ALLOWNCE";
            dr["import_name"] = "Allowance Code Master";
            dt.Rows.Add(dr);
            // Exchange rates are listed only when the currency setup parameter is MULTI.
            if (baseAdapter.LoadSetupParam("currency", "ePayroll") == "MULTI")
            { 
                dr = dt.NewRow();
                dr["table_name"] = "EXRATE"; 
                dr["import_name"] = "Exchange Rate";
                dt.Rows.Add(dr);
            }

            // For Malaysia with a non-empty MYImportTableList, everything above is dropped and the
            // list is rebuilt from comma-separated codes 1 to 17 in the given order. Codes are
            // matched exactly: "1,3" yields 1.Payroll Import then 3.Employee, an unknown code or a
            // spaced one such as " 3" adds nothing, and a repeated code adds a repeated row.
            if (EPayrollSession.Country == "MALAYSIA" && EPayrollSession.MYImportTableList != string.Empty)
            {
                // Clear removes the rows but keeps both columns for the rebuild.
                dt.Clear();
                string[] imTables = EPayrollSession.MYImportTableList.Split(',');
                for (int i = 0; i <= imTables.Length-1; i++)
                {
                    switch (imTables[i])
                    {
                        case "1":
                            dr = dt.NewRow();
                            dr["table_name"] = "TABLE_REF";
                            dr["import_name"] = "1.Payroll Import";
                            dt.Rows.Add(dr);
                            break;
                        case "2":
                            dr = dt.NewRow();
                            dr["table_name"] = "CODE";
                            dr["import_name"] = "2.Code";
                            dt.Rows.Add(dr);
                            break;
                        case "3":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMPLOYEE";
                            dr["import_name"] = "3.Employee";
                            dt.Rows.Add(dr);
                            break;
                        case "4":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMP_PROS";
                            dr["import_name"] = "4.Career";
                            dt.Rows.Add(dr);
                            break;
                        case "5":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMP_PAYITEM_MY";
                            dr["import_name"] = "5.Statutory Info";
                            dt.Rows.Add(dr);
                            break;
                        case "6":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMPLOYMT";
                            dr["import_name"] = "6.Employment";
                            dt.Rows.Add(dr);
                            break;
                        case "7":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMPMISC";
                            dr["import_name"] = "7.Free Field";
                            dt.Rows.Add(dr);
                            break;
                        case "8":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMP_ALW";
                            dr["import_name"] = "8.Recurring Allowance / Deduction";
                            dt.Rows.Add(dr);
                            break;
                        case "9":
                            dr = dt.NewRow();
                            dr["table_name"] = "ALLOWNCE";
                            dr["import_name"] = "9.Allowance Code Master";
                            dt.Rows.Add(dr);
                            break;
                        case "10":
                            dr = dt.NewRow();
                            dr["table_name"] = "FAMILY";
                            dr["import_name"] = "10.Family";
                            dt.Rows.Add(dr);
                           break;
                        case "11":
                            dr = dt.NewRow();
                            dr["table_name"] = "PayGroupMaster";
                            dr["import_name"] = "11.Pay Group Master";
                            dt.Rows.Add(dr);
                            break;
                        case "12":
                            dr = dt.NewRow();
                            dr["table_name"] = "TABLE_REF_TEMP";
                            dr["import_name"] = "12.Table Ref Temp";
                            dt.Rows.Add(dr);
                            break;
                        case "13":
                            dr = dt.NewRow();
                            dr["table_name"] = "LEAV_TRX";
                            dr["import_name"] = "13.Leave Transaction";
                            dt.Rows.Add(dr);
                            break;
                        case "14":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMP_TAXREF_MY";
                            dr["import_name"] = "14.TP1";
                            dt.Rows.Add(dr);
                            break;
                        case "15":
                            dr = dt.NewRow();
                            dr["table_name"] = "EMPTP2";
                            dr["import_name"] = "15.TP2";
                            dt.Rows.Add(dr);
                           break;
                        case "16":
                            dr = dt.NewRow();
                            dr["table_name"] = "TAXCAL_F";
                            dr["import_name"] = "16.TP3";
                            dt.Rows.Add(dr);
                            break;
                        case "17":
                            dr = dt.NewRow();
                            dr["table_name"] = "P_HTRX";
                            dr["import_name"] = "17.Pay History";
                            dt.Rows.Add(dr);
                            break;
                    }
                }
            }
            return dt;
        }

        protected DataTable LoadColumn(string TblName)
        {
            SQLService.SQLBALClient sqlBal = new SQLService.SQLBALClient();
            CodeBALClient codeBAl = new CodeBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                // Column metadata for the table from the SQL service, with column_name, data_type
                // and data_length fields.
                dt = sqlBal.LoadColumn(TblName, accessToken).Tables[0];
                // EMPLOYEE gets five extra VARCHAR columns of length 20 for country fields. The
                // list is then re-sorted by column_name so they fall into alphabetical place, and
                // ToTable copies the sorted view into a new table.
                if (TblName == "EMPLOYEE")
                {
                    DataRow dr = dt.NewRow();
                    dr["column_name"] = "ADDR_COUNTRY";
                    dr["data_type"] = "VARCHAR";
                    dr["data_length"] = 20;
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr["column_name"] = "OVERSEA_COUNTRY";
                    dr["data_type"] = "VARCHAR";
                    dr["data_length"] = 20;
                    dt.Rows.Add(dr);
                    
                    dr = dt.NewRow();
                    dr["column_name"] = "SPOUSE_COUNTRY";
                    dr["data_type"] = "VARCHAR";
                    dr["data_length"] = 20;
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr["column_name"] = "EMG_COUNTRY";
                    dr["data_type"] = "VARCHAR";
                    dr["data_length"] = 20;
                    dt.Rows.Add(dr);


                    dr = dt.NewRow();
                    dr["column_name"] = "EMG_COUNTRY2";
                    dr["data_type"] = "VARCHAR";
                    dr["data_length"] = 20;
                    dt.Rows.Add(dr);

                    DataView Dview = dt.DefaultView;
                    Dview.Sort = "column_name ASC";
                    dt = Dview.ToTable();
                }

                // codeshow is a computed column whose value always equals the first column of the
                // same row. The brackets let the expression accept whatever name that column has.
                dt.Columns.Add("codeshow").Expression = "[" + dt.Columns[0].ColumnName + "]";

                if (hfLatestTHName.Value.ToUpper().Contains("DYNAMIC") && TblName.ToUpper().Contains("TABLE_REF"))
                {
                    Period PeriodObj = new Period();
                    PeriodObj.Profile_code = EPayrollSession.sCompanyProfileCode;

                    PeriodObj.Year = (((Lorrerex.WebUtil.LoginToken)Context.Session["LoginToken"]).Year);

                    DataTable dt1 = new DataTable();

                    DataColumn dataColumn = new DataColumn("data_length", typeof(Int32));
                    dt1.Columns.Add(dataColumn);
                    dt1.Columns[2].DefaultValue = 0;

                    dt1.Columns[0].ColumnName = dt.Columns[0].ColumnName;
                    dt1.Columns[1].ColumnName = dt.Columns[3].ColumnName;
                    dt1.Columns[2].ColumnName = dt.Columns[1].ColumnName;
                    dt1.Columns[3].ColumnName = dt.Columns[2].ColumnName;

                    dt1.Merge(dt);

                    dt = dt1;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sqlBal = null;
            }
            return dt;
        }

        public string GetColumnName(int index)
        {
            // Converts a 0-based column index to spreadsheet letters. Below 26 it gives one letter
            // (0 → A, 25 → Z). From 26 a leading letter at position index/26 - 1 is added, so 26 →
            // AA, 27 → AB and 701 → ZZ. From 702 the leading position reaches 26, and indexing the
            // alphabet throws IndexOutOfRangeException.
            string result = "";
            if (index >= "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length) result += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[index / "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length - 1];
            result += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[index % "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length];
            return result;
        }

        private DataTable LoadPHeader()
        {

            // Uses the shared pheaderBAL field rather than a local and resets it to null in
            // finally, so no caller can expect it to stay set.
            pheaderBAL = new PHeaderService.PHeaderBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();
                
                dt = pheaderBAL.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {                
                pheaderBAL = null;
            }
            return dt;
        }

        private void LoadTHeaderUI()
        {
            DataTable dtTHeader = LoadTHeader();
            ddlTemplateAndConditionName.DataSource = dtTHeader;
            ddlTemplateAndConditionName.DataBind();
            // The blank first item is inserted after binding so the "" value used by
            // ddlTemplateAndConditionName_SelectedIndexChanged and btnAddNewTempl_Click exists.
            ddlTemplateAndConditionName.Items.Insert(0, new ListItem("",""));
        }
        private DataTable LoadTHeader()
        {
            THeaderService.THeaderBALClient THeaderBalClient = new THeaderService.THeaderBALClient();
            DataTable dt = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dt = THeaderBalClient.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                THeaderBalClient = null;
            }
            return dt;
        }
        protected void LoadColumnsByTableName(string TblName)
        {

            // The same column table feeds the visible column grid and the popup grid. LoadColumn
            // rethrows service errors to this method's caller.
            DataTable dt = LoadColumn(TblName);
            gvColumns.DataSource = dt;
            gvColumns.DataBind();
            gvColumnPopup.DataSource = dt;
            gvColumnPopup.DataBind();
        }

        public string getPDetailID(int PHID, int TCID)
        {
            AccessToken accessToken = GetAccessToken();
            PHeader pheaderObj = new PHeader();
            string strPDID=string.Empty;

            PDetailService.PDetailBALClient pdetailBal = new PDetailService.PDetailBALClient();
            DataSet dsPheader = pdetailBal.LoadbyPHeader(pheaderObj, accessToken);
            DataTable dtPHeader = new DataTable();
            if (dsPheader != null && dsPheader.Tables.Count > 0)
            {
                dtPHeader = dsPheader.Tables[0];
            }
            if (dtPHeader != null && dtPHeader.Rows.Count > 0)
            {

                // Keeps the PDID of the last row whose trimmed TCID text equals the given TCID (12
                // matches "12"). An empty string means no match, which btnAddNewTempl_Click turns
                // into "0".
                for (int i = 0; i < dtPHeader.Rows.Count; i++)
                {
                    if(dtPHeader.Rows[i]["TCID"].ToString().Trim() == TCID.ToString())
                    {
                        strPDID= dtPHeader.Rows[i]["PDID"].ToString().Trim();
                    }
                }

            }

            return strPDID;
        }


        public static TCondition GetConditionByThID(int HeaderID)
        {
            string strErrMsg = string.Empty;
            string strQuery = string.Empty;

            // Being static, it assembles its access token itself from the session values.
            AccessTokenDB accessToken = new AccessTokenDB();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;


            PDetailService.PDetailBALClient pdetailBAL = new PDetailService.PDetailBALClient();
            TCondition tCodition = new TCondition();

            DataSet ds = pdetailBAL.GetPlogicByTheader(HeaderID , accessToken);
            DataTable dt = new DataTable();
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            // Only the first row is used. With no rows, the returned TCondition keeps its fields
            // as constructed.
            if (dt != null && dt.Rows.Count > 0)
            {
                tCodition.TCName = dt.Rows[0]["TCNAME"].ToString().Trim();
                tCodition.TCID = Convert.ToInt32(dt.Rows[0]["TCID"]);
                tCodition.Value = dt.Rows[0]["Condition"].ToString().Trim();
            }
            return tCodition;
        }
        private void SaveTemplateDetail(int hID)
        {
            AccessToken accessToken = GetAccessToken();
            TDetailService.TDetailBALClient tDalObj = new TDetailService.TDetailBALClient();
            
            // Writes every gvTDetail row under template hID. Rows with a positive hiddenAutoID are
            // updated by that TDID, and rows with an empty or 0 value are inserted.
            for (int i = 0; i < gvTDetail.Rows.Count; i++)
            {
                TDetail TDetailobj = new TDetail();
               
                
                //Template Header Name and Table
                string strTableName = gvTDetail.DataKeys[i].Values["TDTableName"].ToString().Trim();
                string strIDAuto = ((HiddenField)(gvTDetail.Rows[i].FindControl("hiddenAutoID"))).Value;

                string strColumnName = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumnName"))).Text;
                string strColumnType = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumType"))).Text;
                string dataLenght = ((HiddenField)(gvTDetail.Rows[i].FindControl("hfDetailDataLength"))).Value;

                // An empty hidden length and an empty mapping ID default to "0", so the int
                // conversions below do not fail on blank values.
                if (dataLenght == string.Empty)
                {
                    dataLenght = "0";
                }


                string strMappID = ((TextBox)(gvTDetail.Rows[i].FindControl("txtMappingID"))).Text;

                if (strMappID == string.Empty)
                {
                    strMappID = "0";
                }

                string strDateFormat = string.Empty;
                // Date columns save the format chosen in the dropdown that LoadgvTDetail or
                // btnAddNewRow_Click showed. Other columns save the free text from txtTDFormat.
                if (strColumnType.ToLower().Contains("datetime"))
                {
                    strDateFormat = ((DropDownList)(gvTDetail.Rows[i].FindControl("dllDateFormat"))).SelectedValue;
                }
                else
                {
                    strDateFormat = ((TextBox)(gvTDetail.Rows[i].FindControl("txtTDFormat"))).Text;
                }
                string strFormula = ((TextBox)(gvTDetail.Rows[i].FindControl("txtTDFormula"))).Text;
                string strExternalColumn = ((TextBox)(gvTDetail.Rows[i].FindControl("txtTDExternalColumnName"))).Text;

                // int.Parse throws on a mapping ID that is not numeric, and the exception reaches
                // btnSave_Click's catch.
                TDetailobj.Category.ID = int.Parse(strMappID);
                TDetailobj.TDColumnType = strColumnType;
                TDetailobj.TDColumnName = strColumnName;
                TDetailobj.TDFormat = strDateFormat;
                TDetailobj.TDExternalColumnName = strExternalColumn;
                TDetailobj.TDFormula = strFormula;
                TDetailobj.TDLength = Convert.ToInt32(dataLenght);
                // A row whose table key is empty takes the table chosen in ddlTDTableName.
                TDetailobj.TDTableName = strTableName == string.Empty ? ddlTDTableName.SelectedValue : strTableName;
                TDetailobj.THeader.THID = hID;

                if (strIDAuto != string.Empty && (Convert.ToInt32(strIDAuto) > 0))
                {
                    TDetailobj.TDID = Convert.ToInt32(strIDAuto);
                    tDalObj.Update(TDetailobj, accessToken);
                }
                else
                {
                    tDalObj.Insert(ref TDetailobj, accessToken);
                }
            }
            ScriptManager.RegisterStartupScript(this.Page, GetType(), "a", "javascript:HighlightSelectedRow()", true);
        }
            private int SaveTCondition(int hID)
            {
                TCondition tCondition = new TCondition();

                
                
                TConditionService.TConditionBALClient tCBal = new TConditionService.TConditionBALClient();

                AccessToken accessToken = GetAccessToken();

               
                // Reads its input only from hfNewTCName, hfNewTCValue and hfTCID, so callers set
                // them first: btnSave_Click copies each row's values in, and SaveTemplateHeader
                // fills hfTCID. hID links the condition to its THeader.
                tCondition.TCName = this.hfNewTCName.Value;
                tCondition.Value = this.hfNewTCValue.Value;
                tCondition.THeader.THID = hID;
               
                
                tCondition.TCID = hfTCID.Value == string.Empty ? 0 : Convert.ToInt32(hfTCID.Value);


                // Upsert by TCID: a positive value updates, and 0 inserts, with Insert filling
                // TCID through ref. For example, an empty hfTCID leads to an insert, and the new
                // TCID is returned.
                if (tCondition.TCID > 0)
                {
                    tCBal.Update(tCondition,accessToken);
                }
                else
                {
                    tCBal.Insert(ref tCondition, accessToken);
                }

                return tCondition.TCID;

            }
        private int SaveSchedularHeader()
        {
            AccessToken accessToken = GetAccessToken();
            PHeader pheaderObj = new PHeader();

 
            pheaderBAL = new PHeaderService.PHeaderBALClient();

            //Here pheader name mean Scheduler Name
            if (btnNew.CommandArgument == "addnew")
            {
                // In add-new mode the name comes from txtSchedulerName, otherwise from the
                // selected item's text.
                pheaderObj.PHName = txtSchedulerName.Text;
            }
            else
            {
                pheaderObj.PHName = ddlSchedulerName.SelectedItem.Text;

            }
            pheaderObj.PHFileName = txtFileName.Text;
            // ddlPLogic must hold a real value. Its blank item makes Convert.ToInt32 throw
            // FormatException, which btnSave_Click reports before anything is written.
            pheaderObj.PLogic.PLID = Convert.ToInt32(ddlPLogic.SelectedValue);
            pheaderObj.PHRun = chkRun.Checked;
            pheaderObj.PHAutomated = chkAutoMated.Checked;
            // The PHID from the dropdown decides insert or update. In add-new mode Reset left the
            // dropdown on "", so PHID is 0 and an insert follows, with the new PHID written back
            // through ref.
            pheaderObj.PHID = ddlSchedulerName.SelectedValue == string.Empty ? 0 : Convert.ToInt32(ddlSchedulerName.SelectedValue);
       
            //If PHID= 0 save or has value, will update
            if (pheaderObj.PHID > 0)
            {
                pheaderBAL.Update(pheaderObj, accessToken);
            }
            else
            {
                pheaderBAL.Insert(ref pheaderObj, accessToken);


            }

            return pheaderObj.PHID;
        }
        private int SaveSchedularDetail(int PHearID , int PDID , int TConditionID, string SheetName , bool IsRun , bool IsAuto)
        {
            AccessToken accessToken = GetAccessToken();
            PDetailService.PDetailBALClient pdetailBAL = new PDetailService.PDetailBALClient();
            PDetail pdetail = new PDetail();

            

            // Links a condition to a scheduler along with the row's external table name and flags.
            // A PDID above 0 updates that PDetail, and 0 inserts one, with the new PDID returned
            // through ref.
            pdetail.PHeader.PHID = PHearID;
            pdetail.TCondition.TCID = TConditionID;
            pdetail.PDExternalTableName = SheetName;
           
            pdetail.PDRun = IsRun;
            pdetail.PDAutomated = IsAuto;
           

            pdetail.PDID = PDID ;

            if (pdetail.PDID  > 0)
            {
                pdetailBAL.Update(pdetail, accessToken);
            }
            else
            {
                pdetailBAL.Insert(ref pdetail, accessToken);
            }
            return pdetail.PDID;
        }

        private int SaveTemplateHeader()
        {
            AccessToken accessToken = GetAccessToken();
            THeaderService.THeaderBALClient dal = new THeaderService.THeaderBALClient();
            THeader tObj = new THeader();

            // Inserts a THeader with only its name set. The TCID that Insert leaves on the object
            // is copied to hfTCID, so the SaveTCondition that follows in btnAddNewTempl_Click
            // updates that condition when the TCID is positive and inserts otherwise.
            tObj.THName = this.hfNewTemplateName.Value;

           
            dal.Insert(ref tObj, accessToken);

            int nReturn = tObj.THID;

            
            hfTCID.Value = (tObj.TCID).ToString();
            
            return nReturn;
            
        }
        protected DataTable GridToDataTable()
        {
            DataTable dTable = new DataTable();
            DataColumn column = new DataColumn("COLUMN_NAME", typeof(string));
            DataColumn column1 = new DataColumn("DATA_TYPE", typeof(string));
            DataColumn column2 = new DataColumn("DATA_LENGTH", typeof(int));

             

            dTable.Columns.Add(column);
            dTable.Columns.Add(column1);
            dTable.Columns.Add(column2);

            // Copies gvColumns back into a COLUMN_NAME, DATA_TYPE, DATA_LENGTH table. A
            // data-length label that is not numeric throws FormatException.
            for (int i = 0; i < gvColumns.Rows.Count; i++)
            {
                DataRow dr = dTable.NewRow();
                dr["COLUMN_NAME"] = ((TextBox)(gvColumns.Rows[i].FindControl("txtColumnName"))).Text;
                dr["DATA_TYPE"] = ((Label)(gvColumns.Rows[i].FindControl("lblDatatype"))).Text;
                dr["DATA_LENGTH"] = Convert.ToInt32(((Label)(gvColumns.Rows[i].FindControl("lblDataLenght"))).Text);
                dTable.Rows.Add(dr);
            }

            return dTable;
        }
        protected DataTable GridToDataTableDetail()
        {
            
            DataTable dTableEmty = DetailEmptyTable();

            for (int i = 0; i < gvTDetail.Rows.Count; i++)
            {
                DataRow dr = dTableEmty.NewRow();
                // Rows whose hiddenAutoID is empty are skipped. The length text is stored in an
                // int column, and the DataRow converts it, so "20" becomes 20.
                string strID = ((HiddenField)(gvTDetail.Rows[i].FindControl("hiddenAutoID"))).Value.Trim();
                if (strID != string.Empty)
                {
                    dr["TDTableName"] = gvTDetail.DataKeys[i]["TDTableName"].ToString().Trim();
                    dr["TDColumnType"] = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumType"))).Text;
                    dr["TDID"] = Convert.ToInt32(strID);
                    dr["TDColumnName"] = ((TextBox)(gvTDetail.Rows[i].FindControl("txtColumnName"))).Text;
                    dr["TDMappingType"] = ((TextBox)(gvTDetail.Rows[i].FindControl("txtMappingID"))).Text;
                    dr["TDFormat"] = ((TextBox)(gvTDetail.Rows[i].FindControl("txtTDFormat"))).Text;
                    dr["TDFormula"] = ((TextBox)(gvTDetail.Rows[i].FindControl("txtTDFormula"))).Text;
                    dr["TDLength"] = ((HiddenField)(gvTDetail.Rows[i].FindControl("hfDetailDataLength"))).Value;
                    dr["TDExternalColumnName"] = ((TextBox)(gvTDetail.Rows[i].FindControl("txtTDExternalColumnName"))).Text;
                    dTableEmty.Rows.Add(dr);
                }
            }

            return dTableEmty;
        }

        private void DisabledRowByTableSelected()
        {
            string strTableName = string.Empty;
            if (gvTDetail.Rows.Count > 0)
            {
                for (int i = 0; i < gvTDetail.Rows.Count; i++)
                {
                    // Compares trimmed, upper-cased names, so "emp_alw " matches EMP_ALW. Rows for
                    // any other table are disabled; with the blank selection, every row that has a
                    // table name is disabled.
                    if (gvTDetail.DataKeys[i].Values["TDTableName"].ToString().Trim().ToUpper() != ddlTDTableName.SelectedValue.Trim().ToUpper())
                    {
                        gvTDetail.Rows[i].Enabled = false;
                    }
                    else
                    {
                        gvTDetail.Rows[i].Enabled = true;
                    }
                }
            }
        }
        protected void ExportToExcel()
        {
            TDetailService.TDetailBALClient tDetailBalClient = new TDetailService.TDetailBALClient();
            
            if (hfLatestTHID.Value == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select Template Header First.", false);
                return;
            }
            Period PeriodObj = new Period();
            PeriodObj.Year = (((Lorrerex.WebUtil.LoginToken)Context.Session["LoginToken"]).Year);
            THeader THeaderobj = new THeader();
            THeaderobj.THID = Convert.ToInt32(hfLatestTHID.Value);
            AccessToken accessToken = GetAccessToken();
            // Writes one spreadsheet column per returned row, from left to right. Row 1 holds a
            // header tag built from fields 1 and 2, and row 2 holds field 0. rowIDX is the column
            // counter, because SetCellValue takes the row first and then the column, both 1-based.
            DataSet ds = tDetailBalClient.LoadTdExternalColumnNamebyTheader(THeaderobj, accessToken);
            if (ds.Tables.Count > 0)
            {
                ExcelFile xls = new FlexCel.XlsAdapter.XlsFile();
                xls.NewFile(1);
                int rowIDX = 1;
                //Header
                foreach (DataRow dr in ds.Tables[0].Rows)
                {

                    if (dr[1].ToString().Trim() != string.Empty)
                    {
                        
                        // When field 2 is "0", the cell gets "<field1>" and the extra argument
                        // applies cell format index 1. Any other value gives "<field2 field1>":
                        // fields ("A", "B", "10") put "<10 B>" in row 1 and "A" in row 2. An empty
                        // field 1 leaves row 1 blank in that column.
                        if (dr[2].ToString() == "0")
                        {
                           
                            xls.SetCellValue(1, rowIDX, "<" + dr[1].ToString() + ">", 1);
                        }
                        else
                        {
                            xls.SetCellValue(1, rowIDX, "<" + dr[2].ToString() + " " + dr[1].ToString() + ">");
                          
                        }
                    }

                    
                    xls.SetCellValue(2, rowIDX, dr[0].ToString());
                   
                    rowIDX++;
                }
                SaveExcel(xls);
            }
        }
        private void SaveExcel(ExcelFile xls)
        {
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The file name is the template name plus .xls, with every character that is
                    // invalid in file names replaced by '_'.
                    string fileName = ToAttachmentFileName(hfLatestTHName.Value + ".xls");
                    xls.AutofitRowsOnWorkbook(true);
                    xls.Save(ms);
                    ms.Position = 0;
                    // Clear drops any page output already buffered, so only the workbook bytes are
                    // sent. Response.End then stops the page, so no page markup follows the file
                    // and nothing later in the request runs.
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    //continue to output the excel file into the browser
                    Response.ContentType = "application/ms-excel";

                    Response.BinaryWrite(ms.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
        }

        private static string ToAttachmentFileName(string name)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(name.Length);
            // Each character found in Path.GetInvalidFileNameChars becomes '_', so "A/B.xls"
            // becomes "A_B.xls". The length never changes.
            foreach (char c in name)
            {
                sb.Append(Array.IndexOf(invalidChars, c) >= 0 ? '_' : c);
            }
            return sb.ToString();
        }

        protected void RemoveTemplate(int tcId , int pdId , int thId)
        {
            AccessToken accessToken = GetAccessToken();
            PDetailService.PDetailBALClient pdetailBalClient = new Lorrerex.eSolution.ePayroll.PDetailService.PDetailBALClient();
            TConditionService.TConditionBALClient tconBalClient = new TConditionService.TConditionBALClient();
            THeaderService.THeaderBALClient tHeaderBal=new THeaderService.THeaderBALClient();
            

            PDetail pdtailObj = new PDetail();
            TCondition tCondObj=new TCondition();

            try
            {
                pdtailObj.PDID = pdId;
                tCondObj.TCID = tcId;

                //Checking and delete template if the template is not being used by the other template
                THeader tHeaderObj = new THeader();
                tHeaderObj.THID = thId;
              

                PDetailService.PDetailBALClient pdetailBal = new Lorrerex.eSolution.ePayroll.PDetailService.PDetailBALClient();
                // The sharing check must come before the PDetail delete. While this link still
                // exists, exactly one row carrying its PDID means no other scheduler uses the
                // template, so the THeader is deleted. Deleting the link first would leave zero
                // rows, and the template would always be kept.
                DataTable dtPHeader = pdetailBal.LoadAllByTHeaderID(tHeaderObj, accessToken).Tables["Template"];
                if (dtPHeader.Rows.Count == 1 && dtPHeader.Rows[0]["PDID"].ToString() == pdId.ToString())
                {
                    tHeaderBal.Delete(tHeaderObj, accessToken);

                }
                // A PDID of 0 means the row was never saved, so there is no PDetail to delete.
                if (pdtailObj.PDID != 0)
                {
                    pdetailBalClient.Delete(pdtailObj, accessToken);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported here and not rethrown, so gvPdetail_RowDeleting continues
                // with its reload.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
            }
            btnNew.CommandArgument = string.Empty;
        }

        //Create new Datatable
        private DataTable CreateEmptyRow()
        {
            // Schema for rebuilding gvPdetail's rows in btnAddNewSchedularLogic_Click and
            // btnAddNewTempl_Click. The Condition column is filled only by the latter.
            DataTable dt = new DataTable()
            {
                Columns = 
                        {
                            { "PDID", typeof(int) },
                            { "TCID", typeof(int) },
                            { "THID", typeof(int) },
                            { "THNAME", typeof(string) },
                            { "TCNAME", typeof(string) },
                            { "Condition", typeof(string) },
                            { "PDEXTERNALTABLENAME", typeof(string) },
                            { "PDRUN", typeof(bool) },
                            { "PDAUTOMATED", typeof(bool) },

                        }
            };
            return dt;
        }
        protected void BindImportTableName()
        {
            ddlTDTableName.DataSource = LoadImportTables();
            ddlTDTableName.DataBind();
            // The blank item goes in after binding, at index 0, so Reset can select "".
            ddlTDTableName.Items.Insert(0, new ListItem("", ""));
        }
        protected void Reset()
        {
            // Setting SelectedValue to "" relies on each dropdown's blank item, which is inserted
            // after every rebind. clearTemplateDetail hides the detail area, and the add-template
            // button is given its disabled style class.
            ddlSchedulerName.SelectedValue = "";
            ddlTDTableName.SelectedValue = "";
            txtFileName.Text = string.Empty;
            ddlPLogic.SelectedValue = "";
            clearTemplateDetail();
            chkAutoMated.Checked  = false;
            chkRun.Checked = false;
            gvPdetail.DataSource = null;
            gvPdetail.DataBind();

            btnAddNewTempl.Attributes.Add("class", "add-new-disabled");

            txtSchedulerName.Text = string.Empty;
            txtFileName.Text = string.Empty;
            btnGenerateColumn.Visible = false;
        }
        private DataTable DetailEmptyTable()
        {
            // Schema for rebuilding gvTDetail in GridToDataTableDetail. A TDID of 0 marks rows
            // that SaveTemplateDetail will insert.
            DataTable dtEmpty = new DataTable()
            {
                Columns = { { "TDTableName", typeof(string) }, 
                                { "TDColumnType", typeof(string) },  
                                { "TDID", typeof(int) },
                                { "TDColumnName", typeof(string) },
                                { "TDMappingType", typeof(string) },
                                { "TDFormat", typeof(string) },
                                { "TDFormula", typeof(string) },
                                { "TDLength", typeof(int) },
                                { "TDExternalColumnName", typeof(string) } 
                        }
            };
            return dtEmpty;
        } 
        #endregion

        #region Web Service
        /// <summary>
        /// Page method called from client script with a dictionary holding tablename, columnname
        /// and templatename; a missing key throws KeyNotFoundException. It returns ID and CodeDesc
        /// pairs led by a blank entry with ID 0, the value the page treats as no mapping.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static List<CategoryMapping> LoadCategory(Dictionary<String, Object> param)
        {
            string tablename = param["tablename"].ToString();
            string columnname = param["columnname"].ToString();
            string templatename = param["templatename"].ToString();
            Lorrerex.eSolution.ePayroll.CategoryService.CategoryBALClient categBAl = new CategoryBALClient();
            DataTable dCategory = new DataTable();
            List<CategoryMapping> arrCateg = new List<CategoryMapping>();
            try
            {
                // Static page methods run without a page instance, so the access token is
                // assembled from session values.
                AccessToken accessToken = new AccessToken();
                accessToken.SqlServer = EPayrollSession.SqlServerName;
                accessToken.CompanyKey = LoginSession.Company;
                accessToken.User.UserID = EPayrollSession.Empno;
                accessToken.IsEncrypt = EPayrollSession.IsEncrypt;


                dCategory = categBAl.Load(accessToken).Tables[0];


                // Same table choice as GetTextByValueFromMappingCode. For a DYNAMIC template on a
                // TABLE_REF table, a column the SQL service does not list for that table switches
                // the list to the time-card categories.
                if (templatename.ToUpper().Contains("DYNAMIC") && tablename.ToUpper().Contains("TABLE_REF"))
                {
                    bool bFound = false;
                    Lorrerex.eSolution.ePayroll.SQLService.SQLBALClient sqlBal = new SQLService.SQLBALClient();
                    DataTable dDynamic = sqlBal.LoadColumn(tablename, accessToken).Tables[0];
                    if (dDynamic != null)
                    {

                        for (int i = 0; i < dDynamic.Rows.Count; i++)
                        {
                            if (dDynamic.Rows[i][0].ToString().ToUpper().Trim() == columnname.ToUpper().ToString().Trim())
                            {
                                bFound = true;

                                break;


                            }

                        }
                    }
                    if (!bFound)
                    {
                        dCategory = categBAl.LoadTimeCard(accessToken).Tables[0];
                    }
                    
                }

                DataRow dr = dCategory.NewRow();
                dr["ID"] = 0;
                dr["CodeDesc"] = "";
                // InsertAt(0) puts the blank choice first, so category IDs [5, 8] become [0, 5,
                // 8].
                dCategory.Rows.InsertAt(dr, 0);

                for (int i = 0; i < dCategory.Rows.Count; i++)
                {
                    CategoryMapping component = new CategoryMapping();
                    component.CodeDesc = dCategory.Rows[i]["CodeDesc"].ToString();
                    component.ID = dCategory.Rows[i]["ID"].ToString();
                    arrCateg.Add(component);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                categBAl = null;
            }
            return arrCateg;
        }

        /// <summary>
        /// Page method that saves a new row order. Positions are 1-based in array order and map to
        /// autoid values, so autoid {42, 17} gives {1: 42, 2: 17}. The loop runs over
        /// sortedIDs.Length, so autoid needs at least that many elements or
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static void Reorder(int[] sortedIDs, int[] autoid, int HeaderID)
        {
            Dictionary<int, int> sortedTable = new Dictionary<int, int>();

            int sequenceRun = 0;

            for (int intCtr = 0; intCtr < sortedIDs.Length; intCtr++)
            {
                sequenceRun = intCtr + 1;
                sortedTable.Add(sequenceRun, autoid[intCtr]); 
            }

            // As in LoadCategory, the static method builds its access token from session values,
            // here as an AccessTokenDB.
            AccessTokenDB accessToken = new AccessTokenDB();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;

            TDetailService.TDetailBALClient tDalbal = new TDetailService.TDetailBALClient();
            tDalbal.TemplateDetailSelectAndInsertForSorting(sortedTable, HeaderID, accessToken);
        }

        #endregion
       
    }
}
