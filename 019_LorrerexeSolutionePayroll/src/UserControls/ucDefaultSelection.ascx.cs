/*
 * Lets a signed-in payroll user choose a working period, or an assessment year when the "iras"
 * query parameter is given, along with a company and a saved query, then writes those choices into
 * the session tokens. Page_Load reads the current period and access query from session. On first
 * load it opens the database, fills the year or period list, the company list and the query list,
 * then closes it. Changing the year recalculates the period and rebinds the period list. The OK
 * button copies the chosen period, company and query into LoginToken, EPayrollToken and
 * EPayrollSession and asks the parent frame to refresh. The methods that query DbConn expect the
 * caller to have opened it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.WebUtil;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Lib;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using RestSharp;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

/// <summary>
/// Allow user to choose criteria on
/// 1. Period
/// 2. Company Code 
/// 3. Query Code
/// </summary>

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    /// <summary>
    /// Page fields are rebuilt on every request, so COMPANY and XQUERY hold values only during the
    /// first load; later requests read the dropdowns and session instead.
    /// </summary>
    public class ucDefaultSelection : EPayrollBasePage
    {
        // Model variables
        string PERIOD = string.Empty;
        //--

        // Business variables
        private string COMPANY = string.Empty;
        /// <summary>
        /// Access query carried over from EPayrollSession and passed with UQUERY to the company
        /// lookup, which limits the companies the user may pick.
        /// </summary>
        private string XQUERY = string.Empty;
        /// <summary>
        /// Query built by EmsGlobalQuery on every request; it is emptied when
        /// EPayrollSession.sIsQuery is "N", so the company lookup gets no extra filter from it.
        /// </summary>
        private string UQUERY = string.Empty;
        /// <summary>
        /// Value of the "param" query string; "iras" switches the page from period selection to
        /// assessment-year selection.
        /// </summary>
        private string Parameter = string.Empty;
        //--

        protected HtmlForm form1;
        protected ScriptManager scriptManager;
        protected UpdatePanel UpdatePanel1;
        protected HtmlTableRow trAssessmentYear;
        protected DropDownList ddlYear;
        protected HtmlTableRow trPeriod;
        protected DropDownList ddlChangePeriod;
        protected DropDownList ddlCompanySelect;
        protected DropDownList ddlQuerySelect;
        protected Label lblMessage;
        protected Button btnOK;

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Build a fallback period of current year plus zero-padded month (yyyyMM) when the
            // session has none, so later Substring(0, 4) calls have four digits to read.
            EMSGlobal GetUQueryClass = new EMSGlobal();

            if (Session["PERIOD"] != null)
                PERIOD = (string)Session["PERIOD"];
            else
                PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');

            // Only the first request takes company, period and access query from the login state;
            // a postback keeps the period stored in session by an earlier request.
            if (!Page.IsPostBack)
            {
                COMPANY = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;
                PERIOD = Lorrerex.WebUtil.LoginSession.Period;
                XQUERY = EPayrollSession.XQuery;
            }

            // Computed before the sIsQuery test so that a "N" setting can still blank it
            // afterwards.
            UQUERY = GetUQueryClass.EmsGlobalQuery();

            if (EPayrollSession.sIsQuery == "N")
                UQUERY = "";

            // Note, always upper and trim
            if (PERIOD != null && PERIOD != "")
                PERIOD = PERIOD.ToUpper().Trim();

            // Update the session bag
            Session["PERIOD"] = PERIOD;

            // The parameter is read on every request because the field does not persist, and both
            // the row toggling and btnOK_Click depend on it.
            if (Request.QueryString["param"] != null)
            {
                Parameter = Request.QueryString["param"].ToString();
            }

            // Only one of the two selection rows is shown: the assessment-year row for "iras", the
            // period row otherwise.
            if (Parameter == "iras")
            {
                trPeriod.Visible = false;
                trAssessmentYear.Visible = true;
            }
            else
            {
                trPeriod.Visible = true;
                trAssessmentYear.Visible = false;
            }

            lblMessage.Text = "";
            // The lists are bound only once so that the user's selections survive postbacks
            // through view state.
            if (!Page.IsPostBack)
            {
                OpenDB();
                if (Parameter == "iras")
                {
                    // In "iras" mode the period list is bound only when an assessment year was
                    // already chosen in this session; otherwise the blank year is selected, which
                    // triggers the prompt below.
                    AssessmentYear();
                    if (Session["assessment_year"] != null && Session["assessment_year"].ToString() != "")
                        PeriodDataBind();
                    else
                        ddlYear.SelectedValue = "";
                }
                else
                {
                    PeriodDataBind();
                }

                // CompanyDataBind and QueryDataBind use the open DbConn, so they must run before
                // CloseDB.
                CompanyDataBind();
                QueryDataBind();
                CloseDB();
            }

            lblMessage.Text = string.Empty;

            // Year is tested first, so in "iras" mode a missing year is reported before a missing
            // company; "ALL" counts as no company chosen.
            if (ddlYear.SelectedValue == "" && Parameter == "iras")
            {
                lblMessage.Text = "Please select the Assessment Year.";
                lblMessage.ForeColor = Color.Red;
            }
            else if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "")
            {
                lblMessage.Text = "Please select the company.";
                lblMessage.ForeColor = Color.Red;
            }
            else
            {
                lblMessage.Text = "";
            }
        }
        #endregion
        #region Period Control Methods
        /// <summary>
        /// Fills the period list with the periods that Library.PeriodInAYear returns for the year
        /// in the first four characters of PERIOD, falling back to the current year when PERIOD is
        /// shorter than four characters.
        /// </summary>
        protected void PeriodDataBind()
        {
            List<string> oPeriod = new List<string>();
            Library oLibrary = new Library();

            if (PERIOD != null && !(PERIOD.Trim().Length < 4))
                oPeriod = oLibrary.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
            else
                oPeriod = oLibrary.PeriodInAYear(DateTime.Now.Year);

            ddlChangePeriod.DataSource = oPeriod;
            ddlChangePeriod.DataBind();

            // The list item whose value equals the stored period is selected; if no item matches,
            // the default selection is left alone.
            if (Session["PERIOD"] != null)
            {
                for (int i = 0; i < ddlChangePeriod.Items.Count; i++)
                    if (ddlChangePeriod.Items[i].Value == Session["PERIOD"].ToString().Trim())
                        ddlChangePeriod.SelectedIndex = i;

                // The assessment year is one more than the period's year: a stored period
                // "(Y-1)12" selects year Y, the reverse of ddlYear_SelectedIndexChanged.
                if (Parameter == "iras")
                    ddlYear.SelectedValue = (Convert.ToInt16(Session["PERIOD"].ToString().Substring(0, 4)) + 1).ToString();
            }
        }

        /// <summary>
        /// Builds the assessment-year list: recent years, then either the leave-set years from the
        /// period service or distinct LEAVESET periods, then one year above the highest entry,
        /// sorted from newest to oldest, with a blank first item.
        /// </summary>
        protected void AssessmentYear()
        {


            ddlYear.ClearSelection();

            int year = DateTime.Now.Year;
            string sLeaveCfg = string.Empty;
            string readLeaveSetCount = string.Empty;
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReadLeaveSet"]))
                readLeaveSetCount = ConfigurationManager.AppSettings["ReadLeaveSet"].ToString();
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["FollowLeaveSet"]))
                sLeaveCfg = ConfigurationManager.AppSettings["FollowLeaveSet"].ToString();



            ddlYear.Items.Clear();



            // past is how many years before the current one are listed. ReadLeaveSet takes
            // priority over NoOfPastYearLogin, and it counts the current year as well, hence the
            // minus one.
            int past = 3;
            if (readLeaveSetCount != string.Empty)
            {
                past = Convert.ToInt16(readLeaveSetCount) - 1; // means from current year plus the count (from config) years backward
            }
            else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"]))
            {
                past = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
            }

            // The loop counts down while i + past is still at least the current year, so it adds
            // past + 1 years. With past = 3 and current year Y it adds Y, Y-1, Y-2 and Y-3.
            for (int i = DateTime.Now.Year; i + past >= DateTime.Now.Year; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }

            // The current year is preselected so the LEAVESET filter and FollowLeaveSet have a
            // starting value.
            if (ddlYear.Items.FindByValue(year.ToString()) != null)
            {
                ddlYear.Items.FindByValue(year.ToString()).Selected = true;
            }

            // With FollowLeaveSet set to "1", FollowLeaveSet clears the years added above and
            // replaces them with the periods from the period service.
            if (sLeaveCfg == "1")
            {
                this.FollowLeaveSet();
            }
            else
            {
                string yearFilterString = ddlYear.SelectedValue;
                int yearFilter;
                // A selection that is not a number is replaced by an empty string, so only a
                // numeric year, or nothing, goes into the PERIOD comparison.
                if (!int.TryParse(yearFilterString, out yearFilter))
                    yearFilterString = string.Empty;
                // Takes only LEAVESET rows with no company code and no leave scheme whose PERIOD
                // is greater than the selected year, so it adds years after the ones listed above.
                string sRetData = "select distinct PERIOD from LEAVESET where PERIOD > '" + yearFilterString + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
                IDataReader dr = null;
                bool bPayroll = DbConn.FillReader(sRetData, false, ref dr);
                // On a read failure the message is shown, the connection is closed and the method
                // ends before the sort, the extra year and the blank item are added.
                if (!bPayroll)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                int nLoop = 0;
                while (dr.Read())
                {
                    nLoop = Convert.ToInt32(dr.GetValue(0).ToString().Trim());

                    // When ShowNextYear is "0", LEAVESET years later than the current year are
                    // dropped; any other value, or no setting, keeps them all.
                    if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                    {
                        if (nLoop <= year)
                            ddlYear.Items.Add(nLoop.ToString());
                    }
                    else
                    {
                        ddlYear.Items.Add(nLoop.ToString());
                    }
                }
                dr.Close();
            }

            // The list is sorted newest first so that item 0 is the highest year. That year plus
            // one is appended, and the list is sorted again to move it to the top.
            ReorderAlphabetized(ddlYear);

            if (ddlYear.Items.Count > 0)
                ddlYear.Items.Add((Convert.ToInt32(ddlYear.Items[0].Value) + 1).ToString());
            ReorderAlphabetized(ddlYear);

            // The blank item goes first after sorting, so it stays at index 0 and stands for "no
            // year chosen".
            ddlYear.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Rebuilds the list in descending order of item text. Years of equal length sort by text
        /// the same way they sort by number.
        /// </summary>
        private void ReorderAlphabetized(DropDownList ddl)
        {
            List<ListItem> l = new List<ListItem>();
            foreach (ListItem item in ddl.Items)
                l.Add(item);

            ddl.Items.Clear();

            // The items are copied out and the list is cleared before re-adding, because the
            // collection cannot be changed while it is being enumerated.
            foreach (ListItem item in from item in l orderby item.Text descending select item)
                ddl.Items.Add(item);
        }

        /// <summary>
        /// Replaces the year list with the trimmed PERIOD values returned by the period service for
        /// the current access token, and keeps the previous selection when that value is still in
        /// the new list.
        /// </summary>
        private void FollowLeaveSet()
        {
            BO.AccessToken accessToken = this.GetAccessToken();
            string sAccessQuery = string.Empty;
            string selectedYear = DateTime.Now.Year.ToString();

            PeriodBALClient dbClientObj = new PeriodBALClient();

            // On a postback the current dropdown value is kept so it can be restored after the
            // list is rebuilt; otherwise the current year is used.
            if (IsPostBack) selectedYear = ddlYear.SelectedValue;

            ddlYear.Items.Clear();
            DataTable ds = dbClientObj.LoadPeriodByLeaveSet(accessToken).Tables[0];

            if (ds != null && ds.Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Rows)
                    ddlYear.Items.Add(dr["PERIOD"].ToString().Trim());
            }

            if (ddlYear.Items.FindByValue(selectedYear) != null)
                ddlYear.SelectedValue = selectedYear;
        }


        /// <summary>
        /// Stores the chosen year for later loads. A non-blank year Y becomes the period "(Y-1)12":
        /// the int Y-1 is joined with the string "12" by concatenation, not addition.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["assessment_year"] = ddlYear.SelectedValue;
            if (ddlYear.SelectedValue == "")
                return;

            Session["PERIOD"] = Convert.ToInt16(ddlYear.SelectedValue) - 1 + "12";
            PERIOD = Convert.ToInt16(ddlYear.SelectedValue) - 1 + "12";

            // Rebinding with the new PERIOD lists that year's periods and selects "(Y-1)12". In
            // "iras" mode it also sets the year dropdown back to Y.
            PeriodDataBind();
        }
        #endregion

        #region CompanyControl Methods
        /// <summary>
        /// Lists only the companies that appear both in the access-query result (dtData) and in the
        /// country and profile result (DbConn table "stblComp"), then preselects the token's
        /// company.
        /// </summary>
        protected void CompanyDataBind()
        {
            DataTable dtData = new DataTable();
            DataTable dtComp = null;
            CompanyAdapter CompanyAdapterClass = new CompanyAdapter();

            string sCountry = (((EPayrollToken)Session["EPayrollToken"]) as EPayrollToken).Country;
            string sProfileID = (((EPayrollToken)Session["EPayrollToken"]) as EPayrollToken).SProfileID;
            string sShowAllCompany = (((EPayrollToken)Session["EPayrollToken"]) as EPayrollToken).ShowAllCompany;

            #region get companycode by access query

            // The access-query lookup fills dtData. On failure the connection is closed and no
            // list is bound.
            bool GetCOMP = CompanyAdapterClass.GetCompanyByAccessQuery(ref DbConn, false, XQUERY, UQUERY, ref dtData);

            //filter-out wrong user, by accessquery
            if (!GetCOMP)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            #endregion

            #region get companycode by country conbination (8h10-1003)
            // The country lookup writes its rows into DbConn.dbDataSet under the name "stblComp"
            // instead of returning a table.
            GetCOMP = CompanyAdapterClass.GetCompanyByCountry(ref DbConn, "stblComp", sCountry, sProfileID);
            if (!GetCOMP)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }


            if (DbConn.dbDataSet.Tables["stblComp"] != null && DbConn.dbDataSet.Tables["stblComp"].Rows.Count > 0)
            {
                dtComp = DbConn.dbDataSet.Tables["stblComp"];

                //filterout all company when the data is not in the account
                List<DataRow> drToDelete = new List<DataRow>();
                // Each country company without a matching COMPANYCODE in dtData is marked for
                // removal. Single quotes are doubled so that a code with an apostrophe still forms
                // a valid Select filter.
                foreach (DataRow dr in dtComp.Rows)
                {
                    DataRow[] compcode = dtData.Select("COMPANYCODE='" + dr["COMPANYCODE"].ToString().ToString().Replace("'", "''") + "'");
                    if (compcode.Length == 0)
                    {
                        drToDelete.Add(dr);
                    }
                    else
                    {
                        //do nothing
                    }
                }

                // Rows are removed after the loop because removing a row while enumerating
                // dtComp.Rows would break the enumeration.
                if (drToDelete.Count > 0)
                {
                    foreach (DataRow dr in drToDelete)
                    {
                        dtComp.Rows.Remove(dr);
                    }
                }

                Lorrerex.WebUtil.WebControl.FillDropDownList(dtComp, ddlCompanySelect, "COMPANYCODE", "COMPANYNAME");
                // Any "ALL" item is removed, so only real company codes can be chosen from the
                // list.
                ddlCompanySelect.Items.Remove(ddlCompanySelect.Items.FindByValue("ALL"));


                if (sShowAllCompany != "1")
                {
                    // Filter Specific Company Only
                    ddlCompanySelect.Items.Remove(string.Empty);
                    ddlCompanySelect.DataBind();

                }
                else
                {
                    ddlCompanySelect.DataBind();
                }
            }

            #endregion

            // A blank first item is always inserted; selecting it counts as no company and
            // produces the red prompt.
            ddlCompanySelect.Items.Insert(0, new ListItem("", ""));

            // The token's company is preselected only if it survived the filtering above;
            // otherwise the blank item stays selected.
            if (COMPANY != string.Empty)
            {
                if (ddlCompanySelect.Items.FindByValue(COMPANY) != null)
                    ddlCompanySelect.SelectedValue = COMPANY;
            }

            if (ddlYear.SelectedValue == "" && Parameter == "iras")
            {
                lblMessage.Text = "Please select the Assessment Year.";
                lblMessage.ForeColor = Color.Red;
            }
            else if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "")
            {
                lblMessage.Text = "Please select the company.";
                lblMessage.ForeColor = Color.Red;
            }
            else
            {
                lblMessage.Text = "Selection successful.";
                lblMessage.ForeColor = Color.Green;
            }
        }
        #endregion

        #region Query Code
        /// <summary>
        /// Lists the saved XQUERY reports that are shared, or private to the current user, and
        /// selects the one named by the token's query code. An empty code is treated as "ALL".
        /// </summary>
        protected void QueryDataBind()
        {
            DataTable dtData = new DataTable();

            string sUserId = (((EPayrollToken)Session["EPayrollToken"]) as EPayrollToken).SUserId;
            string sQueryCode = (((EPayrollToken)Session["EPayrollToken"]) as EPayrollToken).QueryCode;

            if (sQueryCode == string.Empty)
                sQueryCode = "ALL";

            Dictionary<string, object> DicParam = new Dictionary<string, object>();
            DicParam.Add("USERID", sUserId);
            // Rows with negative ReportId are inserted before rows with positive ReportId;
            // ReportId 0 and unnamed reports are left out. USERID is passed as a parameter using
            // DbConn's parameter syntax.
            string QSql = " DECLARE @Temp TABLE (ReportId INT,  UserId VARCHAR(100),  ReportName VARCHAR(200),  ReportDescr VARCHAR(200),  ReportType VARCHAR(5),  IsShared VARCHAR(5),  Selection VARCHAR(30)) " +
                             "INSERT INTO @Temp SELECT ReportId, UserId, ReportName, ReportDescr, ReportType, IsShared, Selection FROM ReportMain WHERE " +
                                "Selection='XQUERY' " +
                                " AND (IsShared='1' OR (IsShared=0 AND USERID=" + DbConn.GetParamSyntax() + "USERID)) " +
                                " AND ReportName <> '' AND ReportId < 0 ORDER BY ReportName" +
                             " INSERT INTO @Temp SELECT ReportId, UserId, ReportName, ReportDescr, ReportType, IsShared, Selection FROM ReportMain WHERE " +
                                "Selection='XQUERY' " +
                                " AND (IsShared='1' OR (IsShared=0 AND USERID=" + DbConn.GetParamSyntax() + "USERID))" +
                                " AND ReportName <> '' AND ReportId > 0 ORDER BY ReportName" +
                             " SELECT * FROM @Temp";
            bool getQry = DbConn.FillTable(QSql, false, ref dtData, DicParam);
            if (!getQry)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return;
            }

            // The list is rebuilt only when reports were found. The query code is then appended as
            // an extra item with an empty value, so selecting it means no stored query.
            if (dtData != null && dtData.Rows.Count > 0)
            {
                ddlQuerySelect.Items.Clear();
                Lorrerex.WebUtil.WebControl.FillDropDownList(dtData, ddlQuerySelect, "REPORTID", "REPORTNAME");
                ddlQuerySelect.Items.Add(new ListItem(sQueryCode, ""));
            }

            // Matching is done by text, because the stored query code is a report name and not a
            // ReportId.
            if (ddlQuerySelect.Items.FindByText(sQueryCode) != null)
            {
                ddlQuerySelect.SelectedIndex = ddlQuerySelect.Items.IndexOf(ddlQuerySelect.Items.FindByText(sQueryCode));
            }
            else
            {
                ddlQuerySelect.SelectedValue = "";
            }
        }
        #endregion

        #region Confirmation
        /// <summary>
        /// Commits the selections. In "iras" mode it returns early without a year. Otherwise it
        /// clears the previously selected employee data, stores the period, company and query in
        /// the session tokens, and refreshes the parent frame.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Reset first, so the flag becomes "T" again only when the selection at the end
            // succeeds.
            Session["success_year_off_assessment"] = "";

            if (Parameter == "iras" && ddlYear.SelectedValue == "")
                return;

            Session["empIDSelected"] = null;
            EPayrollSession.SelectedEmpNo = "";
            EPayrollSession.SelectedEmpName = "";
            Session["employeedata_session"] = null;
            Session["zero_employee_count_first_tab"] = null;

            OpenDB();

            bool bIsChanged = false;

            // In "iras" mode the first four characters of the selected period's text are kept and
            // "12" is added, so the committed period is always month 12 of that year.
            if (Parameter == "iras")
            {
                string year = ddlChangePeriod.SelectedItem.Text;
                year = year.Substring(0, 4) + "12";
                ddlChangePeriod.SelectedValue = year;
                Session["PERIOD"] = year;
            }

            //to update the session when changing the period

            string sOldPeriodText = ddlChangePeriod.SelectedItem.Text;

            Button myButton = (Button)sender;

            string strYear = string.Empty;
            string strMonth = string.Empty;
            string strCycle = string.Empty;

            // LoginToken's Period is the selected value; Year and Month are its first four
            // characters and the two characters after them (for "YYYYMM", "YYYY" and "MM").
            if (HttpContext.Current.Session["LoginToken"] != null)
            {
                if (!string.IsNullOrEmpty(sOldPeriodText) && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != sOldPeriodText.Trim())
                    bIsChanged = true;

                ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period = ddlChangePeriod.SelectedItem.Value;
                ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Year = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.Substring(0, 4);
                ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Month = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.Substring(4, 2);
            }

            strYear = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Year;
            strMonth = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Month.PadLeft(2, Convert.ToChar("0"));
            strCycle = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Cycle;

            // For the times solution the SignInToken is kept in step with the LoginSession period,
            // cycle and year and month.
            if (EPayrollSession.IsTimesSolution)
            {
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Period = Lorrerex.WebUtil.LoginSession.Period;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Cycle = Lorrerex.WebUtil.LoginSession.Cycle;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Year = Lorrerex.WebUtil.LoginSession.Year;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Month = Lorrerex.WebUtil.LoginSession.Month;
            }

            // FOR REFRESHING IN THE PARENT PAGE MENU FRAME - YEAR AND PERIOD
            if (((LoginToken)Session["LoginToken"]).Enterprise == "1")
                ScriptManager.RegisterClientScriptBlock(myButton, GetType(), "BlockName", "refreshTopFrameValues2(" + strYear + "," + strMonth + ",'" + strCycle + "')", true);
            else
                ScriptManager.RegisterClientScriptBlock(myButton, GetType(), "BlockName", "refreshTopFrameValues(" + strYear + "," + strMonth + ")", true);

            // A blank selection is stored as "ALL" in the token.
            string sCompCode = "ALL";
            if (ddlCompanySelect.SelectedValue != "")
                sCompCode = ddlCompanySelect.SelectedValue;

            ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode = sCompCode;

            // The query is updated only when a report is chosen. The appended item with an empty
            // value leaves the previous query in place.
            if (ddlQuerySelect.SelectedValue != "")
            {
                ReportWriterProfileItem item = new ReportWriterProfileItem();
                PayrollRunAdapter PayrollRunAdapterClass = new PayrollRunAdapter();
                item.Selection = "XQUERY";
                item.ReportName = ddlQuerySelect.SelectedItem.Text;
                item.ReportId = Convert.ToInt32(ddlQuerySelect.SelectedValue);
                item.ReportType = "Q";

                string xQ = "";


                // ReportId -1 stores a single space as the query text without calling
                // GetQuerySelection; every other id has its selection text loaded through the
                // adapter.
                if (item.ReportId < -1 || item.ReportId >= 0)
                    xQ = PayrollRunAdapterClass.GetQuerySelection(ref DbConn, false, item);
                else
                    xQ = " ";

                // The same query id, text and code are written to both EPayrollSession and
                // EPayrollToken, so that either can be read later.
                EPayrollSession.XQuery = xQ;
                EPayrollSession.QueryID = item.ReportId;
                EPayrollSession.QueryCode = ddlQuerySelect.SelectedItem.Text;

                ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryID = item.ReportId;
                ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery = xQ;
                ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryCode = EPayrollSession.QueryCode;
                ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryDescr = EPayrollSession.QueryDescr;
            }

            Session["prmompt_success_year_off_assessment"] = null;

            // The same checks as on load are repeated. Only a complete selection shows the green
            // message and sets success_year_off_assessment to "T".
            if (ddlYear.SelectedValue == "" && Parameter == "iras")
            {
                lblMessage.Text = "Please select the Assessment Year.";
                lblMessage.ForeColor = Color.Red;
            }
            else if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "")
            {
                lblMessage.Text = "Please select the company.";
                lblMessage.ForeColor = Color.Red;
            }
            else
            {
                lblMessage.Text = "Selection successful.";
                lblMessage.ForeColor = Color.Green;
                Session["success_year_off_assessment"] = "T";
            }
            // Closes the connection that was opened earlier in this method, after the query lookup
            // that needed it.
            CloseDB();
        }

        #endregion
    }
}
