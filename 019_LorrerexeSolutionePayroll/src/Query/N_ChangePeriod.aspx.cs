/*
 * Lets a signed-in payroll user pick the working year, month and cycle, and writes that choice
 * into LoginSession and the sign-in token held in session. On first load, Page_Load builds the
 * cycle list and calls FillDDLYearMonth to build the year and month lists. It then selects
 * whatever year, month and cycle LoginSession already holds, which overrides the defaults
 * FillDDLYearMonth chose. FillDDLYearMonth takes its latest year from GetAllowanceYear, then
 * either replaces the year list through FollowLeaveSet or appends later years read from the
 * LEAVESET table. btnChange_Click saves the selections, reports whether anything changed and
 * registers a script that refreshes the top frame.
 */
using System;
using System.Configuration;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.WebUtil;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class N_ChangePeriod : EPayrollBasePage
    {
        /// <summary>
        /// Copies of LoginSession's cycle, year and month, taken again at the start of every
        /// request and used by Page_Load to preselect the dropdowns.
        /// </summary>
        private string CYCLE;
        private string YEAR;
        private string MONTH;
        /// <summary>
        /// Latest year of the year list. GetAllowanceYear fills it, and FillDDLYearMonth falls back
        /// to the current calendar year when it stays empty.
        /// </summary>
        string LatestYear = string.Empty;
        /// <summary>
        /// Static, so once GetSolutionNameCP caches a value, every request and page instance in the
        /// application shares it.
        /// </summary>
        private static string _SolutionName = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseAdapter Adp = new BaseAdapter();
            YEAR = LoginSession.Year;
            MONTH = LoginSession.Month;
            CYCLE = LoginSession.Cycle;

            // This runs on postbacks too, so the session period is rewritten from LoginSession on
            // every request: year Y and month 03 give "Y03".
            Session["PERIOD"] = YEAR + MONTH;
            Session["CYCLE"] = CYCLE;
            if (!Page.IsPostBack)
            {
                List<string> dataSource = new List<string>();
                List<string> casualSource = new List<string>();

                FillDDLYearMonth();

                // Cycle order is E, M, then S, then 1 to 5. S is added only when the
                // casual_labour_system sub-category reads S after trimming and upper-casing.
                casualSource.Add("E");
                casualSource.Add("M");

                if (Adp.LoadSubCategory("casual_labour_system", "ePayroll").ToString().Trim().ToUpper() == "S")
                {
                    casualSource.Add("S");
                }

                casualSource.Add("1");
                casualSource.Add("2");
                casualSource.Add("3");
                casualSource.Add("4");
                casualSource.Add("5");

                ddlChangeCycle.DataSource = casualSource;
                ddlChangeCycle.DataBind();
                
                // These loops run after the lists are built, so session values override the
                // defaults FillDDLYearMonth picked. A value that is not in a list leaves that
                // list's earlier selection in place.
                if (CYCLE != string.Empty)
                {
                    for (int i = 0; i < ddlChangeCycle.Items.Count; i++)
                        if (ddlChangeCycle.Items[i].Value == CYCLE)
                            ddlChangeCycle.SelectedIndex = i;
                }

                if (YEAR != string.Empty)
                {
                    for (int i = 0; i < ddlYear.Items.Count; i++)
                        if (ddlYear.Items[i].Value == YEAR)
                            ddlYear.SelectedIndex = i;
                }

                if (MONTH != string.Empty)
                {
                    for (int i = 0; i < ddlMonth.Items.Count; i++)
                        if (ddlMonth.Items[i].Value == MONTH)
                            ddlMonth.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Builds the year list from a latest year and a count of past years, optionally extended
        /// or replaced with leave-set periods. Then it fills months 01 to 12 and selects a default
        /// month.
        /// </summary>
        private void FillDDLYearMonth()
        {
            int year = DateTime.Now.Year;
            string FollowLeaveSetVal = string.Empty;
            string SelectLeaveSetYear = string.Empty;
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReadLeaveSet"]))
                SelectLeaveSetYear = ConfigurationManager.AppSettings["ReadLeaveSet"].ToString();

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["FollowLeaveSet"]))
                FollowLeaveSetVal = ConfigurationManager.AppSettings["FollowLeaveSet"].ToString();
            // This is read after the global ReadLeaveSet, so a company-specific
            // "<company>-ReadLeaveSet" entry wins when both exist.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[LoginSession.Company + "-ReadLeaveSet"]))
                SelectLeaveSetYear = ConfigurationManager.AppSettings[LoginSession.Company + "-ReadLeaveSet"].ToString();
            ddlYear.Items.Clear();
            int exportyearcount = 3;
            // ReadLeaveSet is the number of years shown, so 3 gives exportyearcount 2. Otherwise
            // NoOfPastYearLogin N shows N past years plus the latest year. With neither setting,
            // the default 3 shows four years. A non-numeric setting makes Convert throw.
            if (SelectLeaveSetYear != string.Empty)
            {
                exportyearcount = Convert.ToInt16(SelectLeaveSetYear) - 1;
            }
            else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"]))
            {
                exportyearcount = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
            }
            GetAllowanceYear();
            if (LatestYear == string.Empty)
                LatestYear = DateTime.Now.Year.ToString();
            // For a latest year Y and exportyearcount 2, the list is Y-2, Y-1, Y in ascending
            // order, so its last item is Y.
            for (int i = Convert.ToInt32(LatestYear.ToString()) - exportyearcount; i <= Convert.ToInt32(LatestYear.ToString()); i++)
            {
                ddlYear.Items.Add(i.ToString());
            }
            // The current calendar year is selected only if the range contains it, and that may
            // not hold when LatestYear came from allowance data.
            if (ddlYear.Items.FindByValue(year.ToString()) != null)
            {
                ddlYear.ClearSelection();
                ddlYear.Items.FindByValue(year.ToString()).Selected = true;
            }

            if (FollowLeaveSetVal == "1")
            {
                FollowLeaveSet();
            }
            else
            {
                // The last, highest year of the range. The query returns only LEAVESET periods
                // after it that have no company code or leave scheme, and they are appended in
                // PERIOD order.
                string LatestLeaveSetPeriod = Convert.ToInt32(ddlYear.Items[ddlYear.Items.Count - 1].Value).ToString();
                string strSQL = "select distinct PERIOD from LEAVESET where PERIOD > '" + LatestLeaveSetPeriod + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
                OpenDB();

                IDataReader dtrYear = null;
                bool WReturn = DbConn.FillReader(strSQL, false, ref dtrYear);
                if (!WReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    // Returning here also skips the month list below, so this method leaves the
                    // month dropdown unfilled.
                    return;
                }

                while (dtrYear.Read())
                {
                    int currentYear = Convert.ToInt32(dtrYear.GetValue(0).ToString().Trim());
                    // ShowNextYear set to 0 keeps only years up to the current calendar year. Any
                    // other value, or no setting, adds every returned year.
                    if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                    {
                        if (currentYear <= DateTime.Now.Year)
                            ddlYear.Items.Add(currentYear.ToString());
                    }
                    else
                        ddlYear.Items.Add(currentYear.ToString());
                }
                dtrYear.Close();
            }
            
            CloseDB();

            ddlMonth.Items.Clear();
            for (int i = 1; i <= 12; i++)
            {
                ddlMonth.Items.Add(i.ToString().PadLeft(2, '0'));
            }
            // LoginMonth is padded before the lookup, so "3" selects "03". Without the setting,
            // the current month is selected.
            string sMonth = GetAppSettingValueCP("LoginMonth");

            if (!string.IsNullOrEmpty(sMonth))
            {
                if (ddlMonth.Items.FindByValue(sMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(sMonth.PadLeft(2, '0')).Selected = true;
                }
            }
            else
            {
                string month = DateTime.Now.Month.ToString().PadLeft(2, '0');
                if (ddlMonth.Items.FindByValue(month) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(month).Selected = true;
                }
                
            }
        }

        /// <summary>
        /// Returns the SolutionName setting, or "eSolution" when that is missing or blank, and
        /// caches the result in the static field so later calls skip the lookup.
        /// </summary>
        protected string GetSolutionNameCP()
        {
            if (_SolutionName == null || _SolutionName == "")
                _SolutionName = GetAppSettingValueCP("SolutionName");

            if (_SolutionName == null || _SolutionName == "")
                _SolutionName = "eSolution";

            return _SolutionName;
        }

        /// <summary>
        /// Returns the trimmed setting, or an empty string when the key is absent, so callers can
        /// test the result with IsNullOrEmpty.
        /// </summary>
        public static string GetAppSettingValueCP(string sKey)
        {
            if (ConfigurationManager.AppSettings[sKey] != null)
                return ConfigurationManager.AppSettings[sKey].Trim();
            else
                return string.Empty;
        }

        /// <summary>
        /// Replaces the whole year list with the PERIOD values from the first table of
        /// LoadPeriodByLeaveSet. It reselects the previous selection on postback, or the current
        /// calendar year otherwise, but only if that value is among the new items.
        /// </summary>
        private void FollowLeaveSet()
        {
            AccessToken Token = GetAccessToken();
            string LeaveYear = string.Empty;
            string Year = DateTime.Now.Year.ToString();

            PeriodBALClient BAL = new PeriodBALClient();

            if (Page.IsPostBack)
                Year = ddlYear.SelectedValue;

            ddlYear.Items.Clear();

            DataTable TBL = (DataTable)BAL.LoadPeriodByLeaveSet(Token).Tables[0];
            if (TBL != null && TBL.Rows.Count > 0)
            {
                foreach (DataRow DR in TBL.Rows)
                    ddlYear.Items.Add(DR["PERIOD"].ToString().Trim());
            }

            if (ddlYear.Items.FindByValue(Year) != null)
                ddlYear.SelectedValue = Year;
        }

        /// <summary>
        /// Puts the first cell of the second table that LoadByYear returns for the session year
        /// into LatestYear. With fewer than two tables or no rows, LatestYear is left unchanged.
        /// </summary>
        private void GetAllowanceYear()
        {
            AccessToken Token = GetAccessToken();
            string Year = DateTime.Now.Year.ToString();

            AllowanceBALClient BAL = new AllowanceBALClient();
            Period PRD = new Period();

            PRD.Year = LoginSession.Year;

            DataSet DS = BAL.LoadByYear(PRD, Token);
            if (DS != null && DS.Tables.Count > 1 && DS.Tables[1].Rows.Count > 0)
            {
                LatestYear = DS.Tables[1].Rows[0][0].ToString(); //year --basic
            }
        }

        /// <summary>
        /// Changes are detected against LoginSession before it is overwritten, and year and month
        /// share one flag. Values are saved only when a LoginToken exists; otherwise both flags
        /// stay false and "No Change." is shown.
        /// </summary>
        protected void btnChange_Click(object sender, EventArgs e)
        {
            bool isyearmonthchgd = false, iscyclechgd = false;

            string ddlyr = ddlYear.SelectedValue;
            string ddlmth = ddlMonth.SelectedValue;
            // Cycle is compared by item text but saved by item value; the list is bound from plain
            // strings, so the two are equal.
            string ddlcyle = ddlChangeCycle.SelectedItem.Text;

            Button btn = (Button)sender;

            string year = string.Empty;
            string month = string.Empty;
            string cycle = string.Empty;

            if (HttpContext.Current.Session["LoginToken"] != null)
            {
                if (!String.IsNullOrEmpty(ddlyr) && LoginSession.Year != ddlyr.Trim())
                {
                    isyearmonthchgd = true;
                }
                if (!String.IsNullOrEmpty(ddlmth) && LoginSession.Month != ddlmth.Trim())
                {
                    isyearmonthchgd = true;
                }

                if (!String.IsNullOrEmpty(ddlcyle) && LoginSession.Cycle != ddlcyle.Trim())
                {
                    iscyclechgd = true;
                }

                LoginSession.Period = ddlYear.SelectedValue + ddlMonth.SelectedValue;
                LoginSession.Cycle = ddlChangeCycle.SelectedItem.Value;
                LoginSession.Year = ddlYear.SelectedValue;
                LoginSession.Month = ddlMonth.SelectedValue;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Period = LoginSession.Period;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Cycle = LoginSession.Cycle;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Year = LoginSession.Year;
                ((SignInToken)HttpContext.Current.Session["SignInToken"]).Month = LoginSession.Month;

            }

            year = LoginSession.Year;
            month = LoginSession.Month;
            cycle = LoginSession.Cycle;
            Session["period"] = LoginSession.Period;

            if (iscyclechgd || isyearmonthchgd)
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "Change successful!");
                // Clears the cached assessment year and the period Page_Load wrote. Page_Load
                // writes the period again on the next request.
                Session["assessment_year"] = null;
                Session["PERIOD"] = null;
            }
            else
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Change.");

            // Year and month go into the script unquoted, while the cycle, which can be a letter
            // such as E, is quoted. Only when the LoginToken's Enterprise is "1" is the cycle
            // passed.
            if (this.Page.Session["LoginToken"] != null && ((LoginToken)this.Page.Session["LoginToken"]).Enterprise == "1")
                ScriptManager.RegisterClientScriptBlock(btn, GetType(), "BlockName", "refreshTopFrameValues2(" + year + "," + month + ",'" + cycle + "')", true);
            else
                ScriptManager.RegisterClientScriptBlock(btn, GetType(), "BlockName", "refreshTopFrameValues(" + year + "," + month + ")", true);
        }
    }
}
