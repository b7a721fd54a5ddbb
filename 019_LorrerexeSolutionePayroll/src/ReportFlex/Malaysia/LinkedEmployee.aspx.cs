/*
 * Lets a user keep links between pairs of employee numbers for one company and the login year in
 * an EMPLINK table, and print them as a PDF. Page_Load checks the session tokens and works out the
 * company code. When the MCO flag is "1" the code comes from a drop-down filled by registration
 * number; otherwise it comes from the token. Page_Load then loads the existing links into
 * gvLinkedEmp and caches that table in ViewState. Each button handler opens the shared DbConn,
 * calls SaveGrid, DaleteEmpMerg or GetEmpMergeRecord, and closes it. Those helpers expect the
 * connection to be open and the item field to carry the company and year.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Microsoft.SqlServer.Server;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using FlexCel.Render;
using FlexCel.Pdf;

using Ionic.Zlib;
using Ionic.Zip;

using ObjectLayer;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class LinkedEmployee : EPayrollBasePage
    {
        private DataRow[] dr = null;
        private string sPeriod = string.Empty;
        private string Year = string.Empty;
        /// <summary>
        /// Parameter object shared by every helper in a request. Page_Load (or the drop-down
        /// handler) fills year, date range, queries, country and company. The adapters read it from
        /// there, so it must be filled before GetEmpMergeRecord, SaveGrid or DaleteEmpMerg runs.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Working table shared across methods. GetEmpMergeRecord, btnGenerate_Click and
        /// btnAddNew_Click each replace it, so its contents depend on which of them ran last.
        /// </summary>
        DataTable dt = null;
        string sErrorMsg = "";
        /// <summary>
        /// Shared result flag for adapter calls; each call overwrites it before it is tested.
        /// </summary>
        bool bResult = false;

        /// <summary>
        /// Returns the stored company code, or an empty string when the session key is missing or
        /// empty, so callers never get null.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["SelectedCompanyCode"] != null)
                {
                    if (Session["SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["SelectedCompanyCode"].ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as above for the session employee number: empty string, never null.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["EMP_NO"] != null && Session["EMP_NO"].ToString() != string.Empty)
                    return Session["EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Runs on every request, including postbacks. Session checks may show a dialog and return
        /// early. The shared item is rebuilt before any button handler, and the grid is loaded only
        /// on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on each load, so a value left by another page does not carry into this one.
            Session["success_year_off_assessment"] = null;

            // The selection and redirect checks below run only when a payroll token exists in the
            // session.
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                if (EPayrollSession.IsMcoVersion == "1")
                {
                    // For MCO sessions before 2017 the company code comes from the token. The
                    // value "ALL" opens the selection dialog without an argument and stops the
                    // load.
                    if (Convert.ToInt32(LoginSession.Year) < 2017)
                    {
                        item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                        if (item.sCompanyCode.ToUpper() == "ALL")
                        {
                            
                            JQueryDialogDataSelection();
                            return;
                        }
                        JQueryDialogDataSelection("opener");
                    }
                    else
                    {
                        // Later MCO years need a registration number. When none is set, the setup
                        // page opens in an iframe dialog and the load stops. When one is set, the
                        // same dialog is opened with the "openerUen" argument and loading
                        // continues.
                        if (EPayrollSession.CompanyRegistrationNumber == string.Empty)
                        {
                           
                            JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                            return;
                        }
                        JQueryDialogAppendIFrame("openerUen", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "IRAS_UENSetup.aspx");
                    }
                }
                else
                {
                    item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                    if (item.sCompanyCode.ToUpper() == "ALL")
                    {
                        // Without MCO a specific company is required. The message's OK button
                        // sends the user to the company access page, and the load stops here.
                        MsgBoxPayrollTest(this.Page, MessageIcon.Info, "Please select a company code before accessing this page.", "/ePayroll/CompanySetup/CompanyAccessRight.aspx");
                        return;
                    }
                    JQueryDialogDataSelection("opener");
                }
            }

            EMSGlobal adap = new EMSGlobal();
            // Sets the whole login year as the range. For year 2019: from 01/01/2019 to
            // 31/12/2019, periods "201901" to "201912".
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = adap.EmsGlobalQuery();

            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;

            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            // The registration number labels show only in MCO mode. Outside it the company
            // drop-down is hidden as well.
            if(item.IsMcoVersion)
            {
                lblCompReg.Visible = true;
                lblCompanyRegistration.Visible = true;
                lblCompanyRegistration.Text = EPayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                lblCompanyCode.Visible = false;
                ddlCompanyCodeByRcbNo.Visible = false;
                lblCompReg.Visible = false;
            }

            // The database read and grid fill happen only on the first request. Postbacks rely on
            // ViewState for the grid and drop-down.
            if (!IsPostBack)
            {
                OpenDB();

                if (item.IsMcoVersion)
                {
                    DataTable dt = new DataTable();
                    LinkedEmpNoAdapterMY adap1 = new LinkedEmpNoAdapterMY();

                    // If the company list cannot be loaded, the error is shown, the connection is
                    // closed and the grid is not filled.
                    if (!adap1.LoadCompanyByUEN(ref DbConn, false, ref dt, EPayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        CloseDB();
                        return;
                    }

                    if (dt.Rows.Count > 0)
                    {
                        // Adds a computed display column joining the second column with the first
                        // in brackets. A row with "North" and "C01" gives "North [C01]". The view
                        // is sorted by the second column, and binding a DataTable uses its
                        // DefaultView, so the list appears in that order.
                        DataColumn d = dt.Columns.Add("DESC_CODE");
                        d.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                        dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dt;
                    ddlCompanyCodeByRcbNo.DataBind();

                    // Restores the company picked earlier in the session if it is still in the
                    // list; otherwise the first entry is used.
                    if (SESSION_SelectedCompanyCode != string.Empty)
                    {
                        if (ddlCompanyCodeByRcbNo.Items.FindByValue(SESSION_SelectedCompanyCode) != null)
                        {
                            ddlCompanyCodeByRcbNo.SelectedValue = SESSION_SelectedCompanyCode;
                        }
                        else
                        {
                            ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                        }

                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                    else
                    {
                        item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    }
                }
                else
                {
                    // Outside MCO the drop-down holds just one entry, the token's company code.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new System.Web.UI.WebControls.ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                // Loads the links for the company and year now held in item, then releases the
                // connection.
                GetEmpMergeRecord();
                CloseDB();
            }

            // On every request in MCO mode the company follows the drop-down, which keeps its
            // selection across postbacks. The session key is written only when no company was
            // stored before.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Session["SelectedCompanyCode"] != null && Session["SelectedCompanyCode"].ToString() != string.Empty)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                }
                else
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    Session["SelectedCompanyCode"] = ddlCompanyCodeByRcbNo.SelectedValue;
                }
            }
            else
            {
                // Outside MCO the token is read again. "ALL" shows a warning and returns before
                // the confirm dialog script is added.
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.", false);
                    return;
                }
            }
            JqueryConfirmDialog(85);


        }

        /// <summary>
        /// Builds a jQuery UI modal as a script and registers it. The OK button closes the modal
        /// and navigates to the solution root plus redirectUrl. The type picks the title and icon;
        /// any other value leaves both empty.
        /// </summary>
        protected void MsgBoxPayrollTest(System.Web.UI.Page page, MessageIcon IconType, string CustomMessage, string redirectUrl)
        {
            string _IconPath = "";
            string sType = string.Empty;

            switch (IconType)
            {
                case MessageIcon.Info:
                    sType = "Info";
                    _IconPath = "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ePayroll/Image/info_48.png";
                    break;

                case MessageIcon.Error:
                    sType = "Error";
                    _IconPath = "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ePayroll/Image/error.png";
                    break;

                case MessageIcon.Success:
                    sType = "Success";
                    _IconPath = "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ePayroll/Image/success.png";
                    break;

                case MessageIcon.Warning:
                    sType = "Warning";
                    _IconPath = "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ePayroll/Image/warning.png";
                    break;
            }

            // Line breaks become <br>, and single quotes are escaped because the message is
            // inserted into a single-quoted JavaScript string. "Line1\r\nIt's" becomes
            // "Line1<br>It\'s".
            CustomMessage = System.Text.RegularExpressions.Regex.Replace(CustomMessage, @"\r\n?|\n", "<br>");
            CustomMessage = CustomMessage.Replace("'", @"\'");

            // A new GUID with dashes turned into underscores gives each dialog div a distinct id.
            string jsBox =
                "$(document).ready(function() {\r\n " +
                " $('<div style=\"padding-top:10px !important; padding-left:10px !important;\" " +
                "ID=\"" + Guid.NewGuid().ToString().Replace('-', '_') + "\"></div>').dialog({\r\n " +
                "autoOpen: true,";

            // Error dialogs open at a minimum width of 480 pixels; the others at 400.
            if (sType == "Error")
            {
                jsBox += "\r\n minWidth: 480,";
            }
            else
            {
                jsBox += "\r\n minWidth: 400,";
            }

            jsBox +=
                "\r\n show: 'fade',\r\n " +
                "hide: 'fade',\r\n " +
                "resizable: false,\r\n " +
                "open: function(event, ui){$('body').css('overflow','auto');" +
                "$(this).dialog('option', 'title', '" + sType + "');\r\n " +
                "$('.ui-widget-overlay').css('width','100%');\r\n " +
                "$(this).append('<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\"><img src = \"" + _IconPath + "\"></span>');\r\n " +
                "$(this).append('<span style=\"position:none; margin-top:5px !important;\">" + CustomMessage + "</span>');\r\n " +
                "},\r\n " +
                "close: function(event, ui){$('body').css('overflow','auto'); },\r\n " +
                "modal: true,buttons: {\"OK\": function () {$(this).dialog(\"close\"); window.location.replace(\"/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + redirectUrl + "\");}} });});";

            // The script key includes the type, so a second registration of the same type in one
            // request is ignored by the ScriptManager.
            ScriptManager.RegisterClientScriptBlock(page, base.GetType(), "epayroll_new_message_box_with_Icon_" + sType, jsBox, true);
        }

        /// <summary>
        /// Saves the grid by replacing all stored links for the company and year. The first pass
        /// checks every row before anything is written. Existing rows are then deleted and each
        /// grid row is inserted again. Returns false with a message at the first failure.
        /// </summary>
        protected bool SaveGrid()
        {
            LinkedEmpNoAdapterMY adap = new LinkedEmpNoAdapterMY();
            EMSGlobal aEm = new EMSGlobal();
            Dictionary<string, object> where;

            for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
            {
                // Each row gets a fresh CommonClass. After the loop, item holds only the last
                // row's numbers, company and year, and the delete and later reloads use those
                // values.
                item = new CommonClass();
                HtmlInputText tEmpno = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpNo");
                HtmlInputText tEmpNoOld = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmp");
                TextBox tHiredDate = (TextBox)gvLinkedEmp.Rows[i].FindControl("txtHiredDate");
                string empyear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();

                // A row is rejected only when both the linked-to number and the hired date are
                // blank. Either one alone is enough to pass.
                if (tEmpNoOld.Value.Trim() == string.Empty && tHiredDate.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Number / Hired Date cannot be blank.", false);
                    return false;
                }
                item.sEmpNo = tEmpno.Value;
                item.sEmp2 = tEmpNoOld.Value;
                item.sCompanyCode = EPayrollSession.IsMcoVersion == "1" ? ddlCompanyCodeByRcbNo.SelectedValue : ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                item.sYear = empyear;

                
                // A blank employee number skips the lookup. A filled one passes only when
                // HasEmployee returns exactly 2.
                if (tEmpno.Value.Trim() != string.Empty)
                {
                    if (adap.HasEmployee(ref DbConn, true, item) != 2)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee Number not found in Employee Table.", false);
                        return false;
                    }
                }
            }

            where = new System.Collections.Generic.Dictionary<string, object>();
            where.Add("COMPANY_CODE", item.sCompanyCode);
            where.Add("YEAR", item.sYear);

            // Removes every EMPLINK row for the company and year before reinserting. An empty grid
            // therefore clears the year's links and inserts nothing.
            bResult = adap.DeleteTable(ref DbConn, true, "EMPLINK", where);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return false;
            }

            for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
            {
                HtmlInputText tEmpno = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpNo");
                HtmlInputText tEmpNoOld = (HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmp");
                TextBox tHiredDate = (TextBox)gvLinkedEmp.Rows[i].FindControl("txtHiredDate");
                string empyear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();

                where = new System.Collections.Generic.Dictionary<string, object>();
                where.Add("EMP_NO", tEmpno.Value);
                where.Add("EMP_NO_OLD", tEmpNoOld.Value);
                where.Add("COMPANY_CODE", item.sCompanyCode);
                where.Add("YEAR", empyear);

                // Each grid row is written with its own two numbers, the login year and the
                // company code from the validation pass.
                bResult = adap.InsertTable(ref DbConn, true, "EMPLINK", where, "", "", "", "");
                if (!bResult)
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes only the rows whose checkbox is ticked, using the EMP_NO and EMP_NO1 data keys
        /// with item's company and year. It stops at the first failed delete without reloading.
        /// Otherwise it reloads the grid and warns when nothing was ticked.
        /// </summary>
        protected void DaleteEmpMerg()
        {
            LinkedEmpNoAdapterMY adap = new LinkedEmpNoAdapterMY();

            string EMP_NO = "";
            string EMP_NO_OLD = "";
            bool bCheckDelete = false;

            Dictionary<string, object> where;
            for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
            {

                CheckBox chkCheck = (CheckBox)(gvLinkedEmp.Rows[i].Cells[0].FindControl("chkselect"));
                if (chkCheck.Checked == true)
                {
                    EMP_NO = gvLinkedEmp.DataKeys[i].Values["EMP_NO"].ToString().Trim();
                    EMP_NO_OLD = gvLinkedEmp.DataKeys[i].Values["EMP_NO1"].ToString().Trim();

                    where = new System.Collections.Generic.Dictionary<string, object>();
                    where.Add("EMP_NO", EMP_NO);
                    where.Add("EMP_NO_OLD", EMP_NO_OLD);
                    where.Add("COMPANY_CODE", item.sCompanyCode);
                    where.Add("YEAR", item.sYear);

                    bResult = adap.DeleteTable(ref DbConn, true, "EMPLINK", where);
                    if (!bResult)
                    {
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    bCheckDelete = true;
                }
            }
            GetEmpMergeRecord();
            if (!bCheckDelete)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please check for delete record.", false);
            }
            else
            {
                // Runs after the reload, which just stored the fresh table. Keeping it lets the
                // next Add New append to the remaining rows.
                this.ViewState["vEmpmerge"] = dt;
                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            }
        }

        /// <summary>
        /// Reads the links for item's company and year into dt and binds the grid. On failure it
        /// shows the error and leaves the grid as it was. The table is also put in ViewState so Add
        /// New can append to it on a later postback.
        /// </summary>
        protected void GetEmpMergeRecord()
        {
            LinkedEmpNoAdapterMY adap = new LinkedEmpNoAdapterMY();

            bResult = adap.GetEmpMergeData(ref DbConn, ref dt, item);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            gvLinkedEmp.DataSource = dt;
            gvLinkedEmp.DataBind();

            // An empty result is bound again as null, so the grid shows no rows rather than an
            // empty table.
            if (dt.Rows.Count == 0)
            {
                gvLinkedEmp.DataSource = null;
                gvLinkedEmp.DataBind();
            }
            this.ViewState["vEmpmerge"] = dt;
        }

        /// <summary>
        /// Builds the report table from the values now in the grid's inputs, not from the database,
        /// so unsaved edits are printed too.
        /// </summary>
        protected DataTable PrepareData()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("SEQ", typeof(int)));
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("EMP_NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("LINK_EMP_NO", typeof(string)));
            dt.Columns.Add(new DataColumn("LINK_EMP_NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("HIRED_DATE", typeof(DateTime)));

            for (int i = 0; i < gvLinkedEmp.Rows.Count; i++)
            {
                string EMP_NO =     ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpNo")).Value.Trim();
                string EMP_NAME =   ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputEmpName")).Value.Trim();
                string LINK_EMP_NO =((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmp")).Value.Trim();
                string LINK_EMP_NAME= ((HtmlInputText)gvLinkedEmp.Rows[i].FindControl("inputLinkedToEmpname")).Value.Trim();
                string HIRED_DATE = ((TextBox)gvLinkedEmp.Rows[i].FindControl("txtHiredDate")).Text.Trim();

                DataRow dRow = dt.NewRow();
                // SEQ numbers the rows from 1 in grid order.
                dRow["SEQ"] = (i + 1);
                dRow["EMP_NO"] = EMP_NO;
                dRow["EMP_NAME"] = EMP_NAME;
                dRow["LINK_EMP_NO"] = LINK_EMP_NO;
                dRow["LINK_EMP_NAME"] = LINK_EMP_NAME;
                // A blank hired date becomes DBNull. Any other text is assigned to the DateTime
                // column, which converts it.
                dRow["HIRED_DATE"] = HIRED_DATE == string.Empty ? (object)DBNull.Value : HIRED_DATE;
                dt.Rows.Add(dRow);
            }
            // FlexCelReport registers the table under this name, so the template must refer to
            // dtLinked.
            dt.TableName = "dtLinked";
            return dt;
        }

        /// <summary>
        /// Fills the grid with the rows from GetEmployeeDuplicateNIRC and saves them at once
        /// through SaveGrid. SaveGrid reads the freshly bound grid controls. After a successful
        /// save the grid is reloaded from the database.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            LinkedEmpNoAdapterMY adap = new LinkedEmpNoAdapterMY();
            OpenDB();
            bResult = adap.GetEmployeeDuplicateNIRC(ref DbConn, false, item, ref dt);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            gvLinkedEmp.DataSource = dt;
            gvLinkedEmp.DataBind();
            if (dt.Rows.Count == 0)
            {
                gvLinkedEmp.DataSource = null;
                gvLinkedEmp.DataBind();
            }

            if (SaveGrid())
            {
                GetEmpMergeRecord();
                // By this point GetEmpMergeRecord has replaced dt, so the count is the number of
                // links now stored for the year.
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Link process done.\\nNumber of record(s) linked: " + dt.Rows.Count.ToString(), 430, false);
            }

            CloseDB();
        }

        /// <summary>
        /// Appends one blank row to the table cached in ViewState and rebinds. Nothing is saved
        /// until Save is clicked.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            if (this.ViewState["vEmpmerge"] != null)
                dt = (DataTable)this.ViewState["vEmpmerge"];

            // With no cached table, an empty one is built with the columns the grid and its data
            // keys use.
            if (dt == null)
            {
                dt = new DataTable();

                dt.Columns.Add("EMP_NO", typeof(string));
                dt.Columns.Add("EMP_NO1", typeof(string));
                dt.Columns.Add("EMP_NAME", typeof(string));
                dt.Columns.Add("EMP_NAME1", typeof(string));
                dt.Columns.Add("HIRED_DATE", typeof(DateTime));
            }

            DataRow dRow;
            dRow = dt.NewRow();
            dRow["EMP_NO"] = "";
            dRow["EMP_NO1"] = "";
            dRow["EMP_NAME"] = "";
            dRow["EMP_NAME1"] = "";
            dRow["HIRED_DATE"] = DBNull.Value;
            dt.Rows.Add(dRow);
            gvLinkedEmp.DataSource = dt;
            gvLinkedEmp.DataBind();

        }

        /// <summary>
        /// Drops unsaved grid changes by reloading the stored links.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            GetEmpMergeRecord();
            CloseDB();
            }

        /// <summary>
        /// The reload runs whether or not the save succeeded, so the grid always ends showing what
        /// is stored. It uses item as SaveGrid left it.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (SaveGrid())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            GetEmpMergeRecord();
            CloseDB();
            }

        /// <summary>
        /// Deletes only the ticked rows, through DaleteEmpMerg.
        /// </summary>
        protected void btnClearAll_Click(object sender, EventArgs e)
        {
            OpenDB();
            DaleteEmpMerg();
            CloseDB();
            }

        /// <summary>
        /// Looks up the company name, then renders the grid contents through the Excel template and
        /// streams the result as a PDF download. The registration number is passed to the name
        /// lookup only in MCO mode.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        {
            LinkedEmpNoAdapterMY adap = new LinkedEmpNoAdapterMY();
            string sCoName = string.Empty;
            bool bResult = false;

            OpenDB();
            DbConn.dbDataSet.Clear();

            if (EPayrollSession.IsMcoVersion == "1")
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else 
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

            bResult = adap.GetCompanyNameByCode(ref DbConn, true, item.sCompanyCode, item.sCountryName, item.IsMcoVersion ? item.sRCBNo: "", ref sCoName);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }

            item.sCompanyName = sCoName;
            // The connection is closed before rendering, because the rest works only on the grid
            // and the template file.
            CloseDB();

            string fname = "LinkEmployeeRecord";
            XlsFile xls = new XlsFile(true);
            string xlsPath = "Templates/LinkEmployeeRecord.xls";

            DataSet ds = new DataSet();
            ds.Tables.Add(PrepareData());

            if (!String.IsNullOrEmpty(xlsPath))
            {
                // The template path is resolved relative to this page's folder.
                xls.Open(Page.MapPath(xlsPath));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        fr.AddTable(ds);
                        // These names must match the tags used in the template. QuerySelection
                        // falls back to "ALL" when no query code is set.
                        fr.SetValue("dt_Date", DateTime.Now.ToShortDateString());
                        fr.SetValue("UserID", item.sUserID);
                        fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                        fr.SetValue("CompanyName", item.sCompanyName);
                    }
                    fr.Run(xls);
                    using (MemoryStream Stream = new MemoryStream())
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                            // Row heights are fitted to content first. The sheet is then scaled to
                            // one page wide, with no limit on the number of pages down.
                            pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            pdf.Workbook.PrintToFit = true;
                            pdf.Workbook.PrintNumberOfVerticalPages = 0;

                            pdf.BeginExport(Stream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            Stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fname + ".pdf");
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(Stream.ToArray());
                            // Response.End stops the page here, so only the PDF bytes reach the
                            // browser.
                            Response.End();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Server control fields matched by ID to the page markup and assigned by ASP.NET when the
        /// page is built.
        /// </summary>
        protected HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblCompReg;
        protected global::System.Web.UI.WebControls.Label lblCompanyRegistration;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnClearAll;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblCompanyCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;
        protected global::System.Web.UI.WebControls.Button btnReport;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGrid;
        protected global::System.Web.UI.WebControls.GridView gvLinkedEmp;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Button Button5;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;

        /// <summary>
        /// Rebuilds item the same way Page_Load does, using the newly chosen company, then reloads
        /// the grid for it.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            EMSGlobal adap = new EMSGlobal();
            item.sYear = ((LoginToken)Session["LoginToken"]).Year.ToString().Trim();
            item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
            item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
            item.sFromPeriod = item.sYear + "01";
            item.sToPeriod = item.sYear + "12";
            item.sXquery = ((EPayrollToken)Session["EPayrollToken"]).XQuery.ToString().Trim();
            item.sUquery = adap.EmsGlobalQuery();

            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            if (EPayrollSession.IsMcoVersion == "1")
                item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            else
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            item.sCountryName = ((EPayrollToken)Session["EPayrollToken"]).Country;
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

            GetEmpMergeRecord();
            CloseDB();

        }

        /// <summary>
        /// Used by the grid's markup to show dates. It returns an empty string for DBNull, null,
        /// the default DateTime, or a date whose short form is "01/01/1900". Any other date is
        /// returned in short form, such as 05/03/2019.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            else
                return (Convert.ToDateTime(value)).ToShortDateString();
        }

       
    }
}
