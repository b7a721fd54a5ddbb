/*
 * Lets the user choose an assessment year, then a UEN from those found for the matching income
 * year, then a company code under that UEN, and stores the choice in the session for later pages.
 * AssessmentYear builds the year list. A first load or a year change runs BindUENOnly to fill the
 * UEN list, then LoadUENData to fill the company grid and dropdown. Session["PERIOD"] holds a
 * yyyyMM string one year behind the assessment year, so assessment year 2025 pairs with period
 * "202412". Each handler calls OpenDB before these loaders and CloseDB after them. The OK button
 * saves the selection, forces the period month to 12 and asks the client frame to refresh.
 */
#region NameSpace

using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Linq;
using System.Web.UI;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Iras.PeriodService;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_UENSetup : EPayrollBasePage
    {
        /// <summary>
        /// Runs the setup only on the first request; postbacks rely on view state and the change
        /// handlers instead.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OpenDB();

                // Clears the success flag so that a later page sees no confirmed selection until
                // OK is pressed again.
                Session["success_year_off_assessment"] = null;
                if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == "")
                    ddlYear.SelectedValue = "";

                // AssessmentYear may itself write Session["PERIOD"] and Session["assessment_year"]
                // when either is missing, so the PERIOD check below sees that value.
                AssessmentYear();

                if (Session["PERIOD"] != null)
                    ddlYear.SelectedValue = (Convert.ToInt16(Session["PERIOD"].ToString().Substring(0, 4)) + 1).ToString(); // follow UEN_set's YEAR not IR8A's YEAR.

                BindUENOnly();
                if (ddlUENNo.Items.Count > 0)
                {
                    // A registration number already kept in the session overrides the selection
                    // made inside BindUENOnly.
                    if (PayrollSession.CompanyRegistrationNumber != string.Empty) ddlUENNo.SelectedValue = PayrollSession.CompanyRegistrationNumber;
                    LoadUENData(ddlUENNo.SelectedValue);
                }

                CloseDB();
            }
        }

        /// <summary>
        /// Fills gvMain with the companies under the given UEN, then binds the same table to the
        /// company dropdown with an "ALL" entry on top. A load failure shows the adapter's error
        /// and leaves both controls unchanged.
        /// </summary>
        protected void LoadUENData(String UEN)
        {
            CommonAdapter _commonAdapter = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!_commonAdapter.LoadCompanyByUEN(ref DbConn, false, ref dt, UEN))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            // The grid is bound before DESC_CODE is added, so it is built from the loaded columns
            // only.
            this.gvMain.DataSource = dt;
            this.gvMain.DataBind();

            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                // Builds a display text of column 1 followed by column 0 in brackets; values "ABC
                // Pte" and "C01" give "ABC Pte [C01]".
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // The sort is on the default view, which gives the dropdown its name order.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
            }

            this.ddlCompanyCodeByRcbNo.Items.Clear();
            this.ddlCompanyCodeByRcbNo.DataSource = dt;
            this.ddlCompanyCodeByRcbNo.DataBind();
            // A session company of "ALL" or empty leaves the dropdown's default selection; an
            // unknown code falls back to the first company.
            if (PayrollSession.sCompanyCode != string.Empty && PayrollSession.sCompanyCode != "ALL")
            {
                if (ddlCompanyCodeByRcbNo.Items.FindByValue(PayrollSession.sCompanyCode) != null)
                {
                    ddlCompanyCodeByRcbNo.SelectedValue = PayrollSession.sCompanyCode;
                }
                else
                {
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }
            }
            // "ALL" is inserted only after the selection logic, so it never takes part in the
            // FindByValue lookup above.
            ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem("ALL", "ALL"));
        }

        /// <summary>
        /// Fills ddlUENNo with the distinct, non-blank UENs of companies that have data in the
        /// income year before the selected assessment year. It also reports every company whose UEN
        /// is blank. With no year selected, nothing is rebound.
        /// </summary>
        protected void BindUENOnly()
        {
            if (ddlYear.SelectedValue.Trim() == string.Empty)
                return;

            CommonAdapter _commonAdapter = new CommonAdapter();
            DataTable dt = new DataTable();
            // Assessment year 2025 gives the range "202401" to "202412", the whole of the income
            // year.
            string yearsFrom = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "01";
            string yearsTo = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";

            string xQuery = GetAllQuery((Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString(), PayrollSession.XQuery, PayrollSession.UQuery);

            if (!_commonAdapter.GetUENNumber(xQuery, yearsFrom, yearsTo, ref DbConn, false, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            // Builds a numbered list of companies without a UEN, one per line, e.g. "1. Company
            // Code: [C01]", shown at the end of this method.
            string callingForHR003 = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                //Read invalid company code with UEN empty
                int i = 0;
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if (dt.Rows[j]["UEN"].ToString().Trim() == string.Empty)
                    {
                        i++;
                        if (callingForHR003 != string.Empty)
                            callingForHR003 += "\r\n";
                        callingForHR003 += i.ToString() + ". Company Code: [" + dt.Rows[j]["COMPANYCODE"].ToString().Trim() + "]";
                    }
                }
            }

            // COMPANYCODE is dropped so that the distinct copy below keeps one row per UEN rather
            // than one per company.
            dt.Columns.Remove("COMPANYCODE");
            dt.AcceptChanges();

            DataView dataView = new DataView(dt);
            // ToTable with distinct true collapses repeated UEN values, leaving at most one blank
            // row, which the loop below deletes.
            dt = dataView.ToTable(true, new string[] { "UEN" });
            if (dt != null && dt.Rows.Count > 0)
            {
                // Walks backwards so that deleting a row does not shift the rows still to be
                // checked.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dt.Rows[i];
                    if (dr["UEN"].ToString().Trim() == "")
                        dr.Delete();
                }

                dt.AcceptChanges();
            }

            this.ddlUENNo.DataSource = dt;
            this.ddlUENNo.DataBind();

            if (PayrollSession.sCompanyCode != "ALL" && PayrollSession.sCompanyCode != "NONE")
            {
                // dt is reused here; the dropdown is already bound, so replacing the table does
                // not change its items.
                if (!_commonAdapter.GetUneByCompany(PayrollSession.sCompanyCode, ref DbConn, false, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    string uenSelected = dt.Rows[0]["UEN"].ToString().Trim();
                    // The company's registration number is selected only if it is in the list.
                    // Otherwise the current selection is kept.
                    if (ddlUENNo.Items.FindByValue(uenSelected) != null) ddlUENNo.SelectedValue = uenSelected;
                }
            }

            if (callingForHR003 != string.Empty)
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Company Registration Number is not Set.<br>Please set in Company Setup Page accordingly.<br><br><br>" + callingForHR003);
        }

        /// <summary>
        /// Reloads the company grid and dropdown for the newly chosen UEN.
        /// </summary>
        protected void ddlUENNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            LoadUENData(ddlUENNo.SelectedValue);
            CloseDB();
        }

        /// <summary>
        /// Saves the chosen UEN and company code into PayrollSession and, when both are set, marks
        /// the selection as successful and updates the period. Any exception in these steps is only
        /// logged with its message.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                Session["success_year_off_assessment"] = "";
                if (ddlYear.SelectedValue == "")
                {
                    Log("IRAS_UENSetup.aspx : No year is selected. " + ddlYear.SelectedValue, null);
                    return;
                }

                // These are stored even when one of them is blank, before the check below.
                PayrollSession.CompanyRegistrationNumber = ddlUENNo.SelectedValue;
                PayrollSession.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;

                if (ddlUENNo.SelectedValue.Trim() != string.Empty && ddlCompanyCodeByRcbNo.SelectedValue.Trim() != string.Empty)
                {
                    Session["success_year_off_assessment"] = "T";

                    string period = Session["PERIOD"].ToString();
                    // A period such as "202406" becomes "202412", keeping the year and setting the
                    // month to 12.
                    if (period.Substring(4, 2) != "12") // iRAS assessment always 12 month
                    {
                        period = period.Substring(0, 4) + "12";
                        Session["PERIOD"] = period;
                    }

                    Button button = (Button)sender;
                    string year = string.Empty;
                    string month = string.Empty;
                    string cycle = string.Empty;

                    // The login period, year and month are rebuilt from the adjusted period only
                    // when a login token exists. The year and month passed on below come from the
                    // adjusted period either way.
                    if (System.Web.HttpContext.Current.Session["LoginToken"] != null)
                    {
                        LoginSession.Period = period;
                        LoginSession.Year = LoginSession.Period.Substring(0, 4);
                        LoginSession.Month = LoginSession.Period.Substring(4, 2);
                    }
                    // The year and month are written into the script unquoted, so period "202412"
                    // produces refreshTopFrameValues(2024,12).
                    year = period.Substring(0, 4);
                    month = period.Substring(4, 2);
                    cycle = Session["LoginToken"] != null ? LoginSession.Cycle : string.Empty;

                    // Enterprise tokens with value "1" use the three-argument script that also
                    // passes the cycle in quotes.
                    if (Session["LoginToken"] != null && ((LoginToken)Session["LoginToken"]).Enterprise == "1")
                        ScriptManager.RegisterClientScriptBlock(button, GetType(), "BlockName", "refreshTopFrameValues2(" + year + "," + month + ",'" + cycle + "')", true);
                    else
                        ScriptManager.RegisterClientScriptBlock(button, GetType(), "BlockName", "refreshTopFrameValues(" + year + "," + month + ")", true);

                    // The sign-in token copies its values from LoginSession, which was only
                    // updated above when a login token exists.
                    if (PayrollSession.IsTimesSolution && System.Web.HttpContext.Current.Session["SignInToken"] != null)
                    {
                        ((SignInToken)System.Web.HttpContext.Current.Session["SignInToken"]).Period = LoginSession.Period;
                        ((SignInToken)System.Web.HttpContext.Current.Session["SignInToken"]).Cycle = LoginSession.Cycle;
                        ((SignInToken)System.Web.HttpContext.Current.Session["SignInToken"]).Year = LoginSession.Year;
                        ((SignInToken)System.Web.HttpContext.Current.Session["SignInToken"]).Month = LoginSession.Month;
                    }
                    return;
                }
                else
                {
                    Log("IRAS_UENSetup.aspx : No uen and company is selected. " + ddlYear.SelectedValue, null);
                }

            }
            catch (Exception ex)
            {
                Log("IRAS_UENSetup : Ok button click error details-" + ex.Message, null);
            }
        }

        /// <summary>
        /// Rebuilds ddlYear from the configured past years plus later periods, sorts it newest
        /// first, adds one year above the top and a blank entry at index 0. When either session
        /// value is missing, it also selects the current assessment year and sets both of them.
        /// </summary>
        protected void AssessmentYear() // For UEN_SETUP only
        {
            ddlYear.ClearSelection();
            string assessmentYear = string.IsNullOrEmpty(PayrollSession.CurrentIrasYear) ? Convert.ToString(DateTime.Now.Year) : PayrollSession.CurrentIrasYear;
            int currentYear = Convert.ToInt32(DateTime.Now.Year);
            // A non-numeric CurrentIrasYear falls back to this calendar year for the list, while
            // assessmentYear keeps the text it had.
            if (!int.TryParse(assessmentYear, out currentYear))
            {
                currentYear = Convert.ToInt32(DateTime.Now.Year);  // Fallback to 'CDate.Today.Year' if parsing fails.
            }
            string followLeaveSet = string.Empty;
            string ReadLeaveSet = string.Empty;
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["ReadLeaveSet"]))
                ReadLeaveSet = ConfigurationManager.AppSettings["ReadLeaveSet"].ToString();
            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["FollowLeaveSet"]))
                followLeaveSet = ConfigurationManager.AppSettings["FollowLeaveSet"].ToString();

            ddlYear.Items.Clear();
            // The list spans nPeriod + 1 years: the default 4 gives five years, and ReadLeaveSet
            // "3" gives nPeriod 2 and three years.
            int nPeriod = 4;
            if (ReadLeaveSet != string.Empty)
            {
                nPeriod = Convert.ToInt16(ReadLeaveSet) - 1;
            }
            else if ((!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"])))
            {
                nPeriod = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
            }

            //add past years
            for (int i = currentYear; i + nPeriod >= currentYear; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }
            if (ddlYear.Items.FindByValue(assessmentYear) != null)
            {
                ddlYear.Items.FindByValue(assessmentYear).Selected = true;
            }

            // When FollowLeaveSet is "1", the year list built above is cleared and replaced by the
            // periods from the period service.
            if (followLeaveSet == "1")
            {
                FollowLeaveSet();
            }
            else
            {
                string queryStatement;
                string dateValue = ddlYear.SelectedValue;
                // Adds LEAVESET periods above the selected year, limited to rows that have no
                // company code and no leave scheme.
                queryStatement = "select distinct PERIOD from LEAVESET where PERIOD > '" + dateValue.Replace("'", "''") + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";

                IDataReader dr = null;
                bool bRet = DbConn.FillReader(queryStatement, false, ref dr);
                if (bRet == false)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    int yearValue = 0;
                    while (dr.Read())
                    {
                        yearValue = Convert.ToInt32(dr.GetValue(0).ToString().Trim());
                        // When ShowNextYear is "0", periods above 2026 are not added.
                        if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                        {
                            if (yearValue <= 2026)
                                ddlYear.Items.Add(yearValue.ToString());
                        }
                        else
                            ddlYear.Items.Add(yearValue.ToString());
                    }
                    dr.Close();
                }
            }
            // Sorting first puts the highest year at index 0, so the added entry is one above the
            // top; 2025 as the top adds 2026.
            ReorderAlphabetized(ddlYear);
            ddlYear.Items.Add((Convert.ToInt32(ddlYear.Items[0].Value) + 1).ToString());
            ReorderAlphabetized(ddlYear);
            // The blank entry goes in after sorting so that it stays first and allows no year to
            // be chosen.
            ddlYear.Items.Insert(0, new ListItem("", ""));
            if ((Session["PERIOD"] == null || Session["assessment_year"] == null) && ddlYear.Items.FindByValue(assessmentYear) != null)
            {
                ddlYear.Items.FindByValue(assessmentYear).Selected = true;
                Session["PERIOD"] = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";
                Session["assessment_year"] = ddlYear.SelectedValue;
            }
        }

        /// <summary>
        /// Reorders the items by text in descending order; for four-digit years this matches
        /// numeric order, so the newest year comes first.
        /// </summary>
        private void ReorderAlphabetized(DropDownList ddl) // For UEN_SETUP Year only
        {
            var items = new List<ListItem>();
            foreach (ListItem item in ddl.Items)
                items.Add(item);
            ddl.Items.Clear();
            foreach (var item in items.OrderByDescending(item => item.Text))
                ddl.Items.Add(item);
        }

        /// <summary>
        /// Replaces the year list with the PERIOD values returned by the period service. On a
        /// postback it keeps the year already chosen if that year is still in the new list,
        /// otherwise this calendar year.
        /// </summary>
        private void FollowLeaveSet() // For UEN_SETUP Year only
        {
            AccessToken accessToken = GetAccessToken();
            string currentYear = DateTime.Today.Year.ToString();
            PeriodBALClient boPeriod = new PeriodBALClient();

            if (IsPostBack)
                currentYear = ddlYear.SelectedValue;

            ddlYear.Items.Clear();

            DataTable dtYear = boPeriod.LoadPeriodByLeaveSet(accessToken).Tables[0];

            if (dtYear != null && dtYear.Rows.Count > 0)
            {
                foreach (DataRow dr in dtYear.Rows)
                    ddlYear.Items.Add(dr["PERIOD"].ToString().Trim());
            }

            if (ddlYear.Items.FindByValue(currentYear) != null)
                ddlYear.SelectedValue = currentYear;
        }

        /// <summary>
        /// A blank year clears the grid, the UEN list and both session values; any other year
        /// stores the year and its period, then reloads the UENs and companies.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlYear.SelectedValue == string.Empty)
            {
                gvMain.DataSource = null;
                gvMain.DataBind();
                Session["assessment_year"] = null;
                Session["PERIOD"] = null;
                ddlUENNo.Items.Clear();
                return;
            }

            Session["assessment_year"] = ddlYear.SelectedValue;
            // Assessment year 2025 stores period "202412", matching the conversion in
            // AssessmentYear.
            Session["PERIOD"] = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";

            OpenDB();

            BindUENOnly();
            if (ddlUENNo.Items.Count > 0)
            {
                if (PayrollSession.CompanyRegistrationNumber != string.Empty) ddlUENNo.SelectedValue = PayrollSession.CompanyRegistrationNumber;
                LoadUENData(ddlUENNo.SelectedValue);
            }

            CloseDB();
        }
    }
}
