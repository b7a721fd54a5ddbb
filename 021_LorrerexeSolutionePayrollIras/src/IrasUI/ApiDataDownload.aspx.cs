/*
 * Shows a grid of IRAS API submission records for the login year and lets the user download a
 * record's stored document JSON or IRAS message as a file. On first load Page_Load fills the
 * company, user and revision lists and then calls GetApiData, which runs GetData. GetData reads
 * the dropdowns, queries the adapter, turns status and document codes into words, sums TOTAL and
 * binds the grid. Each dropdown's change handler runs the same query again. GvMain_RowCommand
 * serves downloads from the table GetData cached in Session["gvMain"], and the chosen company is
 * kept in Session so a later first load can restore it.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Iras.Api;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ApiDataDownload : EPayrollBasePage
    {
        private String sFormat = String.Empty;
        public String SubmissionType = "";
        private String batchInd = "";
        private String revision = "";

        /// <summary>
        /// Returns the company code the user last picked in ddlCompanyCodeByRcbNo, or an empty
        /// string when Session holds nothing or an empty value, so callers only need to test
        /// against String.Empty.
        /// </summary>
        private String SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != String.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }

                return String.Empty;
            }
        }

        private String sCompnayCode = String.Empty, sYear = String.Empty, sfilePath = String.Empty, sCompanyCode = String.Empty;
        private Boolean bResult = false;
        private StringBuilder sbErrLog = new StringBuilder();
        private IR8ParamItem itemIR8 = new IR8ParamItem();
        private EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// The page object is new on each request, so this is rebuilt every time and Page_Load
        /// fills it again on postbacks; only controls and Session carry values between requests.
        /// </summary>
        private CommonClass item = new CommonClass();

        private Int32 iZeroCount = 0;
        private String ZerorizeList = String.Empty;
        private List<StringBuilder> sbList = new List<StringBuilder>();
        private List<String> fileNameLsit = new System.Collections.Generic.List<string>();


        LoginToken loginToken;
        PayrollToken ePayrollToken;

        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";

            Session["success_year_off_assessment"] = null;
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
            }

            lblHeader.Text = "Download API Data (IRAS Format)";
            lblTotalCount.Visible = true;
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            // Read on every request, postbacks included, so these hold the values the dropdowns
            // posted back.
            batchInd = ddlBatchIndi.SelectedValue;
            revision = ddlRevision.SelectedValue;
            if (!IsPostBack)
            {
                // The revision list matters only for batch indicator A, so its list and label are
                // shown only then; ddlBatchIndi_SelectedIndexChanged repeats this check when the
                // indicator changes.
                ddlRevision.Visible = ddlBatchIndi.SelectedValue == "A";
                lblRevision.Visible = ddlBatchIndi.SelectedValue == "A";
                CommonAdapter ca = new CommonAdapter();
                item.sCompanyCode = PayrollSession.sCompanyCode;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                item.sYear = loginToken.Year;
                // The connection stays open through the company lookup and BindRevision, which
                // both use DbConn, and is closed before GetApiData, which opens its own.
                OpenDB();
                this.GetUser(ePayrollToken.SUserId);
                // The control rejects a SelectedValue that is not in its items, so the login user
                // is chosen only when present; otherwise the blank entry is chosen first.
                ddlUserID.SelectedValue = ddlUserID.Items.FindByValue(ePayrollToken.SUserId) != null ? ePayrollToken.SUserId : "";
                if (ddlUserID.SelectedValue == "" && ddlUserID.Items.Count > 1)
                    ddlUserID.SelectedIndex = 1;  //select non-blank, first record
                // ALL loads every company under the registration number and restores the company
                // saved in Session when it is still in the list; otherwise the blank entry stays
                // selected.
                if (item.sCompanyCode == "ALL")
                {
                    DataTable dtTemp = new DataTable();
                    if (!ca.LoadCompanyByUEN(ref DbConn, false, ref dtTemp, PayrollSession.CompanyRegistrationNumber))
                    {
                        base.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB(); return;
                    }

                    if (dtTemp.Rows.Count > 0)
                    {
                        DataColumn descriptionColumn = dtTemp.Columns.Add("DESC_CODE");
                        // The computed column joins column 1 with column 0 in brackets, so a name
                        // Alpha with code A01 reads "Alpha [A01]"; the view is sorted by column 1.
                        descriptionColumn.Expression = dtTemp.Columns[1].ColumnName + "+' ['+" + dtTemp.Columns[0].ColumnName + "+']'";
                        dtTemp.DefaultView.Sort = dtTemp.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dtTemp; ddlCompanyCodeByRcbNo.DataBind();
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem("", "")); ddlCompanyCodeByRcbNo.SelectedValue = "";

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
                    // For a single company the list holds just that code, already selected, so
                    // GetData always has a company to query.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }
                // Must run after item.sCompanyCode and item.sYear are set, because the revision
                // lookup reads them from item.
                BindRevision();
                CloseDB();
                GetApiData();
                // Upper-cased and trimmed with a trailing underscore, so a code "abc " becomes
                // "ABC_".
                sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";

                itemIR8.YEAR = ((LoginToken)Session["LoginToken"]).Year;
                itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                itemIR8.LOGIN_COUNTRY = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();
            }

            item.sProfileCode = PayrollSession.sCompanyProfileCode;
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one, so login year 2024 gives 2025.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The date range runs from 1 January to 31 December of the login year.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);

                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                // The previous year's period range uses the same yyyyMM form, so for 2024 it is
                // 202301 to 202312.
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                // With IsMcoVersion the company comes from the dropdown on every request;
                // otherwise it is the token's company, whatever the list shows.
                if (item.IsMcoVersion)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                }
                else
                    item.sCompanyCode = ePayrollToken.SCompanyCode;

                item.sCountryName = ePayrollToken.Country;
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            item.sUquery = adtEG.EmsGlobalQuery();

            // The running totals in Session are cleared only on a fresh visit, so postbacks keep
            // them.
            if (!IsPostBack)
            {
                ZerorizeList = String.Empty;
                Session["total_ir8a"] = null;
                Session["total_a8a"] = null;
                Session["total_8s"] = null;
                Session["total_8asupp"] = null;
                Session["total_8b"] = null;
                Session["total_a8a_p"] = null;
            }

            // This only shows a warning and does not return, so a grid that is already bound stays
            // visible.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                base.MsgBoxPayroll(this.Page, MessageIcon.Warning, "You do not have access to view due to Hide Wage Query.");
            }
            base.JqueryConfirmDialog(MessageIcon.Info, 250);
        }

        /// <summary>
        /// Fills ddlRevision with 1 through the highest stored revision plus one, so the next
        /// revision can be picked. A highest revision of 3 gives items 1 to 4. A highest of 0
        /// leaves only "1", and "1" is always selected afterwards. It runs only on first load and
        /// needs DbConn to be open.
        /// </summary>
        protected void BindRevision()
        {
            FormsAdapter formsAdapter = new FormsAdapter();
            int revisionNo = 0;

            DataTable dt = new DataTable();
            bool res = formsAdapter.GetHighestRevision(ref DbConn, false, item, ref revisionNo);
            // A failed lookup throws with the adapter's message rather than showing a message box.
            if (! res)
                throw new Exception(DbConn.ErrMsg);

            if (revisionNo != 0)
            {
                for (int i = 1; i <= revisionNo + 1; i++)
                {
                    // Create a ListItem and add it to the DropDownList
                    string revision = i.ToString();
                    ddlRevision.Items.Add(new ListItem(revision, revision));
                }
            }
            if (ddlRevision.Items.Count == 0)                
                ddlRevision.Items.Add(new ListItem("1", "1"));
            ddlRevision.SelectedValue = "1";
        }

        /// <summary>
        /// SUPPORT gets every user ID for the year from the IRAS API service; any other login sees
        /// only its own ID.
        /// </summary>
        protected void GetUser(string loginUserId)
        {
            BO.AccessToken token = base.GetAccessToken();
            // Create an instance of the service client
            var client = new IrasApiService.IrasApiBALClient();
            if (loginUserId == "SUPPORT")
            {
                // Call the service method to get user data
                DataSet dsUsers = client.GetUserIDByYear(item.sYear, token);                
                ddlUserID.DataSource = dsUsers;
                ddlUserID.DataBind();
            }
            else
                ddlUserID.Items.Insert(0, new ListItem(loginUserId, loginUserId));

            // Inserted after the other items, so the blank entry is always first and index 1 in
            // Page_Load is the first real user.
            ddlUserID.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// When IsDisabled is true, the button is greyed with a plain cursor, its href and client
        /// click are removed and it is disabled, so neither a server postback nor script runs. When
        /// IsDisabled is false the button is left unchanged.
        /// </summary>
        public void DisableLinkButton(LinkButton linkButton, Boolean IsDisabled, String sParam)
        {
            if (IsDisabled)
            {
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Color] = "gray";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.Cursor] = "default";
                linkButton.Attributes.CssStyle[HtmlTextWriterStyle.TextDecoration] = "underline";
                linkButton.Attributes.Remove("href");

                if (linkButton.Enabled)
                {
                    linkButton.Enabled = false;
                }

                if (linkButton.OnClientClick != null)
                {
                    linkButton.OnClientClick = null;
                }
            }
        }

        protected void LoadAPI()
        {
            GetApiData();
        }


        /// <summary>
        /// Builds the query from the dropdowns, loads the rows and rewrites them for display before
        /// binding gvMain. It caches the table in Session for downloads and sets the count label.
        /// It returns true only when TOTAL sums to more than zero.
        /// </summary>
        protected bool GetData()
        {
            IrasApiService.IrasApiBALClient client = new IrasApiService.IrasApiBALClient();
            BO.IrasApi ipBo = new BO.IrasApi();
            ipBo.YEAR = LoginSession.Year;
            ipBo.COMPANY_CODE = ddlCompanyCodeByRcbNo.SelectedValue;
            ipBo.RCB_NO = item.sRCBNo;
            ipBo.USERID = ddlUserID.SelectedValue;
            ipBo.DOCUMENT_IND = ddlBatchIndi.SelectedValue;
            ipBo.REVISION = ddlRevision.SelectedValue;
            // V selects three status codes written as U','V','F, a shape that fits inside
            // surrounding quotes as a list; any other choice selects Y alone.
            ipBo.SUB_STATUS = ddlValidateSubmitted.SelectedValue == "V" ? "U','V','F" : "Y";

            OpenDB();
            IrasApiAdapter apiAdapter = new IrasApiAdapter();

            DataTable dt = apiAdapter.GetIrasData2026(ipBo, ref DbConn);

            // Failure is detected through DbConn.ErrMsg rather than the return value, so the grid
            // and count keep their previous contents when the query fails.
            if (!String.IsNullOrEmpty(DbConn.ErrMsg))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            CloseDB();
            int total = 0;

            foreach (DataRow row in dt.Rows)
            {

                // A submission date is shown only for rows whose status is Y; every other row has
                // its date blanked.
                if (row["SUB_STATUS"].ToString().Trim() != "Y")
                {
                    row["SUB_DATE"] = DBNull.Value;
                }

                // TOTAL values that do not parse as integers are skipped, so "5", "3" and an empty
                // value sum to 8.
                if (int.TryParse(row["TOTAL"].ToString(), out int value))
                {
                    total += value;
                }


                // O, A and R become words; any other code is left as it is.
                if (!String.IsNullOrEmpty(row["DOCUMENT_IND"].ToString()))
                {
                    switch (row["DOCUMENT_IND"].ToString().Trim())
                    {
                        case "O":
                            row["DOCUMENT_IND"] = "Original";
                            break;
                        case "A":
                            row["DOCUMENT_IND"] = "Amendment";
                            break;
                        case "R":
                            row["DOCUMENT_IND"] = "Revised";
                            break;
                    }

                }

                string iras = String.Empty;
                // Codes 10 and 20 become Pass and 30 and 40 become Fail; any other code becomes an
                // empty string, which GvMain_RowDataBound uses to hide the message download.
                switch (row["IRAS_STATUSCODE"].ToString())
                {
                    case "10":
                    case "20":
                        iras = "Pass";
                        break;
                    case "30":
                    case "40":
                        iras = "Fail";
                        break;
                }

                row["IRAS_STATUSCODE"] = iras;
            }

            // Marks the rewritten values as the table's current state before it is cached for
            // GvMain_RowCommand.
            dt.AcceptChanges();
            Session["gvMain"] = dt;
            gvMain.DataSource = dt;
            gvMain.DataBind();

            // Cell 3 is tinted for any row whose lblDocumentID text is not Pass, which includes
            // rows with a blank status.
            for (int j = 0; j < gvMain.Rows.Count; j++)
            {
                string sDocumentID = ((System.Web.UI.WebControls.Label)gvMain.Rows[j].FindControl("lblDocumentID")).Text;
                if (sDocumentID.Trim() != "Pass")
                    gvMain.Rows[j].Cells[3].BackColor = System.Drawing.Color.LightSalmon;
            }

            lblTotalCount.Text = "Total Employee(s) count: " + total.ToString();

            return total > 0;
        }
        /// <summary>
        /// Clears the count label first so a failed query leaves it empty; the result of GetData is
        /// not used.
        /// </summary>
        protected void GetApiData()
        {
            lblTotalCount.Text = "";
            bool res = GetData();
        }

        /// <summary>
        /// Finds the clicked record in the cached table and writes either its DOCUMENTDATA or its
        /// IRAS_MESSAGE as a JSON attachment named data_&lt;RECORDID&gt;.json. If the Session table
        /// is missing or the ID is not found, nothing is sent and the page renders normally.
        /// </summary>
        protected void GvMain_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DownloadJson" || e.CommandName == "DownloadJsonMessage")
            {
                string sRecordId = e.CommandArgument.ToString();

                DataTable dt = Session["gvMain"] as DataTable;
                if (dt != null)
                {
                    // Single quotes are doubled so the ID stays a literal inside the filter
                    // expression; O'Neil becomes O''Neil.
                    DataRow[] filteredRows = dt.Select($"RECORDID = '{sRecordId.Replace("'", "''")}'");
                    if (filteredRows.Length > 0)
                    {
                        DataRow row = filteredRows[0];

                        string documentData = string.Empty;
                        // A DataRow cell holds DBNull rather than null, so a missing value yields
                        // an empty string through ToString and an empty file.
                        if (e.CommandName == "DownloadJson" && row["DOCUMENTDATA"] != null)
                        {
                            documentData = row["DOCUMENTDATA"].ToString();
                        }
                        else if (e.CommandName == "DownloadJsonMessage" && row["IRAS_MESSAGE"] != null)
                        {
                            documentData = row["IRAS_MESSAGE"].ToString();
                        }

                        string fileName = "data_" + sRecordId + ".json";

                        Response.Clear();
                        Response.ContentType = "application/json";
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                        Response.Write(documentData);
                        Response.Flush();
                        // SuppressContent and CompleteRequest stop the page's own markup from
                        // being appended after the file.
                        Response.SuppressContent = true;
                        System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();

                    }
                }
            }
        }
        /// <summary>
        /// Runs for each bound row after GetData has translated the status codes, so a blank status
        /// means a code outside 10 to 40 or a missing one, and those rows get no message download.
        /// </summary>
        protected void GvMain_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView dataRowView = (DataRowView)e.Row.DataItem;
                string status = dataRowView["IRAS_STATUSCODE"]?.ToString();

                LinkButton btnDownload = (LinkButton)e.Row.FindControl("btnDownloadMessage");

                if (string.IsNullOrWhiteSpace(status))
                {
                    btnDownload.Visible = false;
                }
 
            }
        }

        /// <summary>
        /// The choice is saved under the same Session key that SESSION_SelectedCompanyCode reads,
        /// so the next first load restores it.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            item.sCompanyCode = this.ddlCompanyCodeByRcbNo.SelectedValue;
            // save selected company code into session
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;

            sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
            GetApiData();
        }
        /// <summary>
        /// The revision list is shown only for A, and the grid is reloaded so it matches the new
        /// indicator.
        /// </summary>
        protected void ddlBatchIndi_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlRevision.Visible = ddlBatchIndi.SelectedValue == "A";
            lblRevision.Visible = ddlBatchIndi.SelectedValue == "A";
            LoadAPI();
        }

        protected void ddlRevision_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAPI();
        }

        protected void ddlUserID_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAPI();
        }

        protected void ddlValidateSubmitted_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAPI();
        }
    }
}
