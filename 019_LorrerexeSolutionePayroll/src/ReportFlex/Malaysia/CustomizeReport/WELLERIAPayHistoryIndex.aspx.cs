using CustomDropDown;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.Class;

using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.Class;
using System.Diagnostics;
using System.Web.UI;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// DbConn, OpenDB, CloseDB, GetAccessToken, MsgBoxPayroll, LoginSession and EPayrollSession are
    /// not declared in this class, so they come from EPayrollBasePage. A new page instance is built
    /// for each request, so every field below starts from its initializer on each postback unless
    /// the code sets it again.
    /// </summary>
    public class WELLERIAPayHistoryIndex : EPayrollBasePage
    {
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompany = new CompanynameAdapter();
        /// <summary>
        /// Shared pay-history adapter. Page_Load sets its MultiCurrencyHelper, LoadData(string)
        /// uses it to fill EMPTABLE, PAYTABLE and PAYTABLE2, and ExportReport and
        /// GenerateReportToFolder show its ErrMsg when no workbook is produced.
        /// </summary>
        PayhistoryAdapter adpPayhis = new PayhistoryAdapter();
        EmployeeAdapter adpEmp = new EmployeeAdapter();
        
        /// <summary>
        /// Used only by btnGenerate_Click, which hands each employee's rendered PDF to
        /// UploadToTableIRAS.
        /// </summary>
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();

        private PayhisProfileItem itemPayhis = new PayhisProfileItem();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Reads setup switches from the "ePayroll" parameter group, for example PAYHIST_DYN_COL,
        /// which picks the dynamic-column export path, and IS_FILTER_COMPANY, which adds the
        /// company filter to the employee lookup.
        /// </summary>
        Core.BaseAdapter Base_Obj = new Core.BaseAdapter();
        
        /// <summary>
        /// Assigned a new client on every BindDDLPeriod call, so the field holds the client from
        /// the last call.
        /// </summary>
        PeriodService.PeriodBALClient periodBAL;
        

        private string Method = string.Empty;

        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strYear = string.Empty;
        /// <summary>
        /// Filled by GetPageValue and LoadData(string) as selected cycle values joined by ','
        /// (quote, comma, quote), for example E','M, so that wrapping it in single quotes gives a
        /// list of quoted items.
        /// </summary>
        protected string strCycle = string.Empty;
        /// <summary>
        /// Set by GetCycle to the selected cycle texts joined with "/", or "Full Month", and passed
        /// to the templates as the Month value.
        /// </summary>
        protected string strMonth = string.Empty;
        protected string strOrderby = string.Empty;
        protected string strGroupby1 = string.Empty;
        protected string strGroupby2 = string.Empty;
        protected string strPageFlag = string.Empty;
        protected string sUserId = string.Empty;
        /// <summary>
        /// Month distance between Period From and Period To. Check computes it and WriteToExcel
        /// reads it, so Check has to run first in a request for the dynamic template to get the
        /// right number of month columns.
        /// </summary>
        protected int Difference = 0;
        /// <summary>
        /// The templates receive Paging as "" only when this equals "0"; any other value gives "P".
        /// </summary>
        protected string sPageFlag = string.Empty;
        protected string sExportFlag = "0";
        protected bool isNonPivot = false;
        protected bool isUsingSqlTempEmp = false;
        protected bool isNewPayHist = false;
        protected string sqlTempEmp = string.Empty;

        protected bool isPrintAllOption = false;
        protected bool isFilterCompany = false;
        int intVal = 0;
        string userid = string.Empty;
        string epayrollUserID = string.Empty;
        string sPrintby = "";
        string sPrintByValue = "";
        /// <summary>
        /// A new cookie object is made for each request. GetPageValue appends it to the response
        /// only when no progress task is running.
        /// </summary>
        System.Web.HttpCookie mycookie = new System.Web.HttpCookie("PayHistoryCookies");
        AccessToken accessToken;
        protected bool isMultiCurrency = false;
        /// <summary>
        /// Holds the progress task arguments while ProgressBar1_RunTask runs, so that GetPageValue
        /// can report steps. It is reset to null afterwards, and GetPageValue checks for null
        /// before every UpdateProgress call.
        /// </summary>
        protected EO.Web.ProgressTaskEventArgs eo;

        private int year;
        /// <summary>
        /// Page-level filter clauses filled in Page_Load. LoadData(bool) declares locals with the
        /// same names, which hide these fields inside that method.
        /// </summary>
        private string XQuery;
        private string UQuery;
        /// <summary>
        /// Date window used by empddlDatabinding(string, string). Page_Load sets it to the whole
        /// login year, and the period dropdown handlers recompute it.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        /// <summary>
        /// Hidden field whose value is sent back with every download as the fileDownloadToken
        /// cookie.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.UpdatePanel upPayHistory;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.HtmlControls.HtmlGenericControl fieldReportType;
        protected System.Web.UI.WebControls.RadioButtonList rdoReportType;
        protected System.Web.UI.WebControls.Label lblCompany;
        protected CustomDropDown.ePayrollDropDown ddlCompany;
        protected System.Web.UI.WebControls.Label lblPeriodFrom;
        protected System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected System.Web.UI.WebControls.Label lblPeriodTo;
        protected System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected System.Web.UI.HtmlControls.HtmlTableRow extra1;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox txtPayDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow payCycle;
        protected System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected System.Web.UI.WebControls.Button btnGenerateAllType;
        protected System.Web.UI.WebControls.Button btnGenerateAsync;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected System.Web.UI.WebControls.Label lblEmpSearch;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label1;
        protected EO.Web.ProgressBar ProgressBar1;
        protected System.Web.UI.WebControls.Button btnHiddenLoadReport;

        /// <summary>
        /// Runs on every request. It decodes the optional GenerateType, loads session filters,
        /// binds controls on the first request only, locks the form in "E" mode, and finally calls
        /// OnOffControl so that the report type's visibility rules override earlier settings.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string sType = string.Empty;

            // GenerateType arrives encrypted in the query string. Only the decrypted value "E"
            // changes behaviour below, and any other value or an absent parameter leaves the form
            // editable.
            if (Request.QueryString["GenerateType"] != null)
            {
                sType = CryptorEngine.Decrypt(Request.QueryString["GenerateType"].ToString(), true);
            }

            btnGenerateAsync.Visible = false;
            btnGenerateAllType.Visible = true;

            isNonPivot = false;
            

            // The LoginToken and EPayrollToken session objects are cast directly, so a request
            // without them fails with an exception here, before any control is touched.
            strYear = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

            sUserId = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            // The year string must be numeric and fit in a short. The "31/12/" string parses only
            // under a culture whose date format puts the day first, because month 31 does not
            // exist otherwise.
            year = Convert.ToInt16(strYear);
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());

            //GlobalQuery, UserQuery and WageQuery
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            // XQuery is the user's record filter from the session token. It is copied into the
            // Query objects for the company and employee lookups.
            XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

             accessToken = GetAccessToken();

            // The company selector is hidden on every request. It is still bound on the first
            // load, and empddlDatabinding reads its value only when IS_FILTER_COMPANY is "1".
            lblCompany.Visible = false;
            ddlCompany.Visible = false;
            // On postbacks the dropdowns keep their items and selections from view state, so they
            // are rebound only here or by the change handlers.
            if (!Page.IsPostBack)
            {
                // Fills a missing chkShowAllowCode value with "FALSE" in the request's copy of the
                // cookie. Nothing in this method writes that copy back to the browser.
                if (Request.Cookies["PayHistoryCookies"] != null)
                {
                    if (string.IsNullOrEmpty(Request.Cookies["PayHistoryCookies"].Values["chkShowAllowCode"]))
                        Request.Cookies["PayHistoryCookies"].Values["chkShowAllowCode"] = "FALSE";
                }
                // The period object carries the login period value. BindDDLPeriod reads its Year
                // to load this year and the year before.
                BO.Period period = new BO.Period();
                period.Value = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

                // Both period lists are filled from the same two-year set, so From and To offer
                // identical choices.
                BindDDLPeriod(ddlPeriodFrom, period);
                BindDDLPeriod(ddlPeriodTo, period);

                // Defaults the range to month 01 of the login year through the login period. For a
                // login period Y06 in year Y, From becomes Y01 and To Y06. Both values must be
                // present in the bound lists, or SelectedValue throws.
                ddlPeriodFrom.SelectedValue = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year + "01";
                ddlPeriodTo.SelectedValue = period.Value;

                // One open connection covers the employee, company and checkbox setup of the first
                // load.
                OpenDB();
                empddlDatabinding();
                BindCompany();
                this.CheckBoxList_AutoSelect();
                CloseDB();
            }

            // "E" mode forces a full-year range Y01 to Y12 for the login year and disables the
            // period, employee and cycle inputs. Because this block runs on every request, the
            // locked values are applied again after each postback.
            if (sType == "E")
            {
                ddlPeriodFrom.SelectedValue = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year + "01";
                ddlPeriodTo.SelectedValue = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year + "12";

                ddlPeriodFrom.Enabled = false;
                ddlPeriodTo.Enabled = false;

                ddlFromEmployee.Enabled = false;
                ddlToEmployee.Enabled = false;

                ScriptManager.RegisterClientScriptBlock(this.Page
                , this.Page.GetType(), "DisableBtn", "DisableBtn()", false);

                ckbFullMonth.Checked = true;
                ckbFullMonth.Enabled = false;

                // Selecting every cycle item together with ckbFullMonth makes GetPageValue and
                // GetCycle use the full-month lists.
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = true;

                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }

            JqueryConfirmDialog(85);

            // The helper's flag is true only when the trimmed, lower-cased currency mode equals
            // "multi" and sMultiCurrencyFollowLocalAmt is not "1". Any other combination gives
            // false.
            adpPayhis.MultiCurrencyHelper = new DbUtil.MultiCurrencyFAMOUNTHelper(EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && !(EPayrollSession.sMultiCurrencyFollowLocalAmt == "1"));

            // Called last so that the report type wins. For ALA and ALG it sets Period From to the
            // login period and disables it, even after the "E" block has set Y01.
            OnOffControl();
        }

        /// <summary>
        /// Rebinding employees here matters only when IS_FILTER_COMPANY is "1", because only then
        /// does empddlDatabinding add the selected company to the lookup.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            empddlDatabinding();
            CloseDB();
        }

        /// <summary>
        /// Recomputes the date window from both selections and rebinds the employee lists for the
        /// new period range. If the range is reversed, the rebind is skipped and the current lists
        /// stay.
        /// </summary>
        protected void ddlPeriodFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The first four characters of the value are the year and the next two the month. A
            // From value ending in 04 gives the first day of April of that year.
            FromDate = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);

            // Always the last day of December of the To year. Day 1 of December plus one month
            // gives 1 January of the next year, and minus one day gives 31 December.
            ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1).AddMonths(1).AddDays(-1);

            // Subtracts the integer values of the two item texts. A From text ending in 05 and a
            // To text ending in 03 of the same year give a negative result, so no rebind happens.
            if (!((ddlPeriodTo.SelectedItem.Text.ToString().Trim()).ToInt() - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim()).ToInt() < 0))
            {
                OpenDB();
                empddlDatabinding();
                CloseDB();
            }
        }

        /// <summary>
        /// Same steps as the From handler, so changing either end of the range recomputes both
        /// dates and applies the same reversed-range guard.
        /// </summary>
        protected void ddlPeriodTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            FromDate = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);

            ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1).AddMonths(1).AddDays(-1);

            if (!((ddlPeriodTo.SelectedItem.Text.ToString().Trim()).ToInt() - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim()).ToInt() < 0))
            {
                OpenDB();
                empddlDatabinding();
                CloseDB();
            }
        }

        #region Method

        /// <summary>
        /// Fills a period dropdown with the periods of two years: the year of the given period and
        /// the year before it. LoadbyYears receives both Period objects in one array together with
        /// the page's access token.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, BO.Period period)
        {
            periodBAL = new PeriodService.PeriodBALClient();
            List<BO.Period> list = new List<BO.Period>();
            list.Add(period);
            list.Add(new BO.Period());
            // The second entry's Year is the first entry's Year minus one. A first Year of Y gives
            // Y-1, and int.Parse throws if the first Year is not numeric.
            list[list.Count - 1].Year = (int.Parse(list[list.Count - 2].Year) - 1).ToString();
            // The result is used directly as the data source. The item text and value come from
            // the dropdown's own markup settings, because none are set here.
            ddl.DataSource = periodBAL.LoadbyYears(list.ToArray(), accessToken);
            ddl.DataBind();
        }

        /// <summary>
        /// Loads the distinct company codes that the user's filters allow, removes the ALL and NONE
        /// rows, and binds the rest with a combined label. A single company is preselected and
        /// locked; otherwise a blank first item forces an explicit choice.
        /// </summary>
        protected void BindCompany()
        {
            Query q = new Query();
            q.XQuery = this.XQuery;
            q.UQuery = this.UQuery;

            CompanyService.CompanyBALClient companyBalClient = new CompanyService.CompanyBALClient();

            // The service result is converted into a DataTable named "Result" with CODE and DESC
            // columns, which the steps below rely on.
            DataTable dt = ObjectModelCollectionHelper.ToDataTable(companyBalClient.LoadDisticntCompanyCodeFromEmployeeByQuery(q, accessToken), "Result");

            // Select collects the matching rows first, so they can be removed without changing the
            // collection being iterated.
            DataRow[] removeRows = dt.Select("CODE= 'ALL' OR CODE= 'NONE'");
            if (removeRows.Length != 0)
            {
                foreach (DataRow row in removeRows)
                {
                    dt.Rows.Remove(row);
                }
            }
            dt.AcceptChanges();

            if (dt.Rows.Count > 0)
            {

                // DESC_CODE is a computed column, so its text follows CODE and DESC for every row
                // without a loop.
                System.Data.DataColumn col = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    // The expression joins the two columns. A row with CODE A1 and DESC Main shows
                    // as "A1 [Main]" in code mode and as "Main [A1]" in the other branch.
                    col.Expression = dt.Columns["CODE"].ColumnName + "+' ['+" + dt.Columns["DESC"].ColumnName + "+']'";
                    // The sort is set on DefaultView because binding a DataTable goes through its
                    // default view, so the dropdown items appear in this order.
                    dt.DefaultView.Sort = dt.Columns["CODE"].ColumnName + " ASC";
                }
                else
                {
                    col.Expression = dt.Columns["DESC"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns["DESC"].ColumnName + " ASC";
                }

                

                ddlCompany.DataSource = dt;
                ddlCompany.DataTextField = "DESC_CODE";
                ddlCompany.DataValueField = "CODE";

                ddlCompany.DataBind();

                // With exactly one company the only item is selected and the control disabled, so
                // empddlDatabinding always receives that code.
                if (ddlCompany.Items.Count == 1)
                {
                    ddlCompany.SelectedIndex = 0;
                    ddlCompany.Enabled = false;
                }
                else
                {
                    // The inserted blank item at index 0 is selected by default, so the user must
                    // pick a company.
                    ddlCompany.Items.Insert(0, new ListItem("", ""));
                }
            }
            else
            {
                ddlCompany.Items.Insert(0, new ListItem("", ""));
                ddlCompany.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// For every running process with the given name, asks the process to close its main window
        /// and kills it when CloseMainWindow returns false. WriteToExcel and GetGenerateFilename()
        /// call it with "Excel" after saving a template through Aspose.
        /// </summary>
        public void KillProcess(string processName)
        {

            Process p = new Process();
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    // CloseMainWindow returns false when the process has no main window or the
                    // close message cannot be sent. Only then is Kill called; a process that
                    // accepted the close request is left to exit by itself.
                    if (!process.CloseMainWindow())
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the trimmed COMPANY value from the first company profile row, or "" when the
        /// profile table cannot be opened. The method opens DbConn itself, so callers may already
        /// hold an open connection around it.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string companyName = string.Empty;
            CompanynameAdapter comsAdapter = new CompanynameAdapter();

            // Loads the company profile into DbConn.dbDataSet under the name "CompanyTable",
            // replacing any earlier table of that name only if the adapter does so.
            bool binit = comsAdapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!binit)
            {
                return "";
            }
            // Rows[0] assumes at least one profile row. An empty table throws here.
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            companyName = dr["COMPANY"].ToString().Trim();
            CloseDB();
            return companyName;
        }

        /// <summary>
        /// Validates the chosen range before an export. It stores the month distance in Difference,
        /// rejects ranges longer than twelve months with an alert, rejects a reversed range with a
        /// warning, and returns true only when both tests pass.
        /// </summary>
        protected bool Check()
        {
            // Difference is twelve times the difference of the years plus the difference of the
            // months. From Y03 to (Y+1)02 gives 12 + 2 - 3 = 11, which is twelve inclusive months;
            // From Y03 to (Y+1)03 gives 12.
            Difference = ((ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(0, 4)).ToInt() - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(0, 4)).ToInt()) * 12
                          + (ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(4, 2)).ToInt() - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)).ToInt();
            // A Difference above 11 means more than twelve inclusive months. The alert is a
            // startup script, so the page is sent back with the message shown.
            if (Difference > 11)
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period range is more than 12 months. Please re-select again!')</script>");
                return false;
            }

            // A reversed pair gives a negative Difference, which passes the first test, so this
            // second comparison of the full period texts is what catches it.
            if (((ddlPeriodTo.SelectedItem.Text.ToString().Trim()).ToInt() - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim()).ToInt() < 0))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period From cannot be greater than Period To. Please select proper period range again.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the cycle selections into strCycle and strMonth for the templates and resets
        /// the report page index in the EPayrollToken session object. It reports progress steps 0
        /// to 7 when a progress task is running, and appends the page cookie only when none is.
        /// </summary>
        private void GetPageValue()
        {
            // Progress is reported only while ProgressBar1_RunTask has stored its arguments in eo.
            // In a normal postback every one of these calls is skipped.
            if (eo != null) eo.UpdateProgress(0);
            if (eo != null) eo.UpdateProgress(1);
            if (eo != null) eo.UpdateProgress(2);
            if (eo != null) eo.UpdateProgress(3);
            if (eo != null) eo.UpdateProgress(4);
            if (eo != null) eo.UpdateProgress(5);
            if (eo != null) eo.UpdateProgress(6);

            // The cookie is sent only when no progress task is running.
            if (eo == null)
            {
                // The Secure flag is set only for an HTTPS request while forms authentication
                // requires SSL, so the cookie is still sent on plain HTTP when SSL is not
                // required.
                if (Request.IsSecureConnection && System.Web.Security.FormsAuthentication.RequireSSL)
                {
                    mycookie.Secure = true;
                }

                Response.AppendCookie(mycookie);
            }

            ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = 0;

            string sCycle = "";
            // Each selected item adds its value followed by ',' (quote, comma, quote). strCycle
            // starts empty in each request because the page object is new, so the two loops are
            // its only input here.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += sCycle;
                }
            }
            for (int x = 0; x < ckbCycle2.Items.Count; x++)
            {
                if (ckbCycle2.Items[x].Selected)
                {
                    sCycle = ckbCycle2.Items[x].Value.ToString() + "','";
                    strCycle += sCycle;
                }

            }

            // The "> 3" guard trims only when at least one item was added. Selecting just "1"
            // gives "1','", four characters, which becomes "1" after dropping the last three.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            // Full month replaces whatever the loops built with the fixed list of all cycle codes,
            // in the same quoted-list shape.
            if (ckbFullMonth.Checked)
                strCycle = "E','M','S','B','1','2','3','4','5";

            // GetCycle must follow the list building, because it sets strMonth, which the
            // templates show, and it also applies the full-month case.
            GetCycle();

            if (eo != null) eo.UpdateProgress(7);
        }

        

        /// <summary>
        /// Collects the same named values that CreateReport_Customize passes to the template one by
        /// one: company, query label, current day, month, year and time, user, period range,
        /// employee range, print-by value, paging flag, cycle text and MultiCurrency. Calling it
        /// opens the database through GetCompanyName.
        /// </summary>
        private System.Collections.Generic.List<VariableClass> listVariable()
        {
            List<VariableClass> variableList = new List<VariableClass>();
            
            variableList.Add(new VariableClass() { variableName = "CompanyName", variable = GetCompanyName() });
            variableList.Add(new VariableClass() { variableName = "query", variable = (!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode + " (" + EPayrollSession.QueryDescr + ")" : "ALL" });
            variableList.Add(new VariableClass() { variableName = "Days", variable = System.DateTime.Now.Day.ToString() });
            variableList.Add(new VariableClass() { variableName = "Months", variable = System.DateTime.Now.Month.ToString() });
            variableList.Add(new VariableClass() { variableName = "Years", variable = System.DateTime.Now.Year.ToString() });
            variableList.Add(new VariableClass() { variableName = "Time", variable = System.DateTime.Now.ToLongTimeString() });
            variableList.Add(new VariableClass() { variableName = "UserId", variable = sUserId });
            variableList.Add(new VariableClass() { variableName = "PeriodFromAndTo", variable = " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim() });
            variableList.Add(new VariableClass() { variableName = "EmpNoFrom", variable = ddlFromEmployee.SelectedValue });
            variableList.Add(new VariableClass() { variableName = "EmpNoTo", variable = ddlToEmployee.SelectedValue });
            variableList.Add(new VariableClass() { variableName = "printByValue", variable = sPrintByValue });
            variableList.Add(new VariableClass() { variableName = "Paging", variable = (sPageFlag == "0") ? "" : "P" });
            variableList.Add(new VariableClass() { variableName = "Month", variable = strMonth.Trim() });
            variableList.Add(new VariableClass() { variableName = "MultiCurrency", variable = "" });
            return variableList;
        }

        /// <summary>
        /// Rewrites the dynamic-column template in place with Aspose before FlexCel fills it. It
        /// clears the month area, writes one header and two amount placeholders per month starting
        /// at the From month, adds a YTD column, saves over the template and ends any Excel
        /// processes.
        /// </summary>
        private void WriteToExcel(DataSet ds, string sPrintby, string PeriodFrom, string PeriodTo)
        {
            string templatePath = this.Server.MapPath(FilePath);
            Aspose.Cells.Workbook Wb = new Aspose.Cells.Workbook();
            Aspose.Cells.Row Row = null;

            Wb.Open(templatePath);
            Aspose.Cells.Worksheets WsArr = Wb.Worksheets;
            Aspose.Cells.Cells Ws = WsArr[0].Cells;
            // Cells (0,1) and (0,2) of the template serve as style samples. Only their number
            // format is copied, because the StyleFlag enables NumberFormat alone.
            Aspose.Cells.Style s1 = Ws[0, 1].GetStyle();
            Aspose.Cells.Style s2 = Ws[0, 2].GetStyle();
            Aspose.Cells.StyleFlag sty = new Aspose.Cells.StyleFlag();
            sty.NumberFormat = true;

            // Sheet rows are 0-based: row 5 holds month headers, row 7 the PAYTABLE amounts and
            // row 10 the PAYTABLE2 amounts. Columns 3 to 19 are the area the month columns may
            // occupy.
            int headerRow = 5;
            int amountRow = 7;
            int amount2Row = 10;

            // Clears any earlier months from the template before new ones are written, because the
            // same file is rewritten on each run.
            for (int col = 3; col < 20; col++)
            {
                Ws[headerRow, col].PutValue("");
                Ws[amountRow, col].PutValue("");
                Ws[amount2Row, col].PutValue("");

                // Rows 12, 14 and 17 are cleared as well, but only when the session font size is
                // "1", the country is SINGAPORE, the pivot layout is used and the range covers
                // more than six months.
                if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot && Difference > 5)
                {
                    Ws[12, col].PutValue("");
                    Ws[14, col].PutValue("");
                    Ws[17, col].PutValue("");
                }
            }

            // The month number comes from characters 4 and 5 of the From period text and is the
            // first month column written.
            int month = PeriodFrom.Substring(4, 2).ToInt();
            int column = 3;

            Row = Wb.Worksheets[0].Cells.Rows[amountRow];
            // NoDecimal "F" applies the number format of the first sample cell to both amount
            // rows, and any other value applies the second.
            Row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? s1 : s2, sty);
            Row = Wb.Worksheets[0].Cells.Rows[amount2Row];
            Row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? s1 : s2, sty);

            // Writes Difference + 1 columns and wraps month 12 to 1. From month 11 with Difference
            // 3 gives Nov, Dec, Jan and Feb in columns 3 to 6 with AMOUNT11, AMOUNT12, AMOUNT1 and
            // AMOUNT2, and YTD Total lands in column 7. Check caps Difference at 11, so the YTD
            // column is at most column 15.
            for (int i = 1; i <= Difference + 1; i++)
            {
                Ws[headerRow, column].PutValue(GetMonthName(month));
                Ws[amountRow, column].PutValue("<#PAYTABLE.AMOUNT" + month.ToString() + ">");
                // Besides the amount tag, the cell carries a FlexCel conditional that switches to
                // General format on rows whose PAYCODE is "Employee Count", so that count row is
                // not shown with the amount format.
                Ws[amount2Row, column].PutValue("<#PAYTABLE2.AMOUNT" + month.ToString() + "><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                column++;
                month = month == 12 ? 1 : month + 1;
            }

            // The column after the last month holds the year-to-date total tags.
            Ws[headerRow, column].PutValue("YTD Total");
            Ws[amountRow, column].PutValue("<#PAYTABLE.TAMOUNT>");
            // For PAYTABLE2 rows, a zero TAMOUNT makes FlexCel delete the whole row; other rows
            // show the total with the same Employee Count formatting rule.
            Ws[amount2Row, column].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>)>");

            // The change is saved over the shared template file, so the next run reads the month
            // layout written here and clears it again first.
            Wb.Save(templatePath);
            KillProcess("Excel");
        }

        /// <summary>
        /// Output choice for ExportReport and GenerateReportToFolder. Excel goes out as xlsx and
        /// PDF renders the first sheet.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Opens the named template through Aspose, reads its two style sample cells and saves the
        /// workbook back to the same path without writing any cell.
        /// </summary>
        private void NormalExcel(string fileName)
        {
            Aspose.Cells.Workbook Wb = new Aspose.Cells.Workbook();
            Aspose.Cells.Cells Ws;
            Aspose.Cells.Row Row = null;

            Wb.Open(this.MapPath(fileName));
            var WsArr = Wb.Worksheets;
            var Ws1 = WsArr[0];
            Ws = Ws1.Cells;
            Aspose.Cells.Style s1 = Ws[0, 1].GetStyle();
            Aspose.Cells.Style s2 = Ws[0, 2].GetStyle();
            Aspose.Cells.StyleFlag sty;
            sty = new Aspose.Cells.StyleFlag();
            sty.NumberFormat = true;
            Wb.Save(this.MapPath(fileName));
        }


        /// <summary>
        /// Prepares the template for an export and returns its name. With PAYHIST_DYN_COL set to
        /// "1" it rewrites the dynamic template through WriteToExcel; otherwise it picks a fixed
        /// template by sPrintby through GetGenerateFilename and passes it through NormalExcel.
        /// </summary>
        private string CustomizeTemplate(DataSet ds)
        {
            string fileName = "";
            // The same setup switch also decides between CreateReport_Customize and CreateReport
            // in ExportReport and GenerateReportToFolder, so the template choice and the builder
            // choice stay in step.
            if (Base_Obj.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
            {
                fileName = FilePath;
                WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());
            }
            else
            {
                fileName = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), sPrintby);
                NormalExcel(fileName);
            }
            return fileName;
        }

        /// <summary>
        /// Sets the first-load default: full month checked, every cycle item selected and both
        /// cycle lists disabled. This is the same state the full-month checkbox handler produces
        /// when checked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            ckbFullMonth.Checked = true;

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
                ckbCycle1.Items[i].Selected = true;

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
                ckbCycle2.Items[j].Selected = true;

            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;


        }

        /// <summary>
        /// Maps a report type code to its template path relative to the page: PH, ALA and ALG each
        /// have their own workbook. Any other code gives string.Empty, which the CreateReport
        /// methods treat as an invalid template path.
        /// </summary>
        private string GetGenerateFilename(int iPeriod, string sRptType)
        {
            string file_name = string.Empty;
            if (sRptType == "PH")
            {
                file_name = "Template/PayHistoryReport_WELLERIA.xlsx";
            }
            else if (sRptType == "ALA")
            {
                file_name = "Template/AnnualLeaveAccrualReport_WELLERIA.xlsx";
            }
            else if (sRptType == "ALG")
            {
                file_name = "Template/AnnualLeaveAccrualGLReport_WELLERIA.xlsx";
            }


            return file_name;

        }

        /// <summary>
        /// Builds the pay history workbook and streams it to the browser as Payhistory.xlsx or
        /// Payhistory.pdf. When no workbook is built, it shows the adapter's error message or "No
        /// Data.".
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            Method = "Export";
            FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4;
            FlexCel.Core.ExcelFile xls = null;
            // PAYHIST_DYN_COL "1" selects the dynamic-column builder, which has no try/catch, so
            // its exceptions reach the caller. The other builder catches exceptions and returns
            // null.
            if (Base_Obj.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                xls = CreateReport_Customize();
            else
                xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream SaveStream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            {
                                // Row heights are autofitted on every sheet before saving, so
                                // wrapped text in the filled template stays visible in Excel.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(SaveStream, FlexCel.Core.TFileFormats.Xlsx);
                                SaveStream.Position = 0;
                                Response.Clear();
                                // The cookie carries the TokenValue hidden field's value back with
                                // the file, alongside the attachment headers.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.xlsx");
                                Response.AddHeader("Content-Length", (SaveStream.Length).ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(SaveStream.ToArray());
                                Response.Flush();
                                // Response.End ends the request by throwing ThreadAbortException,
                                // so the break below is not reached in a normal run.
                                Response.End();

                                break;
                            }

                        case ReportFormat.PDF:
                            {
                                using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport())
                                {
                                    Pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                    Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    // FlexCel sheet indexes start at 1, so only the first sheet is
                                    // rendered to PDF; other sheets of the template are not
                                    // exported.
                                    xls.ActiveSheet = 1;
                                    Pdf.Workbook = xls;
                                    Pdf.BeginExport(SaveStream);
                                    Pdf.ExportSheet();
                                    Pdf.EndExport();
                                    SaveStream.Position = 0;
                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.pdf");
                                    Response.AddHeader("Content-Length", (SaveStream.Length).ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(SaveStream.ToArray());
                                    Response.Flush();
                                    Response.End();

                                }

                                break;
                            }

                    }
                }
            }
            else
            {
                // The builders show their own prompts before returning null, so this message may
                // appear in addition to theirs.
                if (!string.IsNullOrEmpty(adpPayhis.ErrMsg))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, adpPayhis.ErrMsg);
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data.");
                }
            }
        }

        /// <summary>
        /// Opens the template for the selected report type, fills it with LoadData() and the
        /// company name, and returns the workbook. It shows a prompt and returns null when the
        /// template name is empty, when no data set comes back, or on any exception.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile Flx = new FlexCel.XlsAdapter.XlsFile(true);
                // The month argument is parsed from characters 4 and 5 of the From period text. A
                // text shorter than six characters throws, which the catch below turns into an
                // error prompt.
                string sFileName = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), rdoReportType.SelectedValue);

                if (!string.IsNullOrEmpty(sFileName))
                {
                    Flx.Open(this.MapPath(sFileName));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();
                        // LoadData runs the SQL for the selected report type and returns DbConn's
                        // data set, so the tables added there become the template's data sources.
                        dataSet = LoadData();
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);

                            // GetCompanyName opens and closes the connection itself, so these
                            // outer calls only bracket it.
                            OpenDB();
                            fr.SetValue("CompanyName", GetCompanyName());
                            CloseDB();
                            fr.Run(Flx);

                            return Flx;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No data!");
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user and null is returned, so ExportReport
                // then adds its own message.
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the ALA workbook the same way as CreateReport, and also passes the period, the
        /// print time and the user id. GenerateAnnualLeaveAccrual uses the result.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_ALA()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile Flx = new FlexCel.XlsAdapter.XlsFile(true);
                string sFileName = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), rdoReportType.SelectedValue);

                if (!string.IsNullOrEmpty(sFileName))
                {
                    Flx.Open(this.MapPath(sFileName));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();
                        dataSet = LoadData();
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);

                            OpenDB();
                            fr.SetValue("CompanyName", GetCompanyName());
                            // The period value is Period From's SelectedValue, which OnOffControl
                            // has set to the login period for this report type.
                            fr.SetValue("period", ddlPeriodFrom.SelectedValue);
                            // The print time uses the dd/MM/yyyy HH:mm tt pattern, which shows the
                            // 24-hour hour followed by the AM/PM designator.
                            fr.SetValue("print_date", System.DateTime.Now.ToString("dd/MM/yyyy HH:mm tt"));
                            fr.SetValue("UserId", sUserId);
                            CloseDB();
                            fr.Run(Flx);

                            return Flx;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No data!");
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the ALG workbook with the same template variables as the ALA one. LoadData adds
        /// the grouped ALGReport table that this template reads.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_ALG()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile Flx = new FlexCel.XlsAdapter.XlsFile(true);
                string sFileName = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), rdoReportType.SelectedValue);

                if (!string.IsNullOrEmpty(sFileName))
                {
                    Flx.Open(this.MapPath(sFileName));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();
                        dataSet = LoadData();
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);

                            OpenDB();
                            fr.SetValue("CompanyName", GetCompanyName());
                            CloseDB();

                            OpenDB();
                            fr.SetValue("CompanyName", GetCompanyName());
                            CloseDB();
                            fr.SetValue("period", ddlPeriodFrom.SelectedValue);
                            fr.SetValue("print_date", System.DateTime.Now.ToString("dd/MM/yyyy HH:mm tt"));
                            fr.SetValue("UserId", sUserId);
                            fr.Run(Flx);

                            return Flx;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No data!");
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Dynamic-column pay history builder. It loads the data first and returns null when none
        /// comes back, then rewrites the template through WriteToExcel, opens it with FlexCel and
        /// fills it with the data set and the same variables as listVariable.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_Customize()
        {
            DataSet dataSet = LoadData(false);
            if (dataSet == null)
                return null;

            FlexCel.XlsAdapter.XlsFile Flx = new FlexCel.XlsAdapter.XlsFile(true);
            // WriteToExcel saves the template to disk before Flx.Open reads it, so the month
            // columns FlexCel sees are the ones written in this call.
            WriteToExcel(dataSet, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());
            Flx.Open(this.MapPath(FilePath));

            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                string sQuery = string.Empty;
                // The query label is "CODE (DESCR)" when both session values are present, and
                // "ALL" when QueryCode is empty. When only the description is missing, the label
                // is left empty.
                if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                    sQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                fr.AddTable(dataSet);
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sQuery : "ALL");
                fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                fr.SetValue("UserId", sUserId);
                fr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                fr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                fr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                fr.SetValue("printByValue", sPrintByValue);
                fr.SetValue("Month", strMonth.Trim());
                fr.SetValue("MultiCurrency", "");
                if (sPageFlag == "0")
                    fr.SetValue("Paging", "");
                else
                    fr.SetValue("Paging", "P");
                fr.Run(Flx);
                return Flx;
            }
        }

        /// <summary>
        /// Same steps as CreateReport_Customize() but fills the caller's data set, so the caller
        /// controls how it was loaded; MultiCurrency is not set in this overload.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport_Customize(DataSet ds)
        {
            if (ds == null)
                return null;

            FlexCel.XlsAdapter.XlsFile Flx = new FlexCel.XlsAdapter.XlsFile(true);
            WriteToExcel(ds, sPrintby, ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim());
            Flx.Open(this.MapPath(FilePath));

            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                string sQuery = string.Empty;
                if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                    sQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                fr.AddTable(ds);
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sQuery : "ALL");
                fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                fr.SetValue("UserId", sUserId);
                fr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                fr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                fr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                fr.SetValue("printByValue", sPrintByValue);
                fr.SetValue("Month", strMonth.Trim());
                if (sPageFlag == "0")
                {
                    fr.SetValue("Paging", "");
                }
                else
                {
                    fr.SetValue("Paging", "P");
                }
                fr.Run(Flx);
                return Flx;
            }
        }

        private string FilePath
        {
            get
            {
                string fileName = string.Empty;
                return fileName;
            }
        }


        #region "Month String"
        /// <summary>
        /// Returns the three-letter English abbreviation for month 1 to 12 and an empty string for
        /// any other number. WriteToExcel uses it for the month headers.
        /// </summary>
        private string GetMonthName(int Value)
        {
            switch (Value)
            {
                case 1:
                    {
                        return "Jan";
                    }

                case 2:
                    {
                        return "Feb";
                    }

                case 3:
                    {
                        return "Mar";
                    }

                case 4:
                    {
                        return "Apr";
                    }

                case 5:
                    {
                        return "May";
                    }

                case 6:
                    {
                        return "Jun";
                    }

                case 7:
                    {
                        return "Jul";
                    }

                case 8:
                    {
                        return "Aug";
                    }

                case 9:
                    {
                        return "Sep";
                    }

                case 10:
                    {
                        return "Oct";
                    }

                case 11:
                    {
                        return "Nov";
                    }

                case 12:
                    {
                        return "Dec";
                    }

                default:
                    {
                        return string.Empty;
                    }
            }
        }
        #endregion



        #endregion

        #region DropDownList Function

        /// <summary>
        /// Fills both employee dropdowns from the employee service for the selected period range
        /// and the user's filters, with text "EMP_NO [EMP_NAME]" and value EMP_NO. From selects the
        /// first employee and To the last, so the default covers everyone listed.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adtEMSGlobal = new EMSGlobal();
            EmployeeService.EmployeeBALClient employeeClient = new EmployeeService.EmployeeBALClient();
            EmpServBALClient empservClient = new EmpServBALClient();

            Query query = new Query();
            // The dictionary passed to ReportEngine.UQuery pairs both EMPLOYEE company column
            // spellings with EMPSERV.COMPANY.
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
            { 
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
            });
            query.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.IsHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.WageQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();
            // PeriodIn covers every period from the From value to the To value, while Period is
            // set to the To value alone.
            query.PeriodIn = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());
            query.Period = ddlPeriodTo.SelectedValue.Trim();

            // The selected company is added only when the setup switch is "1"; otherwise the
            // lookup is not limited by company.
            if (Base_Obj.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                query.CompanyCode = ddlCompany.SelectedValue.Trim();
            }

            AccessToken accessToken = GetAccessToken();

            DataTable dt = new DataTable();
            // ToTable turns the service result into a DataTable whose first two columns are
            // renamed below by position, whatever names they had.
            dt = Lorrerex.eSolution.Class.Extensions.ToTable(empservClient.LoadEmployeeForDropdownList(query, accessToken));

            if (dt.Rows.Count > 0)
            {
                // The code assumes the service returns the employee number first and the name
                // second. With fewer than two columns, these lines throw.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";

                dt.DefaultView.Sort = dt.Columns["EMP_NO"].ColumnName + " ASC";


                List<ListItem> ddlFromList = new List<ListItem>();
                List<ListItem> ddlToList = new List<ListItem>();
                List<ListItem> ddlFromListVal = new List<ListItem>();
                List<ListItem> ddlToListVal = new List<ListItem>();

                // Two parallel lists per dropdown are built: one holds display items and one holds
                // the trimmed numbers used as values. The loops below pair them by index.
                foreach (DataRow row in dt.Rows)
                {
                    ddlFromList.Add(new ListItem(row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]"));
                    ddlToList.Add(new ListItem(row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]"));
                    ddlFromListVal.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    ddlToListVal.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();

                for (int i = 0; i < ddlFromList.Count; i++)
                {
                    ListItem li = ddlFromList[i];
                    li.Value = ddlFromListVal[i].Text;
                    ddlFromEmployee.Items.Add(li);
                }

                for (int i = 0; i < ddlToList.Count; i++)
                {
                    ListItem li = ddlToList[i];
                    li.Value = ddlToListVal[i].Text;
                    ddlToEmployee.Items.Add(li);
                }

                // The list of employee numbers is kept in session under PayHisEmployeeList
                // whenever at least one employee was found.
                if (ddlFromList.Count > 0)
                    Session["PayHisEmployeeList"] = ddlFromListVal;
            }

            // Selecting the last item in To gives the widest range by default; with a single
            // employee, both ends hold the same number.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, each list gets one blank item so SelectedValue stays
                // readable.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Moves the payment columns, in the fixed order bank, cash, cheque, other, to sit right
        /// after NETT WAGES; columns that are absent are skipped.
        /// </summary>
        private void ChangeBankCashCheqOrdinal(ref DataTable newDt)
        {
            int nettWagesOrdinal = 0;
            int offset = 1;

            if (newDt.Columns.Contains("NETT WAGES"))
                nettWagesOrdinal = newDt.Columns["NETT WAGES"].Ordinal;

            // With NETT WAGES at ordinal 5 and only BANK and CHEQ present, BANK moves to 6 and
            // CHEQ to 7. Without NETT WAGES the base is 0, so they go to 1 and 2. SetOrdinal
            // shifts the other columns to make room.
            foreach (string columnName in new string[] { "BANK AMOUNT", "CASH AMOUNT", "CHEQ AMOUNT", "OTHER AMOUNT" })
            {
                if (newDt.Columns.Contains(columnName))
                {
                    newDt.Columns[columnName].SetOrdinal(nettWagesOrdinal + offset);
                    offset++;
                }
            }
        }
        #endregion


        #region Button
        /// <summary>
        /// Check must come first because it sets Difference for WriteToExcel, and GetPageValue must
        /// follow it because it fills strCycle and strMonth before ExportReport builds the
        /// workbook.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }

        }

        /// <summary>
        /// Stores the cycle selections and redirects without running Check. Response.Redirect ends
        /// the response, and the page cookie appended by GetPageValue goes out with the redirect.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetPageValue();
            Response.Redirect("PayHistoryReports.aspx");
        }

        /// <summary>
        /// Generates a landscape PDF pay history for every employee in the profile table and
        /// uploads each one. Failures are counted per employee, and one alert reports the total or
        /// success at the end.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {



            // The adapter decides whether the two period texts are within twelve months,
            // separately from Check.
            if (!adpPayhis.ComparePeriod(ddlPeriodFrom.SelectedItem.Text.ToString().Trim(), ddlPeriodTo.SelectedItem.Text.ToString().Trim()))
            {
                this.Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period distance is more than 12 months.Please retry!')</script>");
            }
            else
            {
                // Rewrites the month layout of the 2DB template for the From month before any
                // employee is rendered.
                GetGenerateFilename();
                OpenDB();
                DbConn.Timeout = 0;

                EmployeeAdapter adpEmployee = new EmployeeAdapter();
                // Loads the employee profile table "EMP" into DbConn's data set. If the load
                // fails, the handler returns without any message.
                if (!(adpEmployee.OpenTableEmployeeProfile(ref DbConn, false, "EMP")))
                {
                    return;
                }
                CloseDB();

                // The employee numbers are copied into a separate table first, because every loop
                // pass calls DbConn.dbDataSet.Reset, which removes the EMP table.
                DataTable dt = new DataTable();
                dt.Columns.Add("EMP_NO", typeof(string));

                for (int i = 0; i < DbConn.dbDataSet.Tables["EMP"].Rows.Count; i++)
                {
                    DataRow row = dt.NewRow();
                    row["EMP_NO"] = DbConn.dbDataSet.Tables["EMP"].Rows[i]["EMP_NO"].ToString().Trim();
                    dt.Rows.Add(row);
                }

                FlexReportProfileItem flexReportItem = new FlexReportProfileItem();
                int failedCount = 0;

                // Each employee is handled on its own; an exception skips only that employee and
                // is counted as a failure.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        DataRow aRow = dt.Rows[i];
                        // Reset empties DbConn's data set so that LoadData(string) fills fresh
                        // EMPTABLE, PAYTABLE and PAYTABLE2 tables for this employee.
                        DbConn.dbDataSet.Reset();

                        FlexCel.Core.ExcelFile xls = CreateReport(aRow["EMP_NO"].ToString().Trim());
                        if (xls != null)
                        {
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport())
                                {
                                    // Per-employee PDFs use rotated A4 (landscape), unlike
                                    // ExportReport, which uses portrait A4.
                                    FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4_Rotated;
                                    Pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                                    Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    xls.ActiveSheet = 1;
                                    Pdf.Workbook = xls;
                                    Pdf.BeginExport(memoryStream);
                                    Pdf.ExportSheet();
                                    Pdf.EndExport();

                                    var bytes = memoryStream.ToArray();
                                    memoryStream.Read(bytes, 0, (int)memoryStream.Length);

                                    // One profile item is reused for all employees; each pass
                                    // overwrites every field before the upload, so nothing carries
                                    // over.
                                    flexReportItem.EmpNo = aRow["EMP_NO"].ToString().Trim();
                                    flexReportItem.LoginYear = strYear;
                                    flexReportItem.PdfReport = bytes;
                                    flexReportItem.Type = "4";
                                    flexReportItem.UserId = sUserId;

                                    OpenDB();
                                    DbConn.Timeout = 0;
                                    // The connection is opened only for the upload, so each
                                    // employee gets its own open and close.
                                    adpFlexReport.UploadToTableIRAS(ref DbConn, false, flexReportItem);
                                    CloseDB();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An employee for whom CreateReport returns null is not counted here,
                        // because no exception is thrown; only thrown exceptions increase
                        // failedCount.
                        failedCount++;
                        continue;
                    }
                }

                // With three failed employees the alert reads "Update to IRAS failed for 3
                // employee(s)!".
                if (failedCount > 0)
                    this.Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Update to IRAS failed for " + failedCount.ToString() + " employee(s)!')</script>");
                else
                    this.Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('Update to IRAS successfully!')</script>");
            }

        }
        /// <summary>
        /// Checking full month selects every cycle and locks both lists; unchecking clears every
        /// cycle and unlocks them, so the user then has to tick the cycles wanted.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = true;

                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = false;

                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Renders one employee's pay history from the fixed 2DB template. It returns null when
        /// LoadData finds no payment rows or on any exception, and shows a shorter message for
        /// out-of-memory errors.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(String sEmpNo)
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile Flx = new FlexCel.XlsAdapter.XlsFile(true);

                // The template path is fixed, so the non-empty check below always passes.
                string file_name = "Template/PayHistoryReport_2DB.xls";
                
                if (!string.IsNullOrEmpty(file_name))
                {
                    Flx.Open(this.MapPath(file_name));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dataSet = null;
                        dataSet = new DataSet();
                        // A null result means both payment tables were empty. btnGenerate_Click
                        // then skips this employee without counting a failure.
                        dataSet = LoadData(sEmpNo);
                        if (dataSet != null)
                        {
                            string sQuery = string.Empty;
                            if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                                sQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                            fr.AddTable(dataSet);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sQuery : "ALL");
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("Month", strMonth.Trim());
                            // DropDownList.Text returns the selected value, so this shows the
                            // period values joined by " To ".
                            fr.SetValue("PeriodFromAndTo", ddlPeriodFrom.Text.Trim() + " To " + ddlPeriodTo.Text.Trim());

                            fr.Run(Flx);
                            return Flx;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The check looks for the exception type's name in the message text. When found,
                // the handler asks for a garbage collection and tells the user to shorten the date
                // range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds a pay history workbook from a data set supplied by the caller. It picks the fixed
        /// template by sPrintby, opens and re-saves it through Aspose, then fills it through
        /// FlexCel with the same variables as CreateReport_Customize.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport(DataSet dataSet)
        {
            FlexCel.XlsAdapter.XlsFile xls;

            xls = new FlexCel.XlsAdapter.XlsFile(true);

            string strQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode;

            strQuery = strQuery == "" ? "ALL" : strQuery;
            // The template is chosen by sPrintby, not by the report type radio list, so the caller
            // must set sPrintby to PH, ALA or ALG.
            string fileName = GetGenerateFilename(int.Parse(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)), sPrintby);
            Aspose.Cells.Workbook Wb = new Aspose.Cells.Workbook();
            Aspose.Cells.Cells Ws;
            Aspose.Cells.Row Row = null;

            // Aspose opens the workbook and saves it back to the same path before FlexCel opens
            // it, so FlexCel reads the saved file.
            Wb.Open(this.MapPath(fileName));
            var WsArr = Wb.Worksheets;
            var Ws1 = WsArr[0];
            Ws = Ws1.Cells;
            Aspose.Cells.Style s1 = Ws[0, 1].GetStyle();
            Aspose.Cells.Style s2 = Ws[0, 2].GetStyle();
            Aspose.Cells.StyleFlag sty;
            sty = new Aspose.Cells.StyleFlag();
            sty.NumberFormat = true;
            Wb.Save(this.MapPath(fileName));

            if (!string.IsNullOrEmpty(fileName))
            {
                // FlexCel works on its own loaded copy. fr.Run fills that copy in memory, and the
                // template on disk is not changed by this step.
                xls.Open(this.MapPath(fileName));
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {

                    if (dataSet != null)
                    {
                        string sQuery = string.Empty;
                        if (!string.IsNullOrEmpty(EPayrollSession.QueryCode) && !string.IsNullOrEmpty(EPayrollSession.QueryDescr))
                            sQuery = EPayrollSession.QueryCode.ToString().Trim() + " (" + EPayrollSession.QueryDescr.ToString().Trim() + ")";

                        fr.AddTable(dataSet);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("query", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? sQuery : "ALL");
                        fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                        fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                        fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                        fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", sUserId);
                        fr.SetValue("PeriodFromAndTo", " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim());
                        fr.SetValue("EmpNoFrom", ddlFromEmployee.SelectedValue);
                        fr.SetValue("EmpNoTo", ddlToEmployee.SelectedValue);
                        fr.SetValue("printByValue", sPrintByValue);
                        fr.SetValue("Month", strMonth.Trim());
                        if (sPageFlag == "0")
                        {
                            fr.SetValue("Paging", "");
                        }
                        else
                        {
                            fr.SetValue("Paging", "P");
                        }
                        fr.Run(xls);
                        return xls;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Loads payment data for a single employee over the selected period range and cycles. It
        /// returns DbConn's data set holding EMPTABLE, PAYTABLE and PAYTABLE2, or null when both
        /// payment tables are empty.
        /// </summary>
        public DataSet LoadData(string sEmpNo)
        {
            PayhisProfileItem profileItem = new PayhisProfileItem();
            // ListControl.Text is the selected value, so the profile gets the period codes, not
            // their display texts.
            profileItem.PeriodFrom = ddlPeriodFrom.Text.Trim();
            profileItem.PeriodTo = ddlPeriodTo.Text.Trim();
            profileItem.EmpNoFrom = sEmpNo;
            profileItem.EmpNoTo = sEmpNo;

            string sCycle = "";
            // strCycle is cleared first, because this method runs once per employee in the same
            // request and would otherwise keep appending the previous selections.
            strCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += sCycle;
                }
            }
            for (int x = 0; x < ckbCycle2.Items.Count; x++)
            {
                if (ckbCycle2.Items[x].Selected)
                {
                    sCycle = ckbCycle2.Items[x].Value.ToString() + "','";
                    strCycle += sCycle;
                }
            }

            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            profileItem.Cycle = strCycle;
            // Printby is fixed at "E" for this per-employee path. ckbFullMonth is not consulted
            // here; when it is checked, its handler has already selected every cycle item.
            profileItem.Printby = "E";

            OpenDB();
            DbConn.Timeout = 0;
            // Both adapter calls write into DbConn.dbDataSet under the given table names; the
            // payment call fills two tables from one profile.
            adpPayhis.OpenEmpTableToDB(ref DbConn, false, "EMPTABLE", profileItem);
            adpPayhis.OpenPaymentTableToDB(ref DbConn, false, "PAYTABLE", "PAYTABLE2", profileItem);

            // Only a result in which both payment tables are empty counts as no data; rows in
            // either one are enough to render.
            if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count == 0 && DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Count == 0)
            {
                CloseDB();
                return null;
            }

            CloseDB();
            // The data set is returned after CloseDB; its tables stay readable because a DataSet
            // holds its rows in memory. The next Reset in btnGenerate_Click clears it.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Rewrites the 2DB template on disk so that the twelve month columns start at the From
        /// month, then returns the template's relative path. Header row 8 gets month names, row 10
        /// PAYTABLE tags and row 13 PAYTABLE2 tags, in columns 3 to 14.
        /// </summary>
        private string GetGenerateFilename()
        {
            string GenerateFilename = "";
            string fileName = "";
            // The starting month comes from characters 4 and 5 of the From value. A month outside
            // 1 to 12 matches no case, so only the font sizes and row heights below are changed.
            int iPeriod = Convert.ToInt32(ddlPeriodFrom.Text.Trim().Substring(4, 2));

            // The path is relative to this page. The same file is rewritten by every run and later
            // opened by FlexCel.
            fileName = "../upload/reportflex/PayHistoryReport_2DB.xls";
            GenerateFilename = this.Server.MapPath(fileName);
            Aspose.Cells.Workbook Wb = new Aspose.Cells.Workbook();
            Wb.Open(GenerateFilename);

            var WsArr = Wb.Worksheets;
            var Ws1 = WsArr[0];

            var rows = Ws1.Cells;

            // Every case follows one rule: month m goes in column 3 + ((m - start + 12) mod 12).
            // For start 2, January gets (1 - 2 + 12) mod 12 = 11, which is column 14, and February
            // gets column 3. The header row is written twice with the same value.
            switch (iPeriod)
            {
                // With a January start the columns run in calendar order: January in column 3
                // through December in column 14. This case writes into the workbook opened above.
                case 1:
                    rows[8, 3].PutValue("Jan", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 4].PutValue("Feb", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 5].PutValue("Mar", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 6].PutValue("Apr", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 7].PutValue("May", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 8].PutValue("Jun", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 9].PutValue("Jul", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 10].PutValue("Aug", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 11].PutValue("Sep", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 12].PutValue("Oct", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 13].PutValue("Nov", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 14].PutValue("Dec", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 3].PutValue("Jan", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 4].PutValue("Feb", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 5].PutValue("Mar", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 6].PutValue("Apr", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 7].PutValue("May", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 8].PutValue("Jun", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 9].PutValue("Jul", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 10].PutValue("Aug", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 11].PutValue("Sep", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 12].PutValue("Oct", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 13].PutValue("Nov", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 14].PutValue("Dec", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;

                // Cases 2 to 12 reopen the file into a new Workbook before writing, so their
                // changes apply to a freshly loaded copy; the save below writes whichever workbook
                // is current.
                case 2:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 14].PutValue("Jan", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 3].PutValue("Feb", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 4].PutValue("Mar", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 5].PutValue("Apr", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 6].PutValue("May", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 7].PutValue("Jun", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 8].PutValue("Jul", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 9].PutValue("Aug", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 10].PutValue("Sep", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 11].PutValue("Oct", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 12].PutValue("Nov", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 13].PutValue("Dec", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 14].PutValue("Jan", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 3].PutValue("Feb", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 4].PutValue("Mar", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 5].PutValue("Apr", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 6].PutValue("May", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 7].PutValue("Jun", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 8].PutValue("Jul", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 9].PutValue("Aug", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 10].PutValue("Sep", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 11].PutValue("Oct", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 12].PutValue("Nov", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 13].PutValue("Dec", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 3:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 13].PutValue("Jan", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 14].PutValue("Feb", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 3].PutValue("Mar", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 4].PutValue("Apr", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 5].PutValue("May", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 6].PutValue("Jun", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 7].PutValue("Jul", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 8].PutValue("Aug", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 9].PutValue("Sep", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 10].PutValue("Oct", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 11].PutValue("Nov", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 12].PutValue("Dec", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 13].PutValue("Jan", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 14].PutValue("Feb", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 3].PutValue("Mar", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 4].PutValue("Apr", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 5].PutValue("May", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 6].PutValue("Jun", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 7].PutValue("Jul", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 8].PutValue("Aug", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 9].PutValue("Sep", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 10].PutValue("Oct", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 11].PutValue("Nov", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 12].PutValue("Dec", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 4:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 12].PutValue("Jan", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 13].PutValue("Feb", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 14].PutValue("Mar", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 3].PutValue("Apr", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 4].PutValue("May", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 5].PutValue("Jun", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 6].PutValue("Jul", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 7].PutValue("Aug", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 8].PutValue("Sep", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 9].PutValue("Oct", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 10].PutValue("Nov", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 11].PutValue("Dec", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 12].PutValue("Jan", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 13].PutValue("Feb", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 14].PutValue("Mar", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 3].PutValue("Apr", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 4].PutValue("May", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 5].PutValue("Jun", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 6].PutValue("Jul", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 7].PutValue("Aug", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 8].PutValue("Sep", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 9].PutValue("Oct", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 10].PutValue("Nov", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 11].PutValue("Dec", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 5:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 11].PutValue("Jan", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 12].PutValue("Feb", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 13].PutValue("Mar", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 14].PutValue("Apr", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 3].PutValue("May", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 4].PutValue("Jun", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 5].PutValue("Jul", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 6].PutValue("Aug", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 7].PutValue("Sep", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 8].PutValue("Oct", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 9].PutValue("Nov", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 10].PutValue("Dec", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 11].PutValue("Jan", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 12].PutValue("Feb", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 13].PutValue("Mar", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 14].PutValue("Apr", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 3].PutValue("May", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 4].PutValue("Jun", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 5].PutValue("Jul", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 6].PutValue("Aug", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 7].PutValue("Sep", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 8].PutValue("Oct", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 9].PutValue("Nov", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 10].PutValue("Dec", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 6:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 10].PutValue("Jan", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 11].PutValue("Feb", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 12].PutValue("Mar", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 13].PutValue("Apr", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 14].PutValue("May", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 3].PutValue("Jun", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 4].PutValue("Jul", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 5].PutValue("Aug", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 6].PutValue("Sep", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 7].PutValue("Oct", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 8].PutValue("Nov", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 9].PutValue("Dec", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 10].PutValue("Jan", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 11].PutValue("Feb", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 12].PutValue("Mar", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 13].PutValue("Apr", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 14].PutValue("May", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 3].PutValue("Jun", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 4].PutValue("Jul", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 5].PutValue("Aug", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 6].PutValue("Sep", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 7].PutValue("Oct", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 8].PutValue("Nov", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 9].PutValue("Dec", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 7:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 9].PutValue("Jan", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 10].PutValue("Feb", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 11].PutValue("Mar", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 12].PutValue("Apr", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 13].PutValue("May", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 14].PutValue("Jun", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 3].PutValue("Jul", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 4].PutValue("Aug", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 5].PutValue("Sep", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 6].PutValue("Oct", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 7].PutValue("Nov", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 8].PutValue("Dec", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 9].PutValue("Jan", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 10].PutValue("Feb", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 11].PutValue("Mar", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 12].PutValue("Apr", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 13].PutValue("May", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 14].PutValue("Jun", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 3].PutValue("Jul", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 4].PutValue("Aug", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 5].PutValue("Sep", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 6].PutValue("Oct", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 7].PutValue("Nov", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 8].PutValue("Dec", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 8:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 8].PutValue("Jan", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 9].PutValue("Feb", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 10].PutValue("Mar", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 11].PutValue("Apr", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 12].PutValue("May", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 13].PutValue("Jun", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 14].PutValue("Jul", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 3].PutValue("Aug", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 4].PutValue("Sep", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 5].PutValue("Oct", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 6].PutValue("Nov", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 7].PutValue("Dec", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 8].PutValue("Jan", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 9].PutValue("Feb", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 10].PutValue("Mar", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 11].PutValue("Apr", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 12].PutValue("May", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 13].PutValue("Jun", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 14].PutValue("Jul", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 3].PutValue("Aug", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 4].PutValue("Sep", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 5].PutValue("Oct", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 6].PutValue("Nov", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 7].PutValue("Dec", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 9:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 7].PutValue("Jan", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 8].PutValue("Feb", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 9].PutValue("Mar", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 10].PutValue("Apr", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 11].PutValue("May", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 12].PutValue("Jun", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 13].PutValue("Jul", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 14].PutValue("Aug", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 3].PutValue("Sep", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 4].PutValue("Oct", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 5].PutValue("Nov", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 6].PutValue("Dec", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 7].PutValue("Jan", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 8].PutValue("Feb", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 9].PutValue("Mar", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 10].PutValue("Apr", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 11].PutValue("May", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 12].PutValue("Jun", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 13].PutValue("Jul", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 14].PutValue("Aug", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 3].PutValue("Sep", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 4].PutValue("Oct", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 5].PutValue("Nov", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 6].PutValue("Dec", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 10:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 6].PutValue("Jan", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 7].PutValue("Feb", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 8].PutValue("Mar", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 9].PutValue("Apr", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 10].PutValue("May", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 11].PutValue("Jun", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 12].PutValue("Jul", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 13].PutValue("Aug", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 14].PutValue("Sep", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 3].PutValue("Oct", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 4].PutValue("Nov", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 5].PutValue("Dec", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 6].PutValue("Jan", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 7].PutValue("Feb", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 8].PutValue("Mar", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 9].PutValue("Apr", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 10].PutValue("May", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 11].PutValue("Jun", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 12].PutValue("Jul", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 13].PutValue("Aug", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 14].PutValue("Sep", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 3].PutValue("Oct", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 4].PutValue("Nov", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 5].PutValue("Dec", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                case 11:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 5].PutValue("Jan", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 6].PutValue("Feb", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 7].PutValue("Mar", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 8].PutValue("Apr", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 9].PutValue("May", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 10].PutValue("Jun", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 11].PutValue("Jul", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 12].PutValue("Aug", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 13].PutValue("Sep", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 14].PutValue("Oct", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 3].PutValue("Nov", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 4].PutValue("Dec", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 5].PutValue("Jan", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 6].PutValue("Feb", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 7].PutValue("Mar", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 8].PutValue("Apr", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 9].PutValue("May", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 10].PutValue("Jun", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 11].PutValue("Jul", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 12].PutValue("Aug", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 13].PutValue("Sep", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 14].PutValue("Oct", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 3].PutValue("Nov", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 4].PutValue("Dec", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // With a December start, December takes column 3 and January to November take
                // columns 4 to 14, matching the rule (m - 12 + 12) mod 12 = m.
                case 12:
                    Wb = new Aspose.Cells.Workbook();
                    Wb.Open(GenerateFilename);
                    WsArr = Wb.Worksheets;
                    Ws1 = WsArr[0];
                    rows = Ws1.Cells;

                    rows[8, 4].PutValue("Jan", true);
                    rows[10, 4].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    rows[8, 5].PutValue("Feb", true);
                    rows[10, 5].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    rows[8, 6].PutValue("Mar", true);
                    rows[10, 6].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    rows[8, 7].PutValue("Apr", true);
                    rows[10, 7].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    rows[8, 8].PutValue("May", true);
                    rows[10, 8].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    rows[8, 9].PutValue("Jun", true);
                    rows[10, 9].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    rows[8, 10].PutValue("Jul", true);
                    rows[10, 10].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    rows[8, 11].PutValue("Aug", true);
                    rows[10, 11].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    rows[8, 12].PutValue("Sep", true);
                    rows[10, 12].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    rows[8, 13].PutValue("Oct", true);
                    rows[10, 13].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    rows[8, 14].PutValue("Nov", true);
                    rows[10, 14].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    rows[8, 3].PutValue("Dec", true);
                    rows[10, 3].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    rows[8, 4].PutValue("Jan", true);
                    rows[13, 4].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    rows[8, 5].PutValue("Feb", true);
                    rows[13, 5].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    rows[8, 6].PutValue("Mar", true);
                    rows[13, 6].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    rows[8, 7].PutValue("Apr", true);
                    rows[13, 7].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    rows[8, 8].PutValue("May", true);
                    rows[13, 8].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    rows[8, 9].PutValue("Jun", true);
                    rows[13, 9].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    rows[8, 10].PutValue("Jul", true);
                    rows[13, 10].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    rows[8, 11].PutValue("Aug", true);
                    rows[13, 11].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    rows[8, 12].PutValue("Sep", true);
                    rows[13, 12].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    rows[8, 13].PutValue("Oct", true);
                    rows[13, 13].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    rows[8, 14].PutValue("Nov", true);
                    rows[13, 14].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    rows[8, 3].PutValue("Dec", true);
                    rows[13, 3].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
            }
            // All twenty-four amount cells in rows 10 and 13 get font size 7, whichever month came
            // first.
            rows[10, 3].Style.Font.Size = 7;
            rows[10, 4].Style.Font.Size = 7;
            rows[10, 5].Style.Font.Size = 7;
            rows[10, 6].Style.Font.Size = 7;
            rows[10, 7].Style.Font.Size = 7;
            rows[10, 8].Style.Font.Size = 7;
            rows[10, 9].Style.Font.Size = 7;
            rows[10, 10].Style.Font.Size = 7;
            rows[10, 11].Style.Font.Size = 7;
            rows[10, 12].Style.Font.Size = 7;
            rows[10, 13].Style.Font.Size = 7;
            rows[10, 14].Style.Font.Size = 7;
            rows[13, 3].Style.Font.Size = 7;
            rows[13, 4].Style.Font.Size = 7;
            rows[13, 5].Style.Font.Size = 7;
            rows[13, 6].Style.Font.Size = 7;
            rows[13, 7].Style.Font.Size = 7;
            rows[13, 8].Style.Font.Size = 7;
            rows[13, 9].Style.Font.Size = 7;
            rows[13, 10].Style.Font.Size = 7;
            rows[13, 11].Style.Font.Size = 7;
            rows[13, 12].Style.Font.Size = 7;
            rows[13, 13].Style.Font.Size = 7;
            rows[13, 14].Style.Font.Size = 7;

            // Rows 9, 11 and 12 are set to height 2 on every run, so these rows stay narrow in the
            // saved template.
            rows.SetRowHeight(9, 2);
            rows.SetRowHeight(11, 2);
            rows.SetRowHeight(12, 2);
            // Saves over the template, then ends Excel processes, in the same way as WriteToExcel.
            Wb.Save(GenerateFilename);

            KillProcess("Excel");

            // Returns the relative path, not the mapped physical path that was saved.
            return fileName;
        }

        /// <summary>
        /// Returns the full English month name for "1" to "12" and "" for other numbers.
        /// Int32.Parse throws on text that is not a number. The parameter variable is reused to
        /// hold the result.
        /// </summary>
        public string GetMonthName(string sMonth)
        {
            int iMonth = Int32.Parse(sMonth);
            switch (iMonth)
            {
                case 1:
                    sMonth = "January"; break;
                case 2:
                    sMonth = "February"; break;
                case 3:
                    sMonth = "March"; break;
                case 4:
                    sMonth = "April"; break;
                case 5:
                    sMonth = "May"; break;
                case 6:
                    sMonth = "June"; break;
                case 7:
                    sMonth = "July"; break;
                case 8:
                    sMonth = "August"; break;
                case 9:
                    sMonth = "September"; break;
                case 10:
                    sMonth = "October"; break;
                case 11:
                    sMonth = "November"; break;
                case 12:
                    sMonth = "December"; break;
                default:
                    sMonth = ""; break;
            }

            return sMonth;
        }

        /// <summary>
        /// Sets strMonth to the texts of the selected cycle items joined with "/", or to "Full
        /// Month" when the full-month box is checked. It also builds a comma-joined value list in
        /// the local sValue.
        /// </summary>
        private void GetCycle()
        {
            string sValue = string.Empty;
            strMonth = string.Empty;

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sValue = sValue + ckbCycle1.Items[i].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sValue = sValue + ckbCycle2.Items[i].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }

            }

            // sValue and strMonth grow together, so one length test covers both. Selected texts A
            // and B become "A/B/", which is trimmed to "A/B".
            if (sValue.Length != 0)
            {
                sValue = sValue.Substring(0, sValue.Length - 1);
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }


            // Full month overrides any individual selection, including a partial one, because it
            // is checked after the loops.
            if (ckbFullMonth.Checked)
            {
                sValue = "E,M,S,B,1,2,3,4,5";
                strMonth = "Full Month";
            }


        }



        /// <summary>
        /// Fills the employee dropdowns from DbConn through the shared WebControl helper, limited
        /// by XQuery, UQuery and the FromDate to ToDate window. Each list is passed its own year
        /// argument, and the defaults match empddlDatabinding().
        /// </summary>
        private void empddlDatabinding(string FromYr, string ToYr)
        {

            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, FromYr.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, ToYr.ToString());

            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Reads any named setup parameter from the "ePayroll" group through the base adapter.
        /// </summary>
        public string GetPayHistorySetting(string miscParam)
        {
            return Base_Obj.LoadSetupParam(miscParam, "ePayroll");
        }

        /// <summary>
        /// Builds the temporary-employee SQL text for the periods in the given profile item. It
        /// uses the same company mapping, XQuery and wage clause as empddlDatabinding, but adds no
        /// company filter and no IsHideWage flag.
        /// </summary>
        public string GetTempEmployeeQuery(PayhisProfileItem payHistItem)
        {
            Query query = new Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
            { 
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
            });
            query.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();
            query.PeriodIn = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetPeriodRangeQueryString(payHistItem.PeriodFrom, payHistItem.PeriodTo);
            query.Period = payHistItem.PeriodTo;

            string tmpEmpQuery = string.Empty;
            tmpEmpQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetTempEmployeeQuery(query);

            return tmpEmpQuery;
        }

        /// <summary>
        /// Page_Load already calls OnOffControl on every request, so on this postback it runs once
        /// more here after the new selection is known.
        /// </summary>
        protected void rdoReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnOffControl();
        }

        /// <summary>
        /// Adjusts the form to the selected report type. PH shows the pay cycles and the period
        /// range; ALA and ALG show a single locked period set to the login period; only ALG shows
        /// the pay date row. Any value other than PH or ALA follows the ALG branch.
        /// </summary>
        private void OnOffControl()
        {
            string reportType = rdoReportType.SelectedValue;

            if (reportType == "PH")
            {
                extra1.Visible = false;
                payCycle.Visible = true;
                ddlPeriodTo.Visible = true;
                lblPeriodTo.Visible = true;
                // Coming back to PH from a locked period resets From to month 01 of the login
                // year, so the range does not start at the login period the other types forced.
                if (!ddlPeriodFrom.Enabled)
                    ddlPeriodFrom.SelectedValue = LoginSession.Period.ToString().Substring(0,4) + "01";
                ddlPeriodFrom.Enabled = true;
                lblPeriodFrom.Text = "Period From";
            }
            else if (reportType == "ALA")
            {
                // SelectedValue must be one of the bound periods; BindDDLPeriod loads the login
                // year and the year before it, so the login period is listed.
                extra1.Visible = false;
                payCycle.Visible = false;
                ddlPeriodTo.Visible = false;
                lblPeriodTo.Visible = false;
                lblPeriodFrom.Text = "Period";
                ddlPeriodFrom.SelectedValue = LoginSession.Period;
                ddlPeriodFrom.Enabled = false;
            }
            else
            {
                // extra1 holds the pay date box; it is shown only in this branch because LoadData
                // parses txtPayDate only for ALG.
                extra1.Visible = true;
                payCycle.Visible = false;
                ddlPeriodTo.Visible = false;
                lblPeriodTo.Visible = false;
                lblPeriodFrom.Text = "Period";
                ddlPeriodFrom.SelectedValue = LoginSession.Period;
                ddlPeriodFrom.Enabled = false;
            }
        }

        private int Validation()
        {
            return 0;
        }
        /// <summary>
        /// Dispatches the generate button by report type, always asking for Excel output. For ALG
        /// it first requires a pay date that DateTime.TryParse accepts, warning the user otherwise.
        /// </summary>
        protected void btnGenerateAllType_Click(object sender, EventArgs e)
        {
            string reportType = rdoReportType.SelectedValue;

            if (reportType == "PH")
            {
                GeneratePayHisotryReport(ReportFormat.Excel);
            }
            else if (reportType == "ALA")
            {
                GenerateAnnualLeaveAccrual(ReportFormat.Excel);
            }
            else if (reportType == "ALG")
            {
                // The TryParse check lets LoadData call DateTime.Parse on the same text in the
                // same request without a format error.
                if (!string.IsNullOrEmpty(txtPayDate.Text))
                {
                    DateTime test;
                    if (DateTime.TryParse(txtPayDate.Text, out test))
                    {
                        GenerateAnnualLeaveAccrualGL(ReportFormat.Excel);
                    }
                    else
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please insert a valid document date!");
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please insert document date!");
                }
            }
        }

        /// <summary>
        /// Builds the ALA workbook and streams it as an xlsx download named after the login company
        /// and period. When CreateReport_ALA returns null, nothing more happens here, because that
        /// method has already shown its prompt.
        /// </summary>
        private void GenerateAnnualLeaveAccrual(ReportFormat reportFormat)
        {
            string reportType = rdoReportType.SelectedValue;
            string period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            FlexCel.Core.ExcelFile xls = null;
            xls = CreateReport_ALA();

            if (xls != null)
            {
                using (MemoryStream SaveStream = new MemoryStream())
                {
                    string fileName = GetGenerateFilename(Convert.ToInt32(period), reportType);

                    // Rows are autofitted with a 1.1 adjustment factor, and columns 2 to 165 are
                    // autofitted with the same factor.
                    xls.AutofitRowsOnWorkbook(true, false, float.Parse("1.1"));
                    xls.AutofitCol(2, 165, false, float.Parse("1.1"));

                    xls.Save(SaveStream, FlexCel.Core.TFileFormats.Xlsx);
                    SaveStream.Position = 0;
                    Response.Clear();
                    
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    // The download name is the login company, then "_AL Accrual Details Report ",
                    // then the login period, then ".xlsx".
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + LoginSession.Company + "_AL Accrual Details Report " + LoginSession.Period + ".xlsx");
                    Response.AddHeader("Content-Length", (SaveStream.Length).ToString());
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(SaveStream.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Same output steps as GenerateAnnualLeaveAccrual, built from CreateReport_ALG, with the
        /// download named "_AL Accrual Report  " (two spaces) followed by the login period.
        /// </summary>
        private void GenerateAnnualLeaveAccrualGL(ReportFormat reportFormat)
        {
            string reportType = rdoReportType.SelectedValue;
            string period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            FlexCel.Core.ExcelFile xls = null;
            xls = CreateReport_ALG();

            if (xls != null)
            {
                using (MemoryStream SaveStream = new MemoryStream())
                {
                    string fileName = GetGenerateFilename(Convert.ToInt32(period), reportType);

                    xls.AutofitRowsOnWorkbook(true, false, float.Parse("1.1"));
                    xls.AutofitCol(2, 165, false, float.Parse("1.1"));

                    xls.Save(SaveStream, FlexCel.Core.TFileFormats.Xlsx);
                    SaveStream.Position = 0;
                    Response.Clear();
                    
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + LoginSession.Company + "_AL Accrual Report  " + LoginSession.Period + ".xlsx");
                    Response.AddHeader("Content-Length", (SaveStream.Length).ToString());
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(SaveStream.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
        }

        private void GeneratePayHisotryReport()
        {
        }

        /// <summary>
        /// Builds the pay history workbook through CreateReport(); a null result has already been
        /// reported there by a prompt.
        /// </summary>
        private void GeneratePayHisotryReport(ReportFormat reportFormat)
        {
            string reportType = rdoReportType.SelectedValue;
            string period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            FlexCel.Core.ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream SaveStream = new MemoryStream())
                {
                    string fileName = GetGenerateFilename(Convert.ToInt32(period), reportType);
                }
            }
        }

        /// <summary>
        /// Builds the pay history workbook like ExportReport but writes it to a file on the server
        /// and stores the path in session, for btnHiddenLoadReport_Click to send and delete later.
        /// </summary>
        public void GenerateReportToFolder(ReportFormat reportFormat)
        {
            Method = "Export";
            FlexCel.Core.ExcelFile xls = null;
            if (Base_Obj.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                xls = CreateReport_Customize();
            else
                xls = CreateReport();

            if (xls != null)
            {
                // A new GUID in the name gives each run its own file, so parallel requests do not
                // overwrite each other's output.
                string fileName = "payHistory_" + Guid.NewGuid().ToString();
                string folderPath = Server.MapPath("~/ePayroll/Upload/ReportFlex/TempPayHistory/");
                fileName = reportFormat == ReportFormat.PDF ? fileName + ".pdf" : fileName + ".xlsx";
                string filePath = Path.Combine(folderPath, fileName);

                // The folder is created on first use. The delete covers the case of a file already
                // existing at the generated path.
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (MemoryStream SaveStream = new MemoryStream())
                {
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport())
                        {
                            FlexCel.Core.TPaperSize paperSize = FlexCel.Core.TPaperSize.A4;
                            Pdf.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                            Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            Pdf.Workbook = xls;
                            Pdf.BeginExport(SaveStream);
                            Pdf.ExportSheet();
                            Pdf.EndExport();
                            SaveStream.Position = 0;
                            File.WriteAllBytes(filePath, SaveStream.ToArray());
                        }
                    }
                    else
                    {
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(SaveStream, FlexCel.Core.TFileFormats.Xlsx);
                        SaveStream.Position = 0;
                        File.WriteAllBytes(filePath, SaveStream.ToArray());
                    }
                }

                // The session key includes the user id, so each user's last generated file is
                // tracked separately.
                Session["payHistory_" + sUserId] = filePath;
            }
            else
            {
                if (!string.IsNullOrEmpty(adpPayhis.ErrMsg))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, adpPayhis.ErrMsg);
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data.");
                }
            }
        }
        #endregion Button

        /// <summary>
        /// Background task handler for the progress bar. It clears the user's stored result and
        /// message, marks logging with "TRUE", exposes the task arguments through eo while
        /// generating so progress can be reported, then reports 100.
        /// </summary>
        protected void ProgressBar1_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            try
            {
                // Clearing both keys first means btnHiddenLoadReport_Click never finds a file or
                // message left by an earlier run.
                Session["payHistory_" + sUserId] = null;
                Session["payHistory_Msg_" + sUserId] = null;
                Session["payHistory_Msg_Log" + sUserId] = "TRUE";

                // eo is set to null again before the final update, so later calls on this page do
                // not report to a finished task.
                eo = e;
                e.UpdateProgress(0);
                GeneratePayHisotryReport();
                eo = null;
                e.UpdateProgress(100);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }
        /// <summary>
        /// Sends the file stored by GenerateReportToFolder and deletes it. A stored message is
        /// thrown as an exception instead of sending a file.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            // A message under payHistory_Msg_ takes priority over any stored file path and ends
            // the handler by throwing.
            if (Session["payHistory_Msg_" + sUserId] != null)
            {
                string aStrMsg = Session["payHistory_Msg_" + sUserId].ToString();
                throw new Exception(aStrMsg);
            }

            string TemplatePath = "";
            if (Session["payHistory_" + sUserId] != null)
                TemplatePath = Session["payHistory_" + sUserId].ToString();

            // The bytes are read into memory before the file is deleted, so each generated file
            // can be downloaded once. When no path was stored, ReadAllBytes receives an empty path
            // and throws.
            byte[] content = System.IO.File.ReadAllBytes(TemplatePath);
            System.IO.File.Delete(TemplatePath);

            if (TemplatePath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.pdf");
                Response.AddHeader("Content-Length", content.Length.ToString());
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/pdf";
                Response.BinaryWrite(content.ToArray());
                Response.Flush();
                Response.End();
            }
            else if (TemplatePath.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                // The zip branch sets Buffer and sends no Content-Length header, unlike the pdf
                // and xlsx branches.
                Response.Clear();
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.zip");
                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.BinaryWrite(content.ToArray());
                Response.Flush();
                Response.End();
            }
            else
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.xlsx");
                Response.AddHeader("Content-Length", content.Length.ToString());
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(content.ToArray());
                Response.Flush();
                Response.End();
            }
        }

        /// <summary>
        /// Runs the SQL for the selected report type and adds its result table to DbConn's data
        /// set, which it returns. PH adds nothing here, ALA adds "ALAReport" and ALG adds
        /// "ALGReport"; both queries take the period and employee range as parameters and append
        /// the filter clauses as raw SQL.
        /// </summary>
        public DataSet LoadData(bool isNonPivot = false)
        {
            string reportType = rdoReportType.SelectedValue;

            string XQuery = string.Empty;
            string UQuery = string.Empty;
            string WageQuery = string.Empty;
            string sql = string.Empty;
            bool isFilled;
            Dictionary<string, object> myParam = new Dictionary<string, object>();

            // The XQuery, UQuery and WageQuery locals start empty, so each clause is added only
            // when its session setting applies.
            if (!string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery))
            {
                XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            // The user query is included only when the session flag sIsQuery is "Y".
            if (EPayrollSession.sIsQuery == "Y")
            {
                UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            }
            // With wage hiding mode "Q", the session's WQuery is appended after EMPLOYEE.EMP_NO <>
            // '' inside NOT (...), so rows for which that combined condition holds are left out.
            if (EPayrollSession.sIsWageHIde == "Q")
            {
                WageQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
            }

            OpenDB();
            // No table is added for PH, so callers get DbConn's data set as it is.
            if (reportType == "PH")
            {
            }
            else if (reportType == "ALA")
            {
                try
                {
                    DataTable dt = new DataTable();
                    // The values travel as parameters; endPeriod is the login year followed by
                    // "12". The three filter clauses are spliced into the text below and must each
                    // begin with their own AND.
                    myParam.Add("period", LoginSession.Period);
                    myParam.Add("endPeriod", LoginSession.Period.Substring(0, 4) + "12");
                    myParam.Add("empFrom", ddlFromEmployee.SelectedValue);
                    myParam.Add("empTo", ddlToEmployee.SelectedValue);

                    // AMOUNT is NEW_SALARY/26 cast to decimal(10,2), times TXBALANCE. EPF_ER
                    // rounds AMOUNT below 5000 up to a multiple of 20, takes 13% and rounds up, or
                    // above 5000 rounds AMOUNT to hundreds and takes 12%: salary 2600 with balance
                    // 4 gives 400 and 52, and 410 gives 420 × 0.13 = 54.6, rounded up to 55.
                    // Exactly 5000 matches neither WHEN, so EPF_ER and TOTAL_AMT are NULL. Inner
                    // joins drop employees lacking CST or OCU codes or leave rows for either
                    // period.
                    sql = "SELECT A.EMP_NO, A.EMP_NAME, A.COST_CENTRE, A.DIVISION, A.SAP, A.COST_CENTRE_DESC, A.OCCUPATION_DESC, A.CATEGORY, A.HIRED_DATE, A.TERMINATION_DATE, A.NEW_SALARY, A.TXTOTAL_TOTAL, A.TXTOTAL, A.TXBF, A.TXENTITLE, A.TXTAKE, A.TXBALANCE,\r\n"
                        + "FORMAT(A.AMOUNT, 'N2') [AMOUNT], A.EPF_ER, FORMAT(A.AMOUNT + A.EPF_ER, 'N2') [TOTAL_AMT]\r\n"
                        + "FROM (\r\n"
                        + "          SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, LTRIM(RTRIM(EMPSERV.COST_CENTRE)) [COST_CENTRE], LTRIM(RTRIM(EMPSERV.DIVISION)) [DIVISION], LTRIM(RTRIM(EMPSERV.COST_CENTRE)) + LTRIM(RTRIM(EMPSERV.DIVISION)) [SAP], CODECST.[DESC] [COST_CENTRE_DESC], CODEOCC.[DESC] [OCCUPATION_DESC],\r\n"
                        + "          EMPSERV.CATEGORY, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPSERV.NEW_SALARY, [EMP_LVTX_TOTAL].TXTOTAL [TXTOTAL_TOTAL], EMP_LVTX.TXTOTAL, EMP_LVTX.TXBF, EMP_LVTX.TXENTITLE, EMP_LVTX.TXTAKE, EMP_LVTX.TXBALANCE,\r\n"
                        + "          (CAST((EMPSERV.NEW_SALARY/26) AS decimal(10,2)) * EMP_LVTX.TXBALANCE) [AMOUNT], \r\n"
                        + "          CASE \r\n"
                        + "              WHEN (CAST((EMPSERV.NEW_SALARY/26) AS decimal(10,2)) * EMP_LVTX.TXBALANCE) < 5000 THEN CEILING((CEILING((CAST((EMPSERV.NEW_SALARY/26) AS decimal(10,2)) * EMP_LVTX.TXBALANCE)/20.0) * 20) * 0.13)\r\n"
                        + "              WHEN (CAST((EMPSERV.NEW_SALARY/26) AS decimal(10,2)) * EMP_LVTX.TXBALANCE) > 5000 THEN (ROUND((CAST((EMPSERV.NEW_SALARY/26) AS decimal(10,2)) * EMP_LVTX.TXBALANCE), -2) * 0.12)\r\n"
                        + "          END AS [EPF_ER]\r\n"
                        + "          FROM dbo.EMPLOYEE \r\n"
                        + "          INNER JOIN dbo.EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO\r\n"
                        + "          INNER JOIN dbo.CODE [CODECST] ON [CODECST].CODE = EMPSERV.COST_CENTRE AND [CODECST].CATEGORY = 'CST'\r\n"
                        + "          INNER JOIN dbo.CODE [CODEOCC] ON [CODEOCC].CODE = EMPSERV.OCCUPATION AND [CODEOCC].CATEGORY = 'OCU'\r\n"
                        + "          INNER JOIN dbo.EMP_LVTX [EMP_LVTX_TOTAL] ON [EMP_LVTX_TOTAL].EMPCODE = EMPLOYEE.EMP_NO AND [EMP_LVTX_TOTAL].FIN_PERIOD + [EMP_LVTX_TOTAL].MONTH = @endPeriod\r\n"
                        + "          INNER JOIN dbo.EMP_LVTX  ON EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND EMP_LVTX.FIN_PERIOD + EMP_LVTX.MONTH = @period\r\n"
                        + "          WHERE \r\n"
                        + "          EMPSERV.PERIOD = @period\r\n"
                        + "          AND EMPLOYEE.EMP_NO BETWEEN @empFrom AND @empTo\r\n"
                        + "          " + XQuery + UQuery + WageQuery + "\r\n"
                        + ") [A]\r\n"
                        + "ORDER BY A.HIRED_DATE";

                    // FillTable returns false on failure and sets ErrMsg; the throw turns that
                    // into an exception, which the catch below rethrows.
                    isFilled = DbConn.FillTable(sql, false, ref dt, myParam);
                    if (!isFilled)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                    // The table name is what the ALA template refers to, so renaming it would
                    // break the template binding.
                    dt.TableName = "ALAReport";
                    DbConn.dbDataSet.Tables.Add(dt);
                }
                catch (Exception)
                {
                    // Any failure in this block surfaces as a new exception whose message is
                    // DbConn.ErrMsg.
                    throw new Exception(DbConn.ErrMsg);
                }
            }
            else if (reportType == "ALG")
            {
                try
                {
                    DataTable dt = new DataTable();
                    myParam.Add("period", LoginSession.Period);
                    myParam.Add("endPeriod", LoginSession.Period.Substring(0, 4) + "12");
                    myParam.Add("empFrom", ddlFromEmployee.SelectedValue);
                    myParam.Add("empTo", ddlToEmployee.SelectedValue);
                    // The document date is passed as a DateTime parameter and copied into a DATE
                    // variable at the top of the query.
                    myParam.Add("sDocumentDate", DateTime.Parse(txtPayDate.Text));

                    // Builds text from the first day of the period: a period ending in 03 gives
                    // "Acc AL Mar-" followed by the two-digit year. The yyyyMMdd text form
                    // converts the same way whatever the server's date settings.
                    string accrualText = "CONCAT('Acc AL ',FORMAT(CONVERT(DATETIME, @period + '01'), 'MMM', 'en-US') , '-' , FORMAT(CONVERT(DATETIME, @period + '01'),'yy'))";
                    // The same AMOUNT expression as in the ALA query, kept in one string so both
                    // halves of the union compute it the same way.
                    string amountSql = "(CAST((EMPSERV.NEW_SALARY/26) AS decimal(10,2)) * EMP_LVTX.TXBALANCE)";
                    // The same two-branch EPF_ER rule as in ALA, with the same NULL result for an
                    // amount of exactly 5000.
                    string epfSql = "          CASE\r\n"
                        + "              WHEN " + amountSql + " < 5000 THEN CEILING((CEILING(" + amountSql + "/20.0) * 20) * 0.13)\r\n"
                        + "              WHEN " + amountSql + " > 5000 THEN (ROUND(" + amountSql + ", -2) * 0.12)\r\n"
                        + "          END [EPF_ER],\r\n";
                    // Shared FROM and WHERE for both halves. Only employees with a leave row for
                    // the period itself are included, and there is no year-end join as in ALA.
                    string fromSql = "          FROM dbo.EMPLOYEE \r\n"
                        + "          INNER JOIN dbo.EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO\r\n"
                        + "          INNER JOIN dbo.EMP_LVTX ON EMP_LVTX.EMPCODE = EMPSERV.EMP_NO AND CONCAT(EMP_LVTX.FIN_PERIOD, EMP_LVTX.MONTH) = @period\r\n"
                        + "          WHERE \r\n"
                        + "          EMPSERV.PERIOD = @period\r\n"
                        + "          AND EMPLOYEE.EMP_NO BETWEEN @empFrom AND @empTo\r\n"
                        + "          " + XQuery + UQuery + WageQuery + "\r\n";

                    // The first half groups per cost centre and division, with POSTING_KEY 40 when
                    // the summed total is above 0 and 50 otherwise. The second half leaves out
                    // those columns, so all employees collapse into one row with the opposite key.
                    // UNION takes column names from the first half, removes duplicate rows, and
                    // ORDER BY COST_CENTER puts the second half's empty cost centre first.
                    sql = "DECLARE @DocumentDate DATE; SET @DocumentDate = @sDocumentDate;\r\n"
                        + "SELECT A.DOCUMENT_DATE, A.DOC_TYPE, A.COMPANY_CODE, A.POSTING_DATE, A.CURRENCY, A.REF_NUM, A.DOC_HEADER_TXT,\r\n"
                        + "CASE WHEN SUM(A.AMOUNT + A.EPF_ER) > 0 THEN 40 ELSE 50 END [POSTING_KEY], FORMAT(SUM(A.AMOUNT + A.EPF_ER), 'N2') [TOTAL_AMT], A.GL_AC, A.DESCRIPTION, A.COMP_GRP_CRCY,A.INDEX_CRCY, A.AMT_IN_LC, A.TAX_CODE, A.JURISDICTION_CODE,\r\n"
                        + "A.PAYMENT_TERMS, A.COST_CENTER, A.PROFIT_CENTER, A.PROFITABILITY_SEGMENT, A.CUSTOMER, A.MATERIAL_NO, A.QTY, A.UNIT_OF_MEASURE,A.ASSIGNMENT_FIELD,A.TEXT, A.REVERSAL_CODE, A.REVERSAL_DATE, A.NEW_COMP, A.TRADING_PARTNER\r\n"
                        + "FROM (\r\n"
                        + "          SELECT CAST(@DocumentDate AS DATE) [DOCUMENT_DATE], 'ZA' [DOC_TYPE], '8210' [COMPANY_CODE], CAST(@DocumentDate AS DATE) [POSTING_DATE], 'MYR' [CURRENCY],\r\n"
                        + "          " + accrualText + " [REF_NUM]," + accrualText + " [DOC_HEADER_TXT], '' [POSTING_KEY], \r\n"
                        + "          " + amountSql + " [AMOUNT],\r\n"
                        + epfSql
                        + "          '602001' [GL_AC], 'Paid time off' [DESCRIPTION], '' [COMP_GRP_CRCY],'' [INDEX_CRCY],'' [AMT_IN_LC],'' [TAX_CODE],'' [JURISDICTION_CODE], '' [PAYMENT_TERMS],CONCAT(LTRIM(RTRIM(EMPSERV.COST_CENTRE)), LTRIM(RTRIM(EMPSERV.DIVISION))) [COST_CENTER],\r\n"
                        + "          LTRIM(RTRIM(EMPSERV.DIVISION)) [PROFIT_CENTER], '' [PROFITABILITY_SEGMENT],'' [CUSTOMER],'' [MATERIAL_NO],'' [QTY],'' [UNIT_OF_MEASURE], " + accrualText + " [ASSIGNMENT_FIELD], \r\n"
                        + "          " + accrualText + " [TEXT], '02' [REVERSAL_CODE],  DATEADD(DAY, 1, @DocumentDate) [REVERSAL_DATE], '' [NEW_COMP], '' [TRADING_PARTNER]\r\n"
                        + fromSql
                        + ") [A]\r\n"
                        + "GROUP BY \r\n"
                        + "A.DOCUMENT_DATE, A.DOC_TYPE, A.COMPANY_CODE, A.POSTING_DATE, A.CURRENCY, A.REF_NUM, A.DOC_HEADER_TXT, A.POSTING_KEY,A.GL_AC, A.DESCRIPTION, A.COMP_GRP_CRCY, A.INDEX_CRCY, A.AMT_IN_LC, A.TAX_CODE, A.JURISDICTION_CODE, A.PAYMENT_TERMS, \r\n"
                        + "A.COST_CENTER, A.PROFIT_CENTER, A.PROFITABILITY_SEGMENT, A.CUSTOMER, A.MATERIAL_NO, A.QTY, A.UNIT_OF_MEASURE,A.ASSIGNMENT_FIELD,A.TEXT, A.REVERSAL_CODE, A.REVERSAL_DATE, A.NEW_COMP, A.TRADING_PARTNER\r\n"
                        + "UNION\r\n"
                        + "SELECT B.DOCUMENT_DATE, B.DOC_TYPE, B.COMPANY_CODE, B.POSTING_DATE, B.CURRENCY, B.REF_NUM, B.DOC_HEADER_TXT, CASE WHEN SUM(B.AMOUNT + B.EPF_ER) < 0 THEN 40 ELSE 50 END [POSTING_KEY],\r\n"
                        + "FORMAT(SUM(B.AMOUNT + B.EPF_ER), 'N2') [TOTAL_AMT], B.GL_AC, B.DESCRIPTION, B.COMP_GRP_CRCY, B.INDEX_CRCY, B.AMT_IN_LC, B.TAX_CODE, B.JURISDICTION_CODE,B.PAYMENT_TERMS, '', '6413', B.PROFITABILITY_SEGMENT, B.CUSTOMER,\r\n"
                        + "B.MATERIAL_NO, B.QTY, B.UNIT_OF_MEASURE,B.ASSIGNMENT_FIELD,B.TEXT, B.REVERSAL_CODE, B.REVERSAL_DATE, B.NEW_COMP, B.TRADING_PARTNER\r\n"
                        + "FROM (\r\n"
                        + "          SELECT CAST(@DocumentDate AS DATE) [DOCUMENT_DATE],'ZA' [DOC_TYPE], '8210' [COMPANY_CODE], CAST(@DocumentDate AS DATE) [POSTING_DATE], 'MYR' [CURRENCY],\r\n"
                        + "          " + accrualText + " [REF_NUM], " + accrualText + " [DOC_HEADER_TXT], '' [POSTING_KEY], \r\n"
                        + "          " + amountSql + " [AMOUNT],\r\n"
                        + epfSql
                        + "          '602001' [GL_AC], 'Payroll accruals' [DESCRIPTION], '' [COMP_GRP_CRCY],'' [INDEX_CRCY],'' [AMT_IN_LC],'' [TAX_CODE],'' [JURISDICTION_CODE], '' [PAYMENT_TERMS],\r\n"
                        + "          '' [PROFITABILITY_SEGMENT],'' [CUSTOMER],'' [MATERIAL_NO],'' [QTY],'' [UNIT_OF_MEASURE], " + accrualText + " [ASSIGNMENT_FIELD], \r\n"
                        + "          " + accrualText + " [TEXT], '02' [REVERSAL_CODE],  DATEADD(DAY, 1, @DocumentDate) [REVERSAL_DATE], '' [NEW_COMP], '' [TRADING_PARTNER]\r\n"
                        + fromSql
                        + ") [B]\r\n"
                        + "GROUP BY\r\n"
                        + "B.DOCUMENT_DATE, B.DOC_TYPE, B.COMPANY_CODE, B.POSTING_DATE, B.CURRENCY, B.REF_NUM, B.DOC_HEADER_TXT, B.POSTING_KEY,B.GL_AC, B.DESCRIPTION, B.COMP_GRP_CRCY,\r\n"
                        + "B.INDEX_CRCY, B.AMT_IN_LC, B.TAX_CODE, B.JURISDICTION_CODE, B.PAYMENT_TERMS, B.PROFITABILITY_SEGMENT, B.CUSTOMER, B.MATERIAL_NO, B.QTY, B.UNIT_OF_MEASURE,B.ASSIGNMENT_FIELD,\r\n"
                        + "B.TEXT, B.REVERSAL_CODE, B.REVERSAL_DATE, B.NEW_COMP, B.TRADING_PARTNER\r\n"
                        + "ORDER BY COST_CENTER";

                    // A false result carries DbConn.ErrMsg into the exception, and the catch then
                    // replaces it with the same message.
                    isFilled = DbConn.FillTable(sql, false, ref dt, myParam);
                    if (!isFilled)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                    dt.TableName = "ALGReport";
                    DbConn.dbDataSet.Tables.Add(dt);
                }
                catch (Exception)
                {
                    throw new Exception(DbConn.ErrMsg);
                }
            }
            // The connection is closed before returning; the returned data set keeps its tables in
            // memory for the template run.
            CloseDB();

            return DbConn.dbDataSet;
        }
    }
    
}
