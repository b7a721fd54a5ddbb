/*
 * Lets the user choose an assessment year, then a registration number (UEN) from the companies
 * with payroll in the year before it, then one company code or ALL under that UEN. On OK it stores
 * the choices in the session and tells the top frame to refresh. Page_Load and
 * ddlYear_SelectedIndexChanged run the same chain: build or read the year, call BindUENOnly for
 * the UEN list, then call LoadUENData for the company list. Both helpers use DbConn, so callers
 * wrap them in OpenDB and CloseDB. The payroll year is always the selected year minus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_UENSetup : EPayrollBasePage
    {
        #region Page Event Procedures
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The connection is opened before AssessmentYear because its non-FollowLeaveSet
                // branch reads LEAVESET through DbConn; it is closed again at the end of this
                // block.
                OpenDB();               

                AssessmentYear();
                if (Session["assessment_year"] == null || Session["assessment_year"].ToString() == "")
                {
                    ddlYear.SelectedValue = "";
                }
                else
                {
                    if (Session["PERIOD"] != null)
                    {
                        // The selected year is one past the year in the session period, e.g.
                        // PERIOD "202406" selects 2025.
                        ddlYear.SelectedValue = (Convert.ToInt16(Session["PERIOD"].ToString().Substring(0, 4)) + 1).ToString();
                    }
                }                

                // When no year is selected BindUENOnly returns at once and leaves ddlUENNo empty,
                // so the count check below skips LoadUENData.
                BindUENOnly();
                if (ddlUENNo.Items.Count > 0)
                {
                    if (EPayrollSession.CompanyRegistrationNumber != string.Empty)
                    {
                        // Restores the UEN last confirmed through btnOK_Click.
                        ddlUENNo.SelectedValue = EPayrollSession.CompanyRegistrationNumber;
                    }
                    LoadUENData(ddlUENNo.SelectedValue);
                }
                CloseDB();
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Fetches the companies registered under the UEN, shows them in gvMain and fills the
        /// company list, with ALL always placed first. Column 0 and column 1 of the result are used
        /// by position, not by name.
        /// </summary>
        protected void LoadUENData(string UEN)
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!commonAdapter.LoadCompanyByUEN(ref DbConn, false, ref  dt, UEN))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }
            gvMain.DataSource = dt;
            gvMain.DataBind();

            if (dt.Rows.Count > 0)
            {
                // The display column is added only after gvMain is bound. For a code "A01" in
                // column 0 and a name "Alpha" in column 1 it yields "Alpha [A01]".
                dt.Columns.Add("DESC_CODE").Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Binding a DataTable goes through its DefaultView, so this sort orders the
                // dropdown by name.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
            }
            ddlCompanyCodeByRcbNo.Items.Clear();
            ddlCompanyCodeByRcbNo.DataSource = dt;
            ddlCompanyCodeByRcbNo.DataBind();
            // A specific session company is preselected if it is listed, otherwise the first
            // company is. Inserting ALL at index 0 afterwards keeps that item selected. When no
            // item was selected, ALL becomes the visible choice.
            if (EPayrollSession.sCompanyCode != string.Empty && EPayrollSession.sCompanyCode != "ALL")
            {
                if (ddlCompanyCodeByRcbNo.Items.FindByValue(EPayrollSession.sCompanyCode) != null)
                {
                    ddlCompanyCodeByRcbNo.SelectedValue = EPayrollSession.sCompanyCode;
                }
                else
                {
                    ddlCompanyCodeByRcbNo.SelectedIndex = 0;
                }
            }
            ddlCompanyCodeByRcbNo.Items.Insert(0, new ListItem("ALL", "ALL"));
        }

        /// <summary>
        /// Fills ddlUENNo with the distinct, non-blank UENs of companies that have payroll in the
        /// year before the selected one. Companies with no UEN are gathered into a warning.
        /// </summary>
        protected void BindUENOnly()
        {
            if (ddlYear.SelectedValue.Trim() == string.Empty)
            {
                return;
            }
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dt = new DataTable();

            #region New Code
            // For a selected year of 2025 the range is "202401" to "202412".
            string sStartPeriod = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "01";
            string sEndPeriod = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";

            string SQLQuery = GetAllQuery((Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString(), EPayrollSession.XQuery, EPayrollSession.UQuery);

            if (!commonAdapter.GetUENNumber(SQLQuery,sStartPeriod, sEndPeriod, ref DbConn, false, ref dt))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                return;
            }

            #endregion

            // Builds a numbered list such as "1. Company Code: [A01]" and "2. Company Code:
            // [B02]", one per line, for each row whose UEN is blank.
            string strCompanyCodeNoUEN = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                int intCount = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["UEN"].ToString().Trim() == string.Empty)
                    {
                        intCount++;
                        if (strCompanyCodeNoUEN != string.Empty)
                        {
                            strCompanyCodeNoUEN += "\r\n";
                        }
                        strCompanyCodeNoUEN += intCount + ". Company Code: [" + dt.Rows[i]["COMPANYCODE"].ToString().Trim() + "]";
                    }
                }
            }
            // ToTable with distinct set to true keeps one row per UEN value, so several companies
            // sharing a UEN appear once.
            dt.Columns.Remove("COMPANYCODE");
            dt.AcceptChanges();
            DataView dv = new DataView(dt);
            dt = dv.ToTable(true, "UEN");
            
            if (dt!=null && dt.Rows.Count > 0)
            {
                // Delete only marks a row. The AcceptChanges call below removes it, which drops
                // the single blank UEN left after the distinct step.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dt.Rows[i];
                    if (dr["UEN"].ToString().Trim() == "")
                    {
                        dr.Delete();
                    }
                }
                dt.AcceptChanges();
            }


            ddlUENNo.DataSource = dt;
            ddlUENNo.DataBind();

            // For a specific session company, its own UEN is preselected when it is in the list.
            // Otherwise the selection is cleared. dt is reused here for the lookup result.
            if (EPayrollSession.sCompanyCode != "ALL" && 
                EPayrollSession.sCompanyCode != "NONE")
            {
                if (!commonAdapter.GetUneByCompany(EPayrollSession.sCompanyCode, ref DbConn, false, ref dt))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                    return;
                }
                if (dt!=null && dt.Rows.Count>0)
                {
                    string strUen = dt.Rows[0]["UEN"].ToString().Trim();
                    ddlUENNo.SelectedValue = (ddlUENNo.Items.FindByValue(strUen) != null) ? strUen : "";
                }
            }
            // The list of companies without a UEN takes precedence. The plain warning appears only
            // when there are none of those and no UEN at all.
            if (strCompanyCodeNoUEN != string.Empty)
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Company Registration Number is not Set.<br>Please set in Company Setup Page accordingly.<br><br><br>" + strCompanyCodeNoUEN, false, null);
            else
            {
                if (ddlUENNo.Items.Count == 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Company Registration Number is not Set.<br>Please set in Company Setup Page accordingly.", false, null);
                }
            }
        }

        /// <summary>
        /// Rebuilds the company list and grid for the newly chosen UEN.
        /// </summary>
        protected void ddlUENNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            LoadUENData(ddlUENNo.SelectedValue);
            CloseDB();
        }

        /// <summary>
        /// Saves the chosen UEN and company, forces the session period to December and asks the top
        /// frame to refresh with the new year and month.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // The success flag is reset first, so every early return or blank selection leaves it
            // unset rather than "T".
            Session["success_year_off_assessment"] = "";

            if (ddlYear.SelectedValue == "")
                return;

            // Both choices are written to the session before the blank check, so blank values are
            // stored too.
            EPayrollSession.CompanyRegistrationNumber = ddlUENNo.SelectedValue;
            EPayrollSession.sCompanyCode = ddlCompanyCodeByRcbNo.SelectedValue;

            if (ddlUENNo.SelectedValue.Trim() != string.Empty && ddlCompanyCodeByRcbNo.SelectedValue.Trim() != string.Empty)
            {
                Session["success_year_off_assessment"] = "T";
                string period = Session["PERIOD"].ToString();
                // A non-December period is moved to December of the same year, e.g. "202406"
                // becomes "202412".
                if (period.Substring(4, 2) != "12")
                {
                    period = period.Substring(0, 4) + "12";
                    Session["PERIOD"] = period;
                }

                Button btnrun = (Button)sender;
                string year = string.Empty, month = string.Empty, cycle=string.Empty;

                // LoginSession is updated only when a login token exists. Otherwise its current
                // year, month and cycle are sent.
                if (HttpContext.Current.Session["LoginToken"] != null)
                {
                    LoginSession.Period = period;
                    LoginSession.Year = LoginSession.Period.Substring(0, 4);
                    LoginSession.Month = LoginSession.Period.Substring(4, 2);                    
                }
                year = LoginSession.Year;
                month = LoginSession.Month.PadLeft( 2,'0' );
                cycle = LoginSession.Cycle;

                // In enterprise mode the cycle is also passed, as a quoted string. Year and month
                // are written into the script as bare numbers.
                if ( ( (LoginToken)Session["LoginToken"]).Enterprise == "1")                    
                {
                    ScriptManager.RegisterClientScriptBlock(btnrun, GetType(), "BlockName", "refreshTopFrameValues2("+year+","+ month +",'"+cycle+"')", true);
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(btnrun, GetType(), "BlockName", "refreshTopFrameValues(" + year + "," + month + ")", true);
                }
                

            }
        }
        #endregion

        #region AssessmentYear

        /// <summary>
        /// Sorts the items in descending order of text. For four-digit years this matches
        /// descending numeric order, e.g. "2026", "2025", "2024".
        /// </summary>
        private void ReorderAlphabetized(DropDownList ddl)
        {
            List<ListItem> listCopy = new List<ListItem>();
            foreach (ListItem item in ddl.Items)
                listCopy.Add(item);
            ddl.Items.Clear();
            foreach (ListItem item in listCopy.OrderByDescending(item => item.Text))
                ddl.Items.Add(item);
        }

        /// <summary>
        /// Builds the year list from the current year backwards. It then either replaces the list
        /// with leave-set periods or appends later LEAVESET periods. The result is sorted newest
        /// first, one year past the newest is added, and a blank entry is placed on top.
        /// </summary>
        protected void AssessmentYear()
        {
            ddlYear.ClearSelection();
            DateTime now = DateTime.Now;
            int currentYear = now.Year;
            string followLeaveSetting = string.Empty, readLeaveSetting = string.Empty;

            if (ConfigurationManager.AppSettings["ReadLeaveSet"] != null && ConfigurationManager.AppSettings["ReadLeaveSet"] != "")
            {
                readLeaveSetting = ConfigurationManager.AppSettings["ReadLeaveSet"].ToString();
            }

            if (ConfigurationManager.AppSettings["FollowLeaveSet"] != null && ConfigurationManager.AppSettings["FollowLeaveSet"] != "")
            {
                followLeaveSetting = ConfigurationManager.AppSettings["FollowLeaveSet"].ToString();
            }

            ddlYear.Items.Clear();

            // The default of 3 past years can be overridden. A ReadLeaveSet value of n gives n -
            // 1; otherwise NoOfPastYearLogin is used.
            int yearConfigValue = 3;
            if (readLeaveSetting != string.Empty)
            {
                yearConfigValue = (Convert.ToInt16(readLeaveSetting) - 1);
            }
            else
            {
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"]))
                    yearConfigValue = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
            }

            // With a current year of 2025 and a value of 3, this adds 2025, 2024, 2023 and 2022.
            for (int i = now.Year; i + yearConfigValue >= now.Year; i--)
            {
                ddlYear.Items.Add(i.ToString());
            }


            if (ddlYear.Items.FindByValue(currentYear.ToString()) != null)
                ddlYear.Items.FindByValue(currentYear.ToString()).Selected = true;

            #region Follow LeaveSet
            if (followLeaveSetting == "1")
            {
                FollowLeaveSet();
            }

            else
            {
                string year = ddlYear.SelectedValue;
                // Only periods later than the selected year (the current year) and with no company
                // or leave scheme are read, so they cannot repeat years already listed. Single
                // quotes are doubled.
                string strSQL = "select distinct PERIOD from LEAVESET where PERIOD > '" + year.Replace("'", "''") + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
                IDataReader dr = null;
                if (!(this.DbConn.FillReader(strSQL, false, ref dr)))
                {
                    MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                int year1 = 0;
                while (dr.Read())
                {
                    year1 = Convert.ToInt32(dr.GetValue(0).ToString().Trim());
                    // A ShowNextYear setting of "0" keeps only periods up to the current year.
                    if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                    {
                        if (year1 <= DateTime.Now.Year)
                        {
                            ddlYear.Items.Add(year1.ToString());
                        }
                    }
                    else
                    {
                        ddlYear.Items.Add(year1.ToString());
                    }
                }
                dr.Close();
            }
            #endregion

            ReorderAlphabetized(ddlYear);
            // After the descending sort the newest year is first, so this adds the year after it,
            // e.g. 2025 gives 2026. The list is then sorted again.
            ddlYear.Items.Add((Convert.ToInt32(ddlYear.Items[0].Value) + 1).ToString());
            ReorderAlphabetized(ddlYear);


            // The blank top entry is the choice that ddlYear_SelectedIndexChanged treats as
            // clearing the page.
            ddlYear.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Replaces the year list with the periods returned by the period service. On a postback it
        /// keeps the previously chosen year; otherwise it selects the current year, if that year is
        /// listed.
        /// </summary>
        private void FollowLeaveSet()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessToken();

            string lastYearLogin = DateTime.Now.Year.ToString();

            Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient periodBALClient = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();

            if (IsPostBack)
            {
                lastYearLogin = ddlYear.SelectedValue;
            }

            ddlYear.Items.Clear();
            

            DataTable dt = periodBALClient.LoadPeriodByLeaveSet(token).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddlYear.Items.Add(dr["PERIOD"].ToString().Trim());
                }
            }

            if (ddlYear.Items.FindByValue(lastYearLogin) != null)
            {
                ddlYear.SelectedValue = lastYearLogin;
            }
        }
        #endregion

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the year empties the grid and the UEN list and drops the session period.
            if (ddlYear.SelectedValue == string.Empty)
            {
                gvMain.DataSource = null;
                gvMain.DataBind();
                Session["PERIOD"] = null;
                ddlUENNo.Items.Clear();
                return;
            }

            Session["assessment_year"] = ddlYear.SelectedValue;
            // The period is set to December of the previous year, e.g. 2025 gives "202412".
            Session["PERIOD"] = (Convert.ToInt16(ddlYear.SelectedValue) - 1).ToString() + "12";

            OpenDB();
            // Repeats the Page_Load binding chain for the new year while the connection is open.
            BindUENOnly();
            if (ddlUENNo.Items.Count > 0)
            {
                if (EPayrollSession.CompanyRegistrationNumber != string.Empty)
                {
                    ddlUENNo.SelectedValue = EPayrollSession.CompanyRegistrationNumber;
                }
                LoadUENData(ddlUENNo.SelectedValue);
            }
            CloseDB();
        }
    }
}
