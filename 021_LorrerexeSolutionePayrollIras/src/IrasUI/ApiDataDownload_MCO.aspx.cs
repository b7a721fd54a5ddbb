/*
 * Lists a user's stored IRAS API submission records for one company or for every company under the
 * registration number, split into four document types (IR8A, IR8S, A8A, A8B), and streams the
 * stored text of a chosen type as a zip. Page_Load fills the shared CommonClass item from the
 * session tokens and, on first load, binds the user and company dropdowns before calling
 * GetApiData, which reads their selections. GetApiData sums totals into labels and joins each
 * type's RECORDID values into hidden fields, then copies them into ViewState. The download buttons
 * read those ViewState lists back and hand them to GenerateDataFile, which gets the text bodies
 * and zip password from GetDocumentDataByRecordID.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.eSolution.ePayroll.BO;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Policy;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ApiDataDownload_MCO : EPayrollBasePage
    {
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        private string sFormat = string.Empty;
        public string SubmissionType = "";
        private string batchInd = "";
        private string sCompnayCode = string.Empty;
        private string sYear = string.Empty;
        private string sfilePath = string.Empty;
        private string sCompanyCode = string.Empty;
        private bool bResult = false;
        private StringBuilder sbErrLog = new StringBuilder();
        /// <summary>
        /// Filled only on the first load, from the login and payroll tokens in session.
        /// </summary>
        private IR8ParamItem itemIR8 = new IR8ParamItem();
        private EMSGlobal adtEG = new EMSGlobal();
        /// <summary>
        /// Shared parameter object for the request; Page_Load, GetApiData and the company dropdown
        /// handler all write to it, so the order in which they run decides its final values.
        /// </summary>
        private CommonClass item = new CommonClass();
        private int iZeroCount = 0;
        private string ZerorizeList = string.Empty;
        private List<StringBuilder> sbList = new List<StringBuilder>();
        private List<string> fileNameLsit = new List<string>();

        /// <summary>
        /// Gives the company code saved by ddlCompanyCodeByRcbNo_SelectedIndexChanged, or an empty
        /// string when the key is missing or blank, so a first load can restore the last choice.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }

                return string.Empty;
            }
        }
        // [Start] Initial Load and Data
        protected void Page_Load(object sender, EventArgs e)
        {
            sFormat = "EINCOMETAXAPI";
            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;

            // This value only lasts until GetApiData runs, because GetApiData overwrites
            // item.sPARAM with the status dropdown's value.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
            }

            // set title
            lblHeader.Text = "Download API Data (IRAS Format)";

            // show the label for total count.
            lblTotalCount.Visible = true;

            // get the session data
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            // get the radio batch indicator
            batchInd = ddlBatchIndi.SelectedValue;
            // The J-to-A mapping only affects batchInd, which goes into download file names;
            // GetApiData sends ddlBatchIndi.SelectedValue to the service unmapped.
            batchInd = batchInd == "J" ? "A" : batchInd;

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // In the MCO version from year 2017 on, an empty registration number opens the UEN
            // setup dialog and ends Page_Load early, so no dropdown is bound and GetApiData does
            // not run. A non-empty number appends the same dialog with "openerUen" as the first
            // argument, and loading continues.
            if (PayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(LoginSession.Year) >= 2017)
                {
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

                    if (PayrollSession.CompanyRegistrationNumber == string.Empty)
                    {
                        JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.drop, JQueryUIEffectHide.drop, "IRAS_UENSetup.aspx");
                        return;
                    }
                    else
                        JQueryDialogAppendIFrame("openerUen", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.drop, JQueryUIEffectHide.drop, "IRAS_UENSetup.aspx");
                }
            }
            else
            {
                // Outside the MCO version, the company code "ALL" in any letter case opens the
                // setup dialog and stops the load.
                item.sCompanyCode = PayrollSession.sCompanyCode;
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.drop, JQueryUIEffectHide.drop, "IRAS_UENSetup.aspx");
                    return;
                }
            }

            // Binding runs only on the first request; postbacks keep the dropdown items and their
            // posted selections.
            if (!IsPostBack)
            {
                CommonAdapter adtCommon = new CommonAdapter();

                item.sCompanyCode = PayrollSession.sCompanyCode;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                item.sYear = loginToken.Year;
                OpenDB();
                GetUser();
                // Selects the token's user if that user is in the list; otherwise index 1, the
                // first real user after the blank entry GetUser puts at index 0, when one exists.
                ddlUserID.SelectedValue = ddlUserID.Items.FindByValue(ePayrollToken.SUserId) != null ? ePayrollToken.SUserId : "";
                if (ddlUserID.SelectedValue == "" && ddlUserID.Items.Count > 1) ddlUserID.SelectedIndex = 1;

                // In the MCO version with company "ALL", the company list comes from every company
                // under the registration number; a failed load shows the database error, closes
                // the connection and stops the load.
                if (item.IsMcoVersion && item.sCompanyCode == "ALL")
                {
                    DataTable dtCompany = new DataTable();
                    if (!adtCommon.LoadCompanyByUEN(ref DbConn, false, ref dtCompany, PayrollSession.CompanyRegistrationNumber))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dtCompany.Rows.Count > 0)
                    {
                        // CODE DESC
                        DataColumn dc = dtCompany.Columns.Add("DESC_CODE");
                        // Computed display column built from the first two columns, e.g. name
                        // "ACME" and code "C01" give "ACME [C01]".
                        dc.Expression = dtCompany.Columns[1].ColumnName + "+' ['+" + dtCompany.Columns[0].ColumnName + "+']'";

                        // Binding a DataTable goes through its DefaultView, so this sort orders
                        // the list by the second column.
                        dtCompany.DefaultView.Sort = dtCompany.Columns[1].ColumnName + " ASC";
                    }

                    ddlCompanyCodeByRcbNo.DataSource = dtCompany;
                    ddlCompanyCodeByRcbNo.DataBind();
                    // "ALL" is inserted after DataBind so it stays first, at index 0.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem("ALL", "ALL"));

                    // A company saved in session is restored only if it is still in the list;
                    // otherwise the selection falls back to "ALL".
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
                    // With a single company, the list holds just that code, so GetApiData always
                    // queries that one company.
                    ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem(item.sCompanyCode, item.sCompanyCode));
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }

                CloseDB();

                // Must come after both dropdowns are bound, because GetApiData reads their
                // SelectedValue.
                GetApiData();
                sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";

                itemIR8.YEAR = ((LoginToken)Session["LoginToken"]).Year;
                itemIR8.LOGIN_COMPANYCODE = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                itemIR8.LOGIN_COUNTRY = ((PayrollToken)Session["PayrollToken"]).Country.ToString().Trim();
            }

            // set values to GlobalClass
            item.sProfileCode = PayrollSession.sCompanyProfileCode;

            // session for user's info
            if ((LoginToken)Session["LoginToken"] != null)
            {
                // Derives the assessment window from the login year, e.g. "2023" gives iIrasYear
                // 2024, periods "202301" to "202312" and previous-year periods "202201" to
                // "202212". Both dates are parsed with the current culture, so "31/12/..." needs a
                // day-first date format.
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1; //Submit AY year
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);

                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            // session for User Standard Query (Country & Payroll Source)
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                // In the MCO version the working company is whatever the dropdown holds, which on
                // postback is the posted selection, possibly "ALL".
                if (item.IsMcoVersion)
                {
                    item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
                    item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
                }
                else
                    item.sCompanyCode = ePayrollToken.SCompanyCode;

                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE maps to a currency code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = adtEG.EmsGlobalQuery();
            OpenDB();

            // Check for Supplementary Submissioin within the current year
            CommonAdapter adtCheck = new CommonAdapter();
            string sResult = string.Empty;
            // Runs on every request; a failure shows a warning but does not stop the page.
            bResult = adtCheck.CheckSupplementary(ref DbConn, true, item.sYear, ref sResult);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, DbConn.ErrMsg);
            }
            CloseDB();
            adtCheck = null;

            // to setting the first time when enter page
            if (!IsPostBack)
            {
                // Resets the per-type session totals only when the page is first opened.
                ZerorizeList = string.Empty;
                Session["total_ir8a"] = null;
                Session["total_a8a"] = null;
                Session["total_8s"] = null;
                Session["total_8asupp"] = null;
                Session["total_8b"] = null;
                Session["total_a8a_p"] = null;
            }

            // Only shows a notice; the data and download buttons stay available.
            if (ePayrollToken.SIsWageHIde == "Y")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "You do not have access to view due to Hide Wage Query.");
            }

            JqueryConfirmDialog(MessageIcon.Warning, 250);
        }
        /// <summary>
        /// Fills the user list for item.sYear, so item.sYear must be set first; a blank item is
        /// inserted at index 0 after binding.
        /// </summary>
        protected void GetUser()
        {
            AccessToken token = GetAccessToken();
            IrasApiBALClient client = new IrasApiBALClient();
            DataSet dsQuery = client.GetUserIDByYear(item.sYear, token);
            ddlUserID.DataSource = dsQuery;
            ddlUserID.DataBind();
            ddlUserID.Items.Insert(0, new ListItem("", ""));
        }
        /// <summary>
        /// Builds one request from the dropdown selections and the login year. It then resets the
        /// four type rows and fills them from the first result table, and takes the employee count
        /// from the second.
        /// </summary>
        protected void GetApiData()
        {
            IrasApiBALClient client = new IrasApiBALClient();
            IrasApi apiItem = new IrasApi();
            AccessToken token = GetAccessToken();
            apiItem.USERID = ddlUserID.SelectedValue;
            apiItem.COMPANY_CODE = ddlCompanyCodeByRcbNo.SelectedValue;
            apiItem.YEAR = LoginSession.Year;
            // Status "Y" is sent to the service as "S"; any other dropdown value is sent as it is.
            item.sPARAM = ddlValidateSubmitted.SelectedValue;
            apiItem.SUB_STATUS = item.sPARAM;
            apiItem.DOCUMENT_IND = ddlBatchIndi.SelectedValue;

            if (item.sPARAM == "Y")
                apiItem.SUB_STATUS = "S";

            DataSet dsQuery = new DataSet();

            // For "ALL", each real company in the dropdown is queried separately and the results
            // are merged. DataSet.Merge joins tables with the same name, so rows from every
            // company end up in one Tables[0].
            if (ddlCompanyCodeByRcbNo.SelectedValue == "ALL")
            {
                for (int i = 0; i < ddlCompanyCodeByRcbNo.Items.Count; i++)
                {
                    if (ddlCompanyCodeByRcbNo.Items[i].Value == "ALL")
                    {
                        continue;
                    }
                    else
                    {
                        apiItem.COMPANY_CODE = ddlCompanyCodeByRcbNo.Items[i].Value;
                        DataSet tempDS = client.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(apiItem, token);
                        dsQuery.Merge(tempDS);
                    }
                }
            }
            else
            {
                dsQuery = client.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(apiItem, token);
            }

            dsQuery.AcceptChanges();

            lblTotalCount.Text = "";

            // Cleared before loading, so the IRAS message and status code only survive when rows
            // are found.
            Session["iras_message_session"] = null;
            Session["iras_statuscode_session"] = null;

            if (dsQuery != null && dsQuery.Tables.Count > 0) // [START] If found data
            {
                DataTable dtQuery = dsQuery.Tables[0];

                // Every type starts at zero, hidden and without IDs, so a type missing from this
                // result shows nothing from an earlier load.
                lblTotalA8A.Text = "0";
                lblTotalA8B.Text = "0";
                lblTotalIR8S.Text = "0";
                lblTotalIR8A.Text = "0";
                btntxtA8ADownload.Visible = false;
                btntxtIR8ADownload.Visible = false;
                btntxtA8BDownload.Visible = false;
                btntxtIR8SDownload.Visible = false;
                hfIR8ARecordID.Value = "";
                hfIR8SRecordID.Value = "";
                hfA8ARecordID.Value = "";
                hfA8BRecordID.Value = "";

                lbl1.Text = "-";
                lbl2.Text = "-";
                lbl3.Text = "-";
                lbl4.Text = "-";

                if (dtQuery != null && dtQuery.Rows.Count > 0)
                {
                    int a8a = 0, a8b = 0, ir8s = 0, ir8a = 0;

                    // Each row counts only toward the type whose trimmed DOCUMENTID matches; rows
                    // with any other ID are skipped. For example, two IR8A rows with TOTAL 3 and 5
                    // and RECORDID 101 and 102 give a total of 8 and the ID list "101,102". A
                    // status label takes the last row of its type whose SUB_STATUS is V, Y or F;
                    // other codes leave the previous text.
                    for (int i = 0; i < dtQuery.Rows.Count; i++)
                    {
                        string recordid = dtQuery.Rows[i]["RECORDID"].ToString();
                        string s = string.Empty;

                        if (dtQuery.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8A")
                        {
                            a8a = a8a + Convert.ToInt32(dtQuery.Rows[i]["TOTAL"]);
                            lblTotalA8A.Text = a8a.ToString();
                            s = dtQuery.Rows[i]["SUB_STATUS"].ToString();

                            if (s == "V")
                            {
                                lbl3.Text = "Pass";
                            }
                            if (s == "Y")
                            {
                                lbl3.Text = "Submitted";
                            }
                            if (s == "F")
                            {
                                lbl3.Text = "Fail";
                            }

                            if (hfA8ARecordID.Value == string.Empty)
                                hfA8ARecordID.Value = recordid;
                            else
                                hfA8ARecordID.Value = hfA8ARecordID.Value + "," + recordid;

                            // The button shows only while the running total is above zero, but the
                            // type's record IDs are collected even when every total is zero.
                            if (a8a > 0)
                                btntxtA8ADownload.Visible = true;
                            else
                                btntxtA8ADownload.Visible = false;
                        }

                        if (dtQuery.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8A")
                        {
                            ir8a = ir8a + Convert.ToInt32(dtQuery.Rows[i]["TOTAL"]);
                            lblTotalIR8A.Text = ir8a.ToString();
                            s = dtQuery.Rows[i]["SUB_STATUS"].ToString();

                            if (s == "V")
                            {
                                lbl1.Text = "Pass";
                            }
                            if (s == "Y")
                            {
                                lbl1.Text = "Submitted";
                            }
                            if (s == "F")
                            {
                                lbl1.Text = "Fail";
                            }

                            if (hfIR8ARecordID.Value == string.Empty)
                                hfIR8ARecordID.Value = recordid;
                            else
                                hfIR8ARecordID.Value = hfIR8ARecordID.Value + "," + recordid;

                            if (ir8a > 0)
                                btntxtIR8ADownload.Visible = true;
                            else
                                btntxtIR8ADownload.Visible = false;
                        }

                        if (dtQuery.Rows[i]["DOCUMENTID"].ToString().Trim() == "IR8S")
                        {
                            ir8s = ir8s + Convert.ToInt32(dtQuery.Rows[i]["TOTAL"]);
                            lblTotalIR8S.Text = ir8s.ToString();
                            s = dtQuery.Rows[i]["SUB_STATUS"].ToString();

                            if (s == "V")
                            {
                                lbl2.Text = "Pass";
                            }
                            if (s == "Y")
                            {
                                lbl2.Text = "Submitted";
                            }
                            if (s == "F")
                            {
                                lbl2.Text = "Fail";
                            }

                            if (hfIR8SRecordID.Value == string.Empty)
                                hfIR8SRecordID.Value = recordid;
                            else
                                hfIR8SRecordID.Value = hfIR8SRecordID.Value + "," + recordid;

                            if (ir8s > 0)
                                btntxtIR8SDownload.Visible = true;
                            else
                                btntxtIR8SDownload.Visible = false;
                        }

                        if (dtQuery.Rows[i]["DOCUMENTID"].ToString().Trim() == "A8B")
                        {
                            a8b = a8b + Convert.ToInt32(dtQuery.Rows[i]["TOTAL"]);
                            lblTotalA8B.Text = a8b.ToString();
                            s = dtQuery.Rows[i]["SUB_STATUS"].ToString();

                            if (s == "V")
                            {
                                lbl4.Text = "Pass";
                            }
                            if (s == "Y")
                            {
                                lbl4.Text = "Submitted";
                            }
                            if (s == "F")
                            {
                                lbl4.Text = "Fail";
                            }

                            if (hfA8BRecordID.Value == string.Empty)
                                hfA8BRecordID.Value = recordid;
                            else
                                hfA8BRecordID.Value = hfA8BRecordID.Value + "," + recordid;

                            if (a8b > 0)
                                btntxtA8BDownload.Visible = true;
                            else
                                btntxtA8BDownload.Visible = false;
                        }
                    }

                    // Message and status code come from the first row only, whatever its document
                    // type.
                    Session["iras_message_session"] = dtQuery.Rows[0]["IRAS_MESSAGE"].ToString();
                    Session["iras_statuscode_session"] = dtQuery.Rows[0]["IRAS_STATUSCODE"].ToString();
                }
                else
                {
                    lblTotalA8A.Text = "0";
                    lblTotalA8B.Text = "0";
                    lblTotalIR8S.Text = "0";
                    lblTotalIR8A.Text = "0";
                    lbl1.Text = "-";
                    lbl2.Text = "-";
                    lbl3.Text = "-";
                    lbl4.Text = "-";
                }

                // The download handlers read these ViewState keys through GetLoadedRecordIDs, so
                // each download uses the IDs from the last successful load. They are only
                // rewritten when the result has at least one table.
                ViewState["IR8ARecordID"] = hfIR8ARecordID.Value;
                ViewState["IR8SRecordID"] = hfIR8SRecordID.Value;
                ViewState["A8ARecordID"] = hfA8ARecordID.Value;
                ViewState["A8BRecordID"] = hfA8BRecordID.Value;
            } // [END] If found data

            // The second result table, if present, holds the employee count in its first row.
            if (dsQuery != null && dsQuery.Tables.Count > 1)
            {
                DataTable dtQueryViewCount = dsQuery.Tables[1];

                if (dtQueryViewCount != null && dtQueryViewCount.Rows.Count > 0)
                {
                    lblTotalCount.Text = "Total Employee(s) count: " + dtQueryViewCount.Rows[0]["TOTAL_COUNT"].ToString();
                }
            }

            // Blank labels are set to "0" so the sum below can convert all four.
            if (lblTotalA8A.Text.Trim() == string.Empty) lblTotalA8A.Text = "0";
            if (lblTotalIR8A.Text.Trim() == string.Empty) lblTotalIR8A.Text = "0";
            if (lblTotalIR8S.Text.Trim() == string.Empty) lblTotalIR8S.Text = "0";
            if (lblTotalA8B.Text.Trim() == string.Empty) lblTotalA8B.Text = "0";

            int total = Convert.ToInt32(lblTotalA8A.Text) + Convert.ToInt32(lblTotalA8B.Text) + Convert.ToInt32(lblTotalIR8A.Text) + Convert.ToInt32(lblTotalIR8S.Text);
        }
        /// <summary>
        /// Greys out and disables the link and removes its href and client click script. It does
        /// nothing when IsDisabled is false, so it never re-enables a link.
        /// </summary>
        public void DisableLinkButton(LinkButton linkButton, bool IsDisabled, string sParam)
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
        // [END] Initial Load and Data

        protected void LoadAPI()
        {
            GetApiData();
        }

        /// <summary>
        /// Saves the choice in session so a later first load restores it, then reloads the counts
        /// for the new company.
        /// </summary>
        protected void ddlCompanyCodeByRcbNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            item.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;
            Session["IRAS.SelectedCompanyCode"] = item.sCompanyCode;
            sCompnayCode = item.sCompanyCode.ToUpper().Trim() + "_";
            GetApiData();
        }

        /// <summary>
        /// Page_Load runs before this handler and has already recomputed batchInd from the new
        /// selection, so later file names use it.
        /// </summary>
        protected void ddlBatchIndi_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAPI();
        }

        /// <summary>
        /// Returns an empty string when the key was never stored, such as before any load.
        /// </summary>
        private string GetLoadedRecordIDs(string key)
        {
            string ids = ViewState[key] as string;
            return ids ?? string.Empty;
        }

        /// <summary>
        /// Each download handler does nothing when its type has no loaded IDs; otherwise it passes
        /// the comma-joined IDs and a name built from the company, the mapped batch indicator and
        /// the type.
        /// </summary>
        protected void btntxtA8BDownload_Click(object sender, EventArgs e)
        {
            string ids = GetLoadedRecordIDs("A8BRecordID");
            if (ids.Trim() != string.Empty)
                GenerateDataFile(ids, "Api_" + ddlCompanyCodeByRcbNo.SelectedValue + "_" + batchInd + "_ShareOptionFile", "A8B");
        }

        protected void btntxtA8ADownload_Click(object sender, EventArgs e)
        {
            string ids = GetLoadedRecordIDs("A8ARecordID");
            if (ids.Trim() != string.Empty)
                GenerateDataFile(ids, "Api_" + ddlCompanyCodeByRcbNo.SelectedValue + "_" + batchInd + "_AppendixFile", "A8A");
        }

        protected void btntxtIR8SDownload_Click(object sender, EventArgs e)
        {
            string ids = GetLoadedRecordIDs("IR8SRecordID");
            if (ids.Trim() != string.Empty)
                GenerateDataFile(ids, "Api_" + ddlCompanyCodeByRcbNo.SelectedValue + "_" + batchInd + "_IR8SFile", "IR8S");
        }

        protected void btntxtIR8ADownload_Click(object sender, EventArgs e)
        {
            string ids = GetLoadedRecordIDs("IR8ARecordID");
            if (ids.Trim() != string.Empty)
                GenerateDataFile(ids, "Api_" + ddlCompanyCodeByRcbNo.SelectedValue + "_" + batchInd + "_IR8AFile", "IR8A");
        }



        /// <summary>
        /// The comma-joined ID list is sent to the service as one string. Each row of the first
        /// table, column 0, becomes one file body. Literal backslash-r-backslash-n text in the
        /// stored data is turned into real CR LF line breaks. The password comes from the second
        /// table's first cell, trimmed, and Pw is left unchanged when that table is empty or
        /// missing.
        /// </summary>
        private List<string> GetDocumentDataByRecordID(string ID, ref string Pw)
        {
            AccessToken token = GetAccessToken();
            List<string> list = new List<string>();
            IrasApiBALClient client = new IrasApiBALClient();
            DataSet dsQuery = client.GetDocumentData(ID, token);
            DataTable dtQuery = new DataTable();

            if (dsQuery != null && dsQuery.Tables.Count > 0 && dsQuery.Tables[0] != null && dsQuery.Tables[0].Rows.Count > 0)
            {
                dtQuery = dsQuery.Tables[0];

                for (int i = 0; i < dtQuery.Rows.Count; i++)
                {
                    string data = dtQuery.Rows[i][0].ToString();
                    data = data.Replace("\\r\\n", "\r\n");
                    list.Add(data);
                }

                if (dsQuery != null && dsQuery.Tables.Count > 1 && dsQuery.Tables[1] != null && dsQuery.Tables[1].Rows.Count > 0)
                    Pw = dsQuery.Tables[1].Rows[0][0].ToString().Trim();

                return list;
            }
            else
                return list;
        }
        /// <summary>
        /// Writes the string through a StreamWriter, whose default encoding is UTF-8, and sends it
        /// as a .txt attachment with an exact Content-Length.
        /// </summary>
        protected void GenerateTextFileSingle(string File, string fileName)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);
            byte[] bytes = null;
            sw.Write(File);
            sw.Flush();
            sw.Close();

            // MemoryStream.ToArray still works after the writer has closed the stream, so the
            // bytes can be read here.
            bytes = ms.ToArray();
            ms.Flush();
            ms.Close();

            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName + ".txt");
            Response.AddHeader("Content-Length", bytes.Length.ToString());
            Response.BinaryWrite(bytes);


            // Sends the value of the TokenValue hidden input back as the fileDownloadToken cookie.
            // Response.End then stops the rest of the page, which in ASP.NET happens by aborting
            // the thread.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.Flush();
            Response.End();
        }
        /// <summary>
        /// Builds the whole zip directly into the response output, one entry per string from
        /// GetDocumentDataByRecordID, with every entry under the same password.
        /// </summary>
        protected void GenerateDataFile(string ID, string fileName, string DataType)
        {
            string Pw = string.Empty;
            List<string> fileList = GetDocumentDataByRecordID(ID, ref Pw);

            if (fileList.Count == 0) MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data.");
            if (fileList.Count > 0)
            {
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.Charset = "UTF-8";
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/zip";
                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                // The archive name holds the selected company, the document type and the current
                // server time as yyyyMMddHHmm.
                Response.AddHeader("Content-Disposition", "attachment; filename=Api_" + ddlCompanyCodeByRcbNo.SelectedValue + "_" + DataType + "_" + DateTime.Now.ToString("yyyyMMddHHmm") + ".zip");
                using (ZipOutputStream zipStreamObj = new ZipOutputStream(Response.OutputStream))
                {
                    for (int i = 0; i < fileList.Count; i++)
                    {
                        MemoryStream ms = new MemoryStream();
                        StreamWriter sw = new StreamWriter(ms);
                        byte[] bytes = null;
                        sw.Write(fileList[i].ToString());
                        sw.Flush();
                        sw.Close();

                        bytes = ms.ToArray();
                        ms.Flush();
                        ms.Close();
                        // Entries are numbered from 1, e.g. "1_" followed by the name passed in, a
                        // time stamp and ".txt", so several bodies for one type stay distinct.
                        ZipEntry zipEntryObj = new ZipEntry((i + 1).ToString() + "_" + fileName + "_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".txt");
                        // The password is set before PutNextEntry so SharpZipLib applies it to the
                        // entry that follows.
                        zipStreamObj.Password = Pw;
                        zipStreamObj.PutNextEntry(zipEntryObj);
                        zipStreamObj.Write(bytes, 0, bytes.Length);
                    }
                    zipStreamObj.Flush();
                    // Finish writes the zip's central directory; without it the archive cannot be
                    // read.
                    zipStreamObj.Finish();
                }
                Response.Flush();
                // Suppresses the page markup after the zip and ends the request without the thread
                // abort that Response.End causes.
                Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.");
            }

        }

        /// <summary>
        /// Changing the user reloads the counts and IDs for the new selection.
        /// </summary>
        protected void ddlUserID_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAPI();
        }

        /// <summary>
        /// Changing the submitted-status filter reloads the counts and IDs for the new selection.
        /// </summary>
        protected void ddlValidateSubmitted_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadAPI();
        }
    }
}
