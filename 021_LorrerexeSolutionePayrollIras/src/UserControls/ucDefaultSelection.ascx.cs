/*
 * Lets a user choose the default payroll period, or an IRAS assessment year, together with a
 * company and a saved query, and stores the choice in session tokens. Page_Load reads the period
 * and the "param" value, shows either the period row or the assessment-year row, and on first load
 * fills every dropdown from configuration, the database and a period service. Choosing a year
 * rebuilds the period list for the December of the year before. btnOK_Click writes the chosen
 * period, company and query into LoginToken, PayrollToken and PayrollSession, asks the client page
 * to refresh its top frame, and sets the success_year_off_assessment session flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data ;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.WebUtil;
using WebControl = Lorrerex.WebUtil.WebControl;
using Lorrerex.Misc;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;

using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.UserControls
{
    public partial class ucDefaultSelection : EPayrollBasePage
    {
        /// <summary>
        /// A new page instance is built for each request, so these fields start empty every time;
        /// COMPANY is only filled on first load.
        /// </summary>
        private string PERIOD, COMPANY, XQUERY, UQUERY;
        /// <summary>
        /// "iras" selects assessment-year mode; any other value, including empty, selects period
        /// mode.
        /// </summary>
        private string Parameter = string.Empty;

        //
        // SYSTEM EVENTS
        //
        protected void Page_Load(object sender, EventArgs e)
        {
            EMSGlobal emsGlobal = new EMSGlobal();

            // The fallback is the current year and month as yyyymm, e.g. March 2025 gives
            // "202503".
            if (Session["PERIOD"] != null)
                PERIOD = (string)Session["PERIOD"];
            else
                PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            // On first load the LoginSession period replaces whatever the session held.
            if (!Page.IsPostBack)
            {
                COMPANY = (Session["PayrollToken"] as PayrollToken).SCompanyCode;
                PERIOD = LoginSession.Period;
            }
            // Cleared on every request; Page_Load runs before btnOK_Click, so "T" is present only
            // after a successful OK in the same request.
            Session["success_year_off_assessment"] = null;
            UQUERY = emsGlobal.EmsGlobalQuery();
            // When sIsQuery is "N", the company access lookup in CompanyDataBind gets an empty
            // user query.
            if (PayrollSession.sIsQuery == "N")
                UQUERY = "";
            if (PERIOD != null && PERIOD != "")
                PERIOD = PERIOD.ToUpper().Trim();
            // Written back trimmed and upper-cased so PeriodDataBind and later requests match the
            // list values.
            Session["PERIOD"] = PERIOD;

            if (Request.QueryString["param"] != null)
            {
                Parameter = Request.QueryString["param"].ToString();
            }
            else if (PayrollSession.IsTimesSolution)
            {
                Parameter = RequestQueryString();
            }

            // Row visibility is set on every request, postbacks included.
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
            if (!Page.IsPostBack)
            {
                // AssessmentYear, CompanyDataBind and QueryDataBind all use DbConn, so the
                // connection is opened before them and closed after.
                OpenDB();
                if (Parameter == "iras")
                {
                    AssessmentYear();
                    // In iras mode the period list is bound only when a year is already stored in
                    // session; otherwise the blank year item is selected and the period list stays
                    // unbound.
                    if (Session["assessment_year"] != null && Session["assessment_year"].ToString() != "")
                        PeriodDataBind();
                    else
                        ddlYear.SelectedValue = "";
                }
                else
                {
                    PeriodDataBind();
                }
                CompanyDataBind();
                QueryDataBind();
                CloseDB();
            }

            lblMessage.Text = string.Empty;
            // This final check replaces the message CompanyDataBind set, so on a valid selection
            // the label ends up empty here; btnOK_Click runs later and sets its own message.
            if (ddlYear.SelectedValue == "" && Parameter == "iras")
            {
                lblMessage.Text = "Please select the Assessment Year.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
            }
            else if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "")
            {
                lblMessage.Text = "Please select the company.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblMessage.Text = "";
            }
        }

        //
        // CLASS METHODS
        //
        protected void PeriodDataBind()
        {
            List<string> lstPeriodInAYear = new List<string>();
            Library lib = new Library();
            // The year comes from the first four characters, e.g. "202412" lists the periods of
            // 2024; a null or shorter value uses the current year.
            if (PERIOD != null && PERIOD.Trim().Length >= 4)
                lstPeriodInAYear = lib.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
            else
                lstPeriodInAYear = lib.PeriodInAYear(DateTime.Now.Year);
            ddlChangePeriod.DataSource = lstPeriodInAYear;
            ddlChangePeriod.DataBind();
            if (Session["PERIOD"] != null)
            {
                // The loop does not stop at a match, so if values repeat the last matching item is
                // selected.
                for (int i = 0; i < ddlChangePeriod.Items.Count; i++)
                    if (ddlChangePeriod.Items[i].Value == Session["PERIOD"].ToString().Trim())
                        ddlChangePeriod.SelectedIndex = i;
            }
        }
        protected void AssessmentYear()
        {

            ddlYear.ClearSelection();
            int thisYear = DateTime.Now.Year;
            string strFollowLSet = string.Empty, strReadLSet = string.Empty;

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReadLeaveSet"]))
                strReadLSet = ConfigurationManager.AppSettings["ReadLeaveSet"].ToString();


            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["FollowLeaveSet"]))
                strFollowLSet = ConfigurationManager.AppSettings["FollowLeaveSet"].ToString();


            ddlYear.Items.Clear();
            int iPastYearLogin = 3;

            // ReadLeaveSet N allows N-1 past years, so N years are listed in all; a non-numeric
            // value makes Convert throw FormatException.
            if (strReadLSet != string.Empty)
            {
                iPastYearLogin = Convert.ToInt16(strReadLSet) - 1;
            }
            else
            {
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"]))
                {
                    iPastYearLogin = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
                }
            }

            // Adds the current year and iPastYearLogin years before it, e.g. in 2025 with 3 it
            // adds 2025, 2024, 2023 and 2022.
            for (int i = DateTime.Now.Year; i + iPastYearLogin >= DateTime.Now.Year; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }


            // The current year is preselected and becomes the lower bound of the LEAVESET query
            // below.
            if (ddlYear.Items.FindByValue(thisYear.ToString()) != null)
            {
                ddlYear.Items.FindByValue(thisYear.ToString()).Selected = true;
            }

            // With FollowLeaveSet "1" the service's periods replace the whole list built above.
            if (strFollowLSet == "1")
            {
                FollowLeaveSet();
            }
            else
            {
                // Reads leave-set periods later than the selected year that have no company and no
                // leave scheme; the comparison is between strings.
                string query = "select distinct PERIOD from LEAVESET where PERIOD > '" + ddlYear.SelectedValue + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
                bool ok = false;
                IDataReader reader = null;
                ok = DbConn.FillReader(query, false, ref reader);
                // On failure it returns before the sorting, the extra year and the blank item are
                // added.
                if (!ok)
                {
                    MsgBox.MsgPrompt(this, (string)DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                int iLeavePeriod = 0;
                while (reader.Read())
                {
                    iLeavePeriod = Convert.ToInt32(reader.GetValue(0).ToString().Trim());
                    // ShowNextYear "0" keeps only periods up to the current year; if the setting
                    // is missing or has any other value, every row is added.
                    if (ConfigurationManager.AppSettings["ShowNextYear"] != null
                        && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                    {

                        if (iLeavePeriod <= DateTime.Now.Year)
                            ddlYear.Items.Add(iLeavePeriod.ToString());
                    }
                    else
                    {
                        ddlYear.Items.Add(iLeavePeriod.ToString());
                    }


                }
                reader.Close();
            }


            // The first sort puts the largest year at index 0 for the step below; the second
            // places the added year at the top, e.g. 2025…2022 gains 2026 and then reads 2026,
            // 2025, …, 2022.
            ReorderAlphabetized(ddlYear);
            // Adds one year beyond the highest listed: after the descending sort item 0 is the
            // largest, e.g. 2025 adds 2026. It is skipped when the list is empty, which can happen
            // when FollowLeaveSet loads no rows.
            if (ddlYear.Items.Count > 0)
                ddlYear.Items.Add((Convert.ToInt32(ddlYear.Items[0].Value) + 1).ToString());
            ReorderAlphabetized(ddlYear);
            // The blank item is the "no year" state that Page_Load and btnOK_Click test for with
            // an empty SelectedValue.
            ddlYear.Items.Insert(0, new ListItem("", ""));

        }
        private void ReorderAlphabetized(DropDownList ddl)
        {
            // Items are copied out first because the collection is cleared before re-adding;
            // sorting on Text descending matches numeric order only while all values are
            // four-digit years.
            List<ListItem> li = new List<ListItem>();
            foreach (ListItem item in ddl.Items)
                li.Add(item);
            ddl.Items.Clear();
            var alphabetized = li.OrderByDescending(item => item.Text);

            foreach (ListItem item in alphabetized)
                ddl.Items.Add(item);
        }
        private void FollowLeaveSet()
        {
            AccessToken osToken = GetAccessToken();
            string strFollowLSet = string.Empty;
            string thisYear = DateTime.Now.Year.ToString();
            PeriodService.PeriodBALClient Balclient = new PeriodService.PeriodBALClient();
            // The current selection is read before Items.Clear, which would drop it.
            if (IsPostBack)
                thisYear = ddlYear.SelectedValue;
            ddlYear.Items.Clear();

            // Only the first returned table is used; with no rows the list stays empty and nothing
            // is selected.
            DataTable tbLoc = Balclient.LoadPeriodByLeaveSet(osToken).Tables[0];
            if (tbLoc != null && tbLoc.Rows.Count > 0)
            {
                foreach (DataRow dr in tbLoc.Rows)
                    ddlYear.Items.Add(dr["PERIOD"].ToString().Trim());
            }

            if (ddlYear.Items.FindByValue(thisYear) != null)
                ddlYear.SelectedValue = thisYear;

        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The year is stored even when blank, so a later first load of Page_Load skips binding
            // periods.
            Session["assessment_year"] = ddlYear.SelectedValue;
            if (ddlYear.SelectedValue == "")
                return;
            // Sets December of the previous year, e.g. 2025 gives "202412"; PeriodDataBind then
            // lists 2024 and selects that period.
            Session["PERIOD"] = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";
            PERIOD = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";
            PeriodDataBind();
        }
        protected void CompanyDataBind()
        {
            DataTable tbAccessCompany = new DataTable();
            DataTable tbAllCompany = null;
            CompanyAdapter mAdapter = new CompanyAdapter();
            string country = (Session["PayrollToken"] as PayrollToken).Country;
            string code = "DEFAULT";
            string showAll = (Session["PayrollToken"] as PayrollToken).ShowAllCompany;

            // Gets the companies the user may access, using the XQUERY and UQUERY fields.
            bool ok = mAdapter.GetCompanyByAccessQuery(ref DbConn, false, XQUERY, UQUERY, ref tbAccessCompany);
            if (!ok)
            {
                MsgBox.ErrPrompt(Page, (string)DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Loads every company for the token's country into DbConn.dbDataSet under "stblComp".
            ok = mAdapter.GetCompanyByCountry(ref DbConn, "stblComp", country, code);
            if (!ok)
            {
                MsgBox.ErrPrompt(Page, (string)DbConn.ErrMsg);
                CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["stblComp"] != null && DbConn.dbDataSet.Tables["stblComp"].Rows.Count > 0)
            {
                tbAllCompany = DbConn.dbDataSet.Tables["stblComp"];
                // Rows without access are collected first and removed afterwards, because changing
                // Rows while enumerating it throws InvalidOperationException.
                List<DataRow> rows = new List<DataRow>();
                foreach (DataRow dr in tbAllCompany.Rows)
                {
                    // Apostrophes are doubled so the code is a valid string literal in the
                    // DataTable.Select filter.
                    DataRow[] drAccess = tbAccessCompany.Select("COMPANYCODE='" + dr["COMPANYCODE"].ToString().ToString().Replace("'", "''") + "'");
                    if (drAccess.Length == 0)
                    {
                        rows.Add(dr);
                    }
                }
                if (rows.Count > 0)
                {
                    foreach (DataRow dr in rows)
                    {
                        tbAllCompany.Rows.Remove(dr);
                    }
                }

                WebControl.FillDropDownList(tbAllCompany, ddlCompanySelect, "COMPANYCODE", "COMPANYNAME");
                // The "ALL" entry is removed, so a specific company must be chosen.
                ddlCompanySelect.Items.Remove(ddlCompanySelect.Items.FindByValue("ALL"));
                if (showAll != "1")
                {
                    // Items.Remove(string) removes an item whose text and value both equal the
                    // string, here an empty entry.
                    ddlCompanySelect.Items.Remove((string.Empty));
                    ddlCompanySelect.DataBind();
                }
                else
                {
                    ddlCompanySelect.DataBind();
                }
            }
            // The blank item at the top is the "no company" state that the message checks treat as
            // unselected.
            ddlCompanySelect.Items.Insert(0, new ListItem("", ""));

            // Preselects the token's company on first load when it is in the filtered list.
            if (COMPANY != string.Empty)
            {
                if (ddlCompanySelect.Items.FindByValue(COMPANY) != null)
                    ddlCompanySelect.SelectedValue = COMPANY;
            }

            if (ddlYear.SelectedValue == "" && Parameter == "iras")
            {
                lblMessage.Text = "Please select the Assessment Year.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
            }
            else if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "")
            {
                lblMessage.Text = "Please select the company.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblMessage.Text = "Selection successful.";
                lblMessage.ForeColor = System.Drawing.Color.Green;
            }
        }
        protected void QueryDataBind()
        {
            DataTable tbLoc = new DataTable();

            string userid = (Session["PayrollToken"] as PayrollToken).SUserId;
            string currentquery = (Session["PayrollToken"] as PayrollToken).QueryCode;
            // An empty query code is shown as "ALL".
            if (currentquery == string.Empty)
                currentquery = "ALL";

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("USERID", userid);


            // Collects XQUERY reports that are shared or belong to this user and have a name,
            // inserting those with negative ids first and then those with positive ids, each batch
            // ordered by name.
            string strQry = " DECLARE @Temp TABLE "
                + "(ReportId INT, "
                + " UserId VARCHAR(100), "
                + " ReportName VARCHAR(200), "
                + " ReportDescr VARCHAR(200), "
                + " ReportType VARCHAR(5), "
                + " IsShared VARCHAR(5), "
                + " Selection VARCHAR(30)) "
                + "INSERT INTO @Temp "
                + "SELECT ReportId, UserId, ReportName, ReportDescr, ReportType, IsShared, Selection "
                + " FROM ReportMain "
                + "WHERE Selection='XQUERY' "
                 + " AND (IsShared='1' OR (IsShared=0 AND USERID=" + DbConn.GetParamSyntax() + "USERID)) "
                 + " AND ReportName <> '' AND ReportId < 0 ORDER BY ReportName "
                + "INSERT INTO @Temp "
                + "SELECT ReportId, UserId, ReportName, ReportDescr, ReportType, IsShared, Selection "
                + " FROM ReportMain "
                + "WHERE Selection='XQUERY' "
                 + " AND (IsShared='1' OR (IsShared=0 AND USERID=" + DbConn.GetParamSyntax() + "USERID)) "
                 + "AND ReportName <> '' AND ReportId > 0 ORDER BY ReportName "
                + " SELECT * FROM @Temp ";

            // USERID is passed as a bound parameter using the provider's parameter prefix.
            bool ok = DbConn.FillTable(strQry, false, ref tbLoc, parameters);
            if (!ok)
            {
                MsgBox.ErrPrompt(Page, (string)DbConn.ErrMsg);
                return;
            }
            if (tbLoc != null && tbLoc.Rows.Count > 0)
            {
                ddlQuerySelect.Items.Clear();
                WebControl.FillDropDownList(tbLoc, ddlQuerySelect, "REPORTID", "REPORTNAME");
                // The appended item shows the current query code with an empty value, which
                // btnOK_Click treats as "leave the query unchanged".
                ddlQuerySelect.Items.Add(new ListItem(currentquery, ""));
            }
            // FindByText returns the first match, so a saved report with the same name is chosen
            // ahead of the appended item.
            if (ddlQuerySelect.Items.FindByText(currentquery) != null)
            {
                ddlQuerySelect.SelectedIndex = ddlQuerySelect.Items.IndexOf(ddlQuerySelect.Items.FindByText(currentquery));
            }
            else
            {
                // Selects the item whose value is empty.
                ddlQuerySelect.SelectedValue = ""; // ALL
            }

        }
        protected void btnOK_Click(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = "";
            // In iras mode without a year nothing is saved; the prompt set by Page_Load stays.
            if (Parameter == "iras" && ddlYear.SelectedValue == "")
                return;

            // Any earlier employee selection is cleared because the period or company may change.
            Session["empIDSelected"] = null;
            PayrollSession.SelectedEmpNo = "";
            PayrollSession.SelectedEmpName = "";
            Session["employeedata_session"] = null;
            Session["zero_employee_count_first_tab"] = null;

            OpenDB();
            bool _bChgPeriod = false;
            string _PERIOD = ddlChangePeriod.SelectedItem.Text;
            Button ocSend = (Button)sender;
            string _Year = string.Empty, _Month = string.Empty, _Cycle = string.Empty;

            // The token takes the selected period value and splits it, e.g. "202412" gives Year
            // "2024" and Month "12".
            if (HttpContext.Current.Session["LoginToken"] != null)
            {
                if (!String.IsNullOrEmpty(_PERIOD) && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != _PERIOD.Trim())
                    _bChgPeriod = true;

                ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period = ddlChangePeriod.SelectedItem.Value;
                ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Substring(0, 4);
                ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Substring(4, 2);

            }
            // Read after the update so the client script gets the new year and month.
            _Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            _Month = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.PadLeft(2, '0');
            _Cycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle;

            // For Times solution users, the SignInToken is given the same period, cycle, year and
            // month as LoginSession.
            if (PayrollSession.IsTimesSolution == true && HttpContext.Current.Session["SignInToken"] != null)
            {
                (HttpContext.Current.Session["SignInToken"] as SignInToken).Period = LoginSession.Period;
                (HttpContext.Current.Session["SignInToken"] as SignInToken).Cycle = LoginSession.Cycle;
                (HttpContext.Current.Session["SignInToken"] as SignInToken).Year = LoginSession.Year;
                (HttpContext.Current.Session["SignInToken"] as SignInToken).Month = LoginSession.Month;
            }

            // Year and month are inserted into the script without quotes, e.g.
            // refreshTopFrameValues(2024,12); Enterprise "1" also passes the cycle as a quoted
            // string.
            if (((LoginToken)Session["LoginToken"]).Enterprise == "1")
                ScriptManager.RegisterClientScriptBlock(ocSend, GetType(), "BlockName", "refreshTopFrameValues2(" + _Year + "," + _Month + ",'" + _Cycle + "')", true);
            else
                ScriptManager.RegisterClientScriptBlock(ocSend, GetType(), "BlockName", "refreshTopFrameValues(" + _Year + "," + _Month + ")", true);

            // A blank company is stored as "ALL".
            string _COMP = "ALL";
            if (ddlCompanySelect.SelectedValue != "")
                _COMP = ddlCompanySelect.SelectedValue;
            (HttpContext.Current.Session["PayrollToken"] as PayrollToken).SCompanyCode = _COMP;
            // Only an item with a report id updates the query; the empty-value item keeps the
            // existing XQuery.
            if (ddlQuerySelect.SelectedValue != "")
            {
                ReportWriterProfileItem _Item = new ReportWriterProfileItem();
                PayrollRunAdapter _adapter = new PayrollRunAdapter();
                _Item.Selection = "XQUERY";
                _Item.ReportName = ddlQuerySelect.SelectedItem.Text;
                _Item.ReportId = Convert.ToInt32(ddlQuerySelect.SelectedValue);
                _Item.ReportType = "Q";
                string sXQuery = "";
                // Id -1 stores a single space; any other id, e.g. -5 or 3, loads its query text
                // through the adapter.
                if (_Item.ReportId < -1 || _Item.ReportId >= 0)
                    sXQuery = _adapter.GetQuerySelection(ref DbConn, false, _Item);
                else
                    sXQuery = " ";
                // The query is kept both in PayrollSession and in the PayrollToken.
                PayrollSession.XQuery = sXQuery;
                PayrollSession.QueryID = _Item.ReportId;
                PayrollSession.QueryCode = ddlQuerySelect.SelectedItem.Text;

                (HttpContext.Current.Session["PayrollToken"] as PayrollToken).QueryID = _Item.ReportId;
                (HttpContext.Current.Session["PayrollToken"] as PayrollToken).XQuery = sXQuery;
                (HttpContext.Current.Session["PayrollToken"] as PayrollToken).QueryCode = PayrollSession.QueryCode;
                (HttpContext.Current.Session["PayrollToken"] as PayrollToken).QueryDescr = PayrollSession.QueryDescr;

            }
            Session["prmompt_success_year_off_assessment"] = null;
            // Only when both year (in iras mode) and company are chosen is the flag set to "T".
            if (ddlYear.SelectedValue == "" && Parameter == "iras")
            {
                lblMessage.Text = "Please select the Assessment Year.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
            }
            else if (ddlCompanySelect.SelectedValue == "ALL" || ddlCompanySelect.SelectedValue == "")
            {
                lblMessage.Text = "Please select the company.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                lblMessage.Text = "Selection successful.";
                lblMessage.ForeColor = System.Drawing.Color.Green;
                Session["success_year_off_assessment"] = "T";

            }

            // Closes the connection opened at the start of this handler.
            CloseDB();

        }
    }
}
