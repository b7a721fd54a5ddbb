/*
 * Lets a user change the working year, month and cycle held in LoginSession and the sign-in token,
 * and separately store a period and cycle for each employment type. FillDDLYearMonth fills two
 * parallel sets of dropdowns with the same years and months, and Page_Load binds one cycle list to
 * both sets. Page_Load then inserts a blank first item into the three second-set lists and calls
 * GetPeriodLorrevexByEmpType to show the stored period for the selected employment type.
 * btnChange_Click acts only on the first set. Changing the employment type rebuilds the second
 * cycle list and reloads its period. btnSave_Click validates the second set and sends it to the
 * period service's Insert.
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


namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class N_ChangePeriodLORREVEX : EPayrollBasePage
    {
        /// <summary>
        /// Copies of LoginSession's cycle, year and month taken at the start of each request;
        /// Page_Load uses them to preselect the first set of dropdowns.
        /// </summary>
        private string CYCLE;
        private string YEAR;
        private string MONTH;
        /// <summary>
        /// Static, so once GetSolutionNameCP caches a value, every request and page instance shares
        /// it.
        /// </summary>
        private static string _SolutionName = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            YEAR = LoginSession.Year;
            MONTH = LoginSession.Month;
            CYCLE = LoginSession.Cycle;

            // Runs on postbacks too, so the session period is rewritten from LoginSession on every
            // request: year Y and month 03 give "Y03".
            Session["PERIOD"] = YEAR + MONTH;
            Session["CYCLE"] = CYCLE;
            if (!Page.IsPostBack)
            {
                List<string> dataSource = new List<string>();
                List<string> casualSource = new List<string>();

                FillDDLYearMonth();
                // A fixed cycle list, E, M, then 1 to 5, bound to both cycle dropdowns. The
                // employment-type handler later narrows the second one.
                casualSource.Add("E");
                casualSource.Add("M");
                casualSource.Add("1");
                casualSource.Add("2");
                casualSource.Add("3");
                casualSource.Add("4");
                casualSource.Add("5");
                
                ddlChangeCycle.DataSource = casualSource;
                ddlChangeCycle.DataBind();

                ddlCyleLORREVEX.DataSource = casualSource;
                ddlCyleLORREVEX.DataBind();

                // These loops run after the lists are built, so session values override the
                // defaults FillDDLYearMonth picked. They touch only the first set, and a value not
                // in a list leaves that list's earlier selection in place.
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

                // The blank first items let GetPeriodLorrevexByEmpType select an empty string.
                // Setting a DropDownList's SelectedValue to a value no item has throws, so these
                // inserts must come before that call.
                ddlYearLORREVEX.Items.Insert(0, new ListItem("", ""));
                ddlMonthLORREVEX.Items.Insert(0, new ListItem("", ""));
                ddlCyleLORREVEX.Items.Insert(0, new ListItem("", ""));

                GetPeriodLorrevexByEmpType();
            }
        }

        /// <summary>
        /// Builds identical year and month lists in both dropdown sets. The year range ends at the
        /// current calendar year and can be extended or replaced using leave-set periods. Months
        /// run 01 to 12, and a default year and month are selected in each set.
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

            ddlYear.Items.Clear();
            ddlYearLORREVEX.Items.Clear();
            // ReadLeaveSet is the number of years shown, so 3 gives exportyearcount 2. Otherwise
            // NoOfPastYearLogin N shows N past years plus the current one, and with neither
            // setting the default 3 shows four years. A non-numeric setting makes Convert throw.
            int exportyearcount = 3;
            if (SelectLeaveSetYear != string.Empty)
            {
                exportyearcount = Convert.ToInt16(SelectLeaveSetYear) - 1;
            }
            else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"]))
            {
                exportyearcount = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
            }
            // With exportyearcount 2, both lists hold the current year minus 2 through the current
            // year, in ascending order, so the last item is the current year.
            for (int i = DateTime.Now.Year - exportyearcount; i <= DateTime.Now.Year; i++)
            {
                ddlYear.Items.Add(i.ToString());
                ddlYearLORREVEX.Items.Add(i.ToString());
            }
            if (ddlYear.Items.FindByValue(year.ToString()) != null)
            {
                ddlYear.ClearSelection();
                ddlYear.Items.FindByValue(year.ToString()).Selected = true;
            }
            if (ddlYearLORREVEX.Items.FindByValue(year.ToString()) != null)
            {
                ddlYearLORREVEX.ClearSelection();
                ddlYearLORREVEX.Items.FindByValue(year.ToString()).Selected = true;
            }

            // FollowLeaveSet set to 1 discards both ranges just built and replaces them with
            // leave-set periods from the service.
            if (FollowLeaveSetVal == "1")
            {
                FollowLeaveSet();
            }
            else
            {
                // The last, highest year of the range. The query returns only later LEAVESET
                // periods that have no company code or leave scheme, and these are appended to
                // both lists in PERIOD order.
                string LatestLeaveSetPeriod = Convert.ToInt32(ddlYear.Items[ddlYear.Items.Count - 1].Value).ToString();
                string strSQL = "select distinct PERIOD from LEAVESET where PERIOD > '" + LatestLeaveSetPeriod + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
                OpenDB();

                IDataReader dtrYear = null;
                bool WReturn = DbConn.FillReader(strSQL, false, ref dtrYear);
                if (!WReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    // Returning here also skips the month lists below, so this method leaves both
                    // month dropdowns unfilled.
                    return;
                }

                while (dtrYear.Read())
                {
                    int currentYear = Convert.ToInt32(dtrYear.GetValue(0).ToString().Trim());
                    // ShowNextYear set to 0 keeps only years up to the current calendar year. Any
                    // other value, or no setting, adds every returned year to both lists.
                    if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                    {
                        if (currentYear <= DateTime.Now.Year)
                        {
                            ddlYear.Items.Add(currentYear.ToString());
                            ddlYearLORREVEX.Items.Add(currentYear.ToString());
                        }
                    }
                    else
                    {
                        ddlYear.Items.Add(currentYear.ToString());
                        ddlYearLORREVEX.Items.Add(currentYear.ToString());
                    }
                }
                dtrYear.Close();
            }

            CloseDB();

            ddlMonth.Items.Clear();
            ddlMonthLORREVEX.Items.Clear();
            for (int i = 1; i <= 12; i++)
            {
                ddlMonth.Items.Add(i.ToString().PadLeft(2, '0'));
                ddlMonthLORREVEX.Items.Add(i.ToString().PadLeft(2, '0'));
            }
            // LoginMonth is padded to two digits before the lookup, so "3" selects "03" in both
            // month lists. Without the setting, the current month is selected.
            string sMonth = GetAppSettingValueCP("LoginMonth");

            if (!string.IsNullOrEmpty(sMonth))
            {
                if (ddlMonth.Items.FindByValue(sMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(sMonth.PadLeft(2, '0')).Selected = true;
                }
                if (ddlMonthLORREVEX.Items.FindByValue(sMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonthLORREVEX.ClearSelection();
                    ddlMonthLORREVEX.Items.FindByValue(sMonth.PadLeft(2, '0')).Selected = true;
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
                if (ddlMonthLORREVEX.Items.FindByValue(month) != null)
                {
                    ddlMonthLORREVEX.ClearSelection();
                    ddlMonthLORREVEX.Items.FindByValue(month).Selected = true;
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
        /// Replaces both year lists with the PERIOD values from the first table of
        /// LoadPeriodByLeaveSet. The previous selection on postback, or the current calendar year
        /// otherwise, is selected in both lists only if the first list contains it; both lists
        /// receive the same items.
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
            ddlYearLORREVEX.Items.Clear();

            DataTable TBL = (DataTable)BAL.LoadPeriodByLeaveSet(Token).Tables[0];
            if (TBL != null && TBL.Rows.Count > 0)
            {
                foreach (DataRow DR in TBL.Rows){
                    ddlYear.Items.Add(DR["PERIOD"].ToString().Trim());
                    ddlYearLORREVEX.Items.Add(DR["PERIOD"].ToString().Trim());
                }
            }

            if (ddlYear.Items.FindByValue(Year) != null) {
                ddlYear.SelectedValue = Year;
                ddlYearLORREVEX.SelectedValue = Year;
            }
                
        }

        /// <summary>
        /// Works only on the first dropdown set. Year and month changes share one flag, and values
        /// are compared with LoginSession before it is overwritten. Values are saved to
        /// LoginSession and the SignInToken only when a LoginToken exists; otherwise "No Change."
        /// is shown.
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

            // Year and month go into the script unquoted, while the cycle, which can be a letter,
            // is quoted. Only when the LoginToken's Enterprise is "1" is the cycle passed.
            if (((LoginToken)this.Page.Session["LoginToken"]).Enterprise == "1")
                ScriptManager.RegisterClientScriptBlock(btn, GetType(), "BlockName", "refreshTopFrameValues2(" + year + "," + month + ",'" + cycle + "')", true);
            else
                ScriptManager.RegisterClientScriptBlock(btn, GetType(), "BlockName", "refreshTopFrameValues(" + year + "," + month + ")", true);
        }

        /// <summary>
        /// Employment type S allows only cycle E; any other type allows E and M. Rebinding drops
        /// the blank item, so it is inserted again before GetPeriodLorrevexByEmpType may select an
        /// empty value.
        /// </summary>
        protected void ddlEmployment_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> casualSource = new List<string>();
            
            ddlCyleLORREVEX.Items.Clear();
            if (ddlEmployment.SelectedValue == "S")
            {
                casualSource.Add("E");
            }
            else
            {
                casualSource.Add("E");
                casualSource.Add("M");
            }
            ddlCyleLORREVEX.DataSource = casualSource;
            ddlCyleLORREVEX.DataBind();

            ddlCyleLORREVEX.Items.Insert(0, new ListItem("", ""));

            GetPeriodLorrevexByEmpType();
        }
        /// <summary>
        /// Collects every blank field into one message, prefixing each later line with
        /// "&lt;br&gt;". With all three blank it reads "Cycle cannot be blank.&lt;br&gt;Year cannot
        /// be blank.&lt;br&gt;Month cannot be blank."; with only the year blank it starts with
        /// "&lt;br&gt;". Nothing is saved while any field is blank.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string WMessage = string.Empty;

            if (ddlCyleLORREVEX.SelectedValue == string.Empty)
                WMessage = "Cycle cannot be blank.";
            if (ddlYearLORREVEX.SelectedValue == string.Empty)
                WMessage += "<br>Year cannot be blank.";
            if (ddlMonthLORREVEX.SelectedValue == string.Empty)
                WMessage += "<br>Month cannot be blank.";

            if (WMessage != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, WMessage);
                return;
            }

            AccessToken Token = GetAccessToken();

            PeriodBALClient BAL = new PeriodBALClient();
            try
            {
                // The period is the year followed by the two-digit month. It is sent with the
                // cycle and employment type to the period service, and any exception is shown as
                // an error message. LoginSession is left unchanged.
                string strPeriod = ddlYearLORREVEX.SelectedValue + ddlMonthLORREVEX.SelectedValue ;
                BAL.Insert(strPeriod, ddlCyleLORREVEX.SelectedValue, ddlEmployment.SelectedValue, Token);
                MsgBoxPayroll (Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }

        }

        /// <summary>
        /// Shows the period stored for the selected employment type, taken from the first row of
        /// the first table. With no data, all three second-set dropdowns fall back to their blank
        /// item.
        /// </summary>
        protected void GetPeriodLorrevexByEmpType()
        {
            string emptype = ddlEmployment.SelectedValue;
            AccessToken Token = GetAccessToken();

            PeriodBALClient BAL = new PeriodBALClient();
            try
            {
                DataSet DS = (DataSet)BAL.LoadPeriodByEmpType(emptype, Token);
                if (DS != null && DS.Tables.Count > 0 && DS.Tables[0] != null && DS.Tables[0].Rows.Count > 0)
                {
                    string period = DS.Tables[0].Rows[0]["PERIOD"].ToString();
                    string cycle = DS.Tables[0].Rows[0]["CYCLE"].ToString();
                    // PERIOD is split into a four-character year and a two-character month, so
                    // "YYYYMM" yields "YYYY" and "MM". A value shorter than six characters makes
                    // Substring throw, and the catch below reports that as an error message.
                    string year = period.Substring(0, 4);
                    string month = period.Substring(4, 2);

                    // Each value is selected only if its list contains it; otherwise the blank
                    // item is chosen, so an unknown year, month or cycle does not throw here.
                    ddlYearLORREVEX.SelectedValue = (ddlYearLORREVEX.Items.FindByValue(year) != null) ? year : "";
                    ddlMonthLORREVEX.SelectedValue = (ddlMonthLORREVEX.Items.FindByValue(month) != null) ? month : "";
                    ddlCyleLORREVEX.SelectedValue = (ddlCyleLORREVEX.Items.FindByValue(cycle) != null) ? cycle : "";
                }
                else
                {
                    ddlYearLORREVEX.SelectedValue = "";
                    ddlMonthLORREVEX.SelectedValue = "";
                    ddlCyleLORREVEX.SelectedValue = "";
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }


    }
}
