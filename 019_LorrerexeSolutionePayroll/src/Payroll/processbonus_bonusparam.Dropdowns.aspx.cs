/*
 * Builds the option lists and default selections for the bonus parameter page, and loads the
 * allowance, batch, employee and AWS-exclusion tables that a bonus run works on.
 * InitializeAllDropdowns builds most lists as small in-memory DataTables with a text column and a
 * value column and binds them to the page's dropdowns, then asks Run_Obj whether the period
 * already has transaction data. The allowance table is cached in Session["dtAllowances"] and
 * reused until the session drops it. The employee loaders share Run_Obj, BATCH_GROUP, PERIOD and
 * the XQUERY/UQUERY/BQUERY filter strings, and leave their results in page fields, the session and
 * the session's EPayrollToken. Run_Obj must already be assigned before GetAllowance, GetBatch,
 * GetEmployee or GetExcludeAWSEmpNo run, because InitializeAllDropdowns closes it and sets it to
 * null at its end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Payroll;
using Lorrerex.eSolution.ePayroll.Core;
using EO.Web;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        /// <summary>
        /// Rebuilds every option list on the page from scratch. It sets default selections in two
        /// places: some are set on every call and the rest only when IsPostBack is false. The
        /// sections run in order and share dtList and dr, so each section starts with a new
        /// DataTable before it adds rows. Along the way it may fill the allowance cache and opens
        /// and closes a database connection through Run_Obj.
        /// </summary>
        private void InitializeAllDropdowns()
        {
            // dtList is replaced with a new table at the start of each section, and dr always
            // points at the row being filled.
            DataTable dtList = new DataTable();
            DataTable dt = new DataTable();
            DataRow dr = null;

            // Only starting values. The period section below overwrites sYear and sMonth before
            // the textboxes read them.
            string sYear = DateTime.Now.Year.ToString();
            string sMonth = DateTime.Now.Month.ToString();

            Library oLibrary = new Library();

            // The report-order list shows sort keys joined with "+", such as department then name.
            // The values "1" to "12" are what the page reads back as the chosen order.
            dt.Columns.Add("ReportName", System.Type.GetType("System.String"));
            dt.Columns.Add("ReportValue", System.Type.GetType("System.String"));

            dr = dt.NewRow();
            dr["ReportName"] = "COMPANY+DEPARTMENT+NAME";
            dr["ReportValue"] = "1";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "COMPANY+DEPARTMENT+EMPLOYEE#";
            dr["ReportValue"] = "2";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "DEPARTMENT+NAME";
            dr["ReportValue"] = "3";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "DEPARTMENT+EMPLOYEE#";
            dr["ReportValue"] = "4";

            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "EMPLOYEE#";
            dr["ReportValue"] = "5";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "NAME";
            dr["ReportValue"] = "6";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "COSTCTR+EMPLOYEE#";
            dr["ReportValue"] = "7";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "APPR GRADE+NAME";
            dr["ReportValue"] = "8";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "SECTION+NAME";
            dr["ReportValue"] = "9";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "DEPARTMENT+COSTCTR+EMPLOYEE#";
            dr["ReportValue"] = "10";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "COMPANY+COSTCTR+NAME";
            dr["ReportValue"] = "11";
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["ReportName"] = "COMPANY+COSTCTR+EMPLOYEE#";
            dr["ReportValue"] = "12";
            dt.Rows.Add(dr);

            // The text comes from ReportName and the value from ReportValue, so SelectedValue
            // returns the number string, not the label.
            ddlBonusReportOrder.DataSource = dt;
            ddlBonusReportOrder.DataTextField = "ReportName";
            ddlBonusReportOrder.DataValueField = "ReportValue";
            ddlBonusReportOrder.DataBind();

            #region - Create Allowance Dropdown -
            // The allowance table is fetched once per session. Later calls reuse the cached table
            // and do not query again.
            if (Session["dtAllowances"] != null)
            {
                dtList = (DataTable)Session["dtAllowances"];
            }
            else
            {
                // GetAllowance stores its result under the same session key, so the read on the
                // next line gets the table it just loaded.
                GetAllowance();
                dtList = (DataTable)Session["dtAllowances"];
            }

            // Set Period
            if (PERIOD != null)
                sYear = PERIOD.Substring(0, 4);

            // The allowance-code grid and the union grid are bound to the same table, so both list
            // the same allowance rows.
            if (dtList.Rows.Count > 0)
            {
                gvAllowanceCodes.DataSource = dtList;
                gvAllowanceCodes.DataBind();

                gvUnion.DataSource = dtList;
                gvUnion.DataBind();
            }
            else
            {
                // When there are no allowance rows, the code grid is bound to null while the union
                // grid gets the empty table. Both end up showing no rows.
                gvAllowanceCodes.DataSource = null;
                gvAllowanceCodes.DataBind();

                gvUnion.DataSource = dtList;
                gvUnion.DataBind();
            }
            #endregion

            #region - Create Bonus Method Dropdown -
            // Keys are strings "0" to "3", and key "0" has a blank label as the empty choice.
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "By Calendar";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "By Pay Period";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "3";
            dr["VALUE"] = "By Calendar - Periodical";
            dtList.Rows.Add(dr);

            ddlBonusMethod.DataTextField = "VALUE";
            ddlBonusMethod.DataValueField = "KEY";
            ddlBonusMethod.DataSource = dtList;
            ddlBonusMethod.DataBind();
            // This runs on every call, postbacks included. Each rebuild therefore resets the
            // method to index 1, "By Calendar".
            ddlBonusMethod.SelectedIndex = 1;
            #endregion

            #region - Create Period Field -
            // PERIOD is read as four year characters followed by two month characters, and it
            // needs at least six characters. A shorter or null PERIOD falls back to the current
            // year and month.
            if (PERIOD != null && PERIOD.Length >= 6)
            {
                sYear = PERIOD.Substring(0, 4);
                sMonth = PERIOD.Substring(4, 2);
            }
            else
            {
                sYear = DateTime.Now.Year.ToString();
                // Padding makes the month two characters wide. For example, month 3 becomes "03",
                // matching the width of the month taken from PERIOD.
                sMonth = DateTime.Now.Month.ToString().PadLeft(2, '0');
            }

            // The list is cleared first so the periods of the chosen year replace the earlier
            // items instead of being appended to them.
            ddlByPayPeriod.Items.Clear();
            ddlByPayPeriod.DataSource = oLibrary.PeriodInAYear(Convert.ToInt32(sYear));
            ddlByPayPeriod.DataBind();
            // The current period is selected only if an item with exactly the trimmed PERIOD value
            // exists. Otherwise the selection is whatever the bind left.
            ListItem liPeriod = ddlByPayPeriod.Items.FindByValue(PERIOD == null ? string.Empty : PERIOD.Trim());
            if (liPeriod != null)
                ddlByPayPeriod.SelectedValue = liPeriod.Value;

            // Start and end are both set to the same month and year, so the default range covers a
            // single month.
            txtStartMonth.Text = sMonth;
            txtStartYear.Text = sYear;
            txtEndMonth.Text = sMonth;
            txtEndYear.Text = sYear;
            #endregion

            #region - Create Bonus Payment By Dropdown -
            // Here KEY is an Int32 column, while the other lists use string keys. The bound values
            // still reach the dropdown as text.
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.Int32"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = 0;
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = 1;
            dr["VALUE"] = "New Base Salary";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = 2;
            dr["VALUE"] = "Base Salary";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = 3;
            dr["VALUE"] = "New Base Salary (Last year)";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = 4;
            dr["VALUE"] = "Fixed Amount";
            dtList.Rows.Add(dr);

            // For Singapore sessions only, keys 5 to 7 are added. In other sessions those keys are
            // absent, so keys and list positions stop matching after key 4. For example, key 8
            // sits at index 8 in Singapore but at index 5 elsewhere.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                dr = dtList.NewRow();
                dr["KEY"] = 5;
                dr["VALUE"] = "New Base Salary+(NWC)";
                dtList.Rows.Add(dr);

                dr = dtList.NewRow();
                dr["KEY"] = 6;
                dr["VALUE"] = "Base Salary + (NWC) ";
                dtList.Rows.Add(dr);

                dr = dtList.NewRow();
                dr["KEY"] = 7;
                dr["VALUE"] = "New Base Salary + (NWC) Last Year";
                dtList.Rows.Add(dr);
            }

            // Keys 8 to 10 are added for every country, after the optional Singapore rows.
            dr = dtList.NewRow();
            dr["KEY"] = 8;
            dr["VALUE"] = "New Base Salary+ (Svs pt)";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = 9;
            dr["VALUE"] = "Base Salary + (Svs pt) ";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = 10;
            dr["VALUE"] = "New Base Salary + (Svs pt) Last Year";
            dtList.Rows.Add(dr);

            // For Singapore only, keys 11 and 12 are added. Key 13 follows in all sessions, so it
            // is the last item either way.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                dr = dtList.NewRow();
                dr["KEY"] = 11;
                dr["VALUE"] = "New Base Salary + (MVC)";
                dtList.Rows.Add(dr);

                dr = dtList.NewRow();
                dr["KEY"] = 12;
                dr["VALUE"] = "Base Salary + (MVC)";
                dtList.Rows.Add(dr);
            }

            dr = dtList.NewRow();
            dr["KEY"] = 13;
            dr["VALUE"] = "Average Paid Salary";
            dtList.Rows.Add(dr);
            // Text is VALUE and value is KEY, so SelectedValue gives the numeric key and not the
            // list position.
            ddlBonusPaymentBy.DataTextField = "VALUE";
            ddlBonusPaymentBy.DataValueField = "KEY";
            ddlBonusPaymentBy.DataSource = dtList;
            ddlBonusPaymentBy.DataBind();

            // The amount box is set from the list position, not the key. Position 4 is "Fixed
            // Amount" in both country layouts because keys 0 to 4 always come first, so the
            // position test matches the key.
            InitializeBonusAmount(ddlBonusPaymentBy.SelectedIndex);
            #endregion

            #region - Create Include NPVP Dropdown -
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "NPVP";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "ServicePoint";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "3";
            dr["VALUE"] = "NOT APPLICABLE";
            dtList.Rows.Add(dr);

            ddlIncludeNPVP.DataTextField = "VALUE";
            ddlIncludeNPVP.DataValueField = "KEY";
            ddlIncludeNPVP.DataSource = dtList;
            ddlIncludeNPVP.DataBind();
            // Index 3 selects "NOT APPLICABLE", and this is applied on every call.
            ddlIncludeNPVP.SelectedIndex = 3;
            #endregion

            #region - Create Bonus Periodical Payment -
            // Periodical payment choices: mid-month, end-month, bonus and special cycle periods,
            // then weeks 1 to 5 with keys "5" to "9".
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "Mid-month Period";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "End-month Period";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "3";
            dr["VALUE"] = "Bonus Period";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "4";
            dr["VALUE"] = "Special Cycle";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "5";
            dr["VALUE"] = "Week 1";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "6";
            dr["VALUE"] = "Week 2";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "7";
            dr["VALUE"] = "Week 3";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "8";
            dr["VALUE"] = "Week 4";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "9";
            dr["VALUE"] = "Week 5";
            dtList.Rows.Add(dr);

            ddlPeriodBonusPay.DataTextField = "VALUE";
            ddlPeriodBonusPay.DataValueField = "KEY";
            ddlPeriodBonusPay.DataSource = dtList;
            ddlPeriodBonusPay.DataBind();
            #endregion

            #region - Calculation Dropdown -
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "Service Month";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "Calendar Days";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "3";
            dr["VALUE"] = "Working Days";
            dtList.Rows.Add(dr);

            // For the APBS company setting only, key "5" is inserted before key "4" "None". "None"
            // is then at index 5 instead of 4, so positions do not follow key order.
            if (EPayrollSession.Customize_Company.Trim().ToUpper() == "APBS")
            {
                dr = dtList.NewRow();
                dr["KEY"] = "5";
                dr["VALUE"] = "52 Week Formula";
                dtList.Rows.Add(dr);
            }

            dr = dtList.NewRow();
            dr["KEY"] = "4";
            dr["VALUE"] = "None";
            dtList.Rows.Add(dr);

            ddlBonusCalculation.DataTextField = "VALUE";
            ddlBonusCalculation.DataValueField = "KEY";
            ddlBonusCalculation.DataSource = dtList;
            ddlBonusCalculation.DataBind();
            #endregion

            #region - Service Month cutoff Day -
            // For keys "0" to "31", the key, the label and the list position are all equal, so
            // selecting position n picks cut-off day n.
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "0";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "1";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "2";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "3";
            dr["VALUE"] = "3";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "4";
            dr["VALUE"] = "4";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "5";
            dr["VALUE"] = "5";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "6";
            dr["VALUE"] = "6";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "7";
            dr["VALUE"] = "7";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "8";
            dr["VALUE"] = "8";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "9";
            dr["VALUE"] = "9";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "10";
            dr["VALUE"] = "10";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "11";
            dr["VALUE"] = "11";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "12";
            dr["VALUE"] = "12";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "13";
            dr["VALUE"] = "13";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "14";
            dr["VALUE"] = "14";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "15";
            dr["VALUE"] = "15";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "16";
            dr["VALUE"] = "16";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "17";
            dr["VALUE"] = "17";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "18";
            dr["VALUE"] = "18";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "19";
            dr["VALUE"] = "19";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "20";
            dr["VALUE"] = "20";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "21";
            dr["VALUE"] = "21";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "22";
            dr["VALUE"] = "22";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "23";
            dr["VALUE"] = "23";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "24";
            dr["VALUE"] = "24";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "25";
            dr["VALUE"] = "25";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "26";
            dr["VALUE"] = "26";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "27";
            dr["VALUE"] = "27";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "28";
            dr["VALUE"] = "28";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "29";
            dr["VALUE"] = "29";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "30";
            dr["VALUE"] = "30";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "31";
            dr["VALUE"] = "31";
            dtList.Rows.Add(dr);

            // The special rules that follow are appended after day 31 in the order 90, 99, 100,
            // 50. Their list positions are 32 to 35, not sorted by key.
            dr = dtList.NewRow();
            dr["KEY"] = "90";
            dr["VALUE"] = "<=15TH = 1 or > 15TH = 0.5";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "99";
            dr["VALUE"] = "First Working Days or Last Working Days";
            dtList.Rows.Add(dr);
            
            dr = dtList.NewRow();
            dr["KEY"] = "100";
            dr["VALUE"] = "Prorate Newly Hired Date & Resigned";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "50";
            dr["VALUE"] = ">15TH = 0 or <= 15TH = 1  (Newly Hired)";
            dtList.Rows.Add(dr);

            ddlServiceMonthCut.DataTextField = "VALUE";
            ddlServiceMonthCut.DataValueField = "KEY";
            ddlServiceMonthCut.DataSource = dtList;
            ddlServiceMonthCut.DataBind();
            #endregion
            #region - Use Current or Previous Year CPF Rate -
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "Current Year CPF";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "Previous Year CPF";
            dtList.Rows.Add(dr);

            ddlCPFRate.DataTextField = "VALUE";
            ddlCPFRate.DataValueField = "KEY";
            ddlCPFRate.DataSource = dtList;
            ddlCPFRate.DataBind();

            // These defaults apply only on first load, so on a postback the user's choices survive
            // the rebuild. ddlPeriodBonusPay index 3 is "Bonus Period", ddlBonusPaymentBy index 1
            // is "New Base Salary", and ddlBonusCalculation index 1 is "Service Month".
            if (!IsPostBack)
            {
                ddlPeriodBonusPay.SelectedIndex = 3;
                ddlBonusPaymentBy.SelectedIndex = 1;
                ddlBonusCalculation.SelectedIndex = 1;
                // Index 15 is the row with key "15", because the days 0 to 31 fill positions 0 to
                // 31.
                ddlServiceMonthCut.SelectedIndex = 15;
                ddlCPFRate.SelectedIndex = 0;
                ddlContributeFunds.SelectedIndex = 0;
            }

            // A new adapter is created here only if none is assigned. Either way it is released at
            // the end of this section.
            if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

            // GetTRXTableDataCountForBonus writes the count back through this ref variable.
            double iCount = 0;

            List<string> items = new List<string>();
            items.Add("Yes");
            items.Add("No");
            // The contribute-funds list binds the plain strings "Yes" and "No", so each item's
            // text and value are the same.
            ddlContributeFunds.DataSource = items;
            ddlContributeFunds.DataBind();

            // The connection is opened only around the count query and closed straight after it.
            Run_Obj.OpenDB();

            // If any transaction data already exists for PERIOD, the contribute-funds choice is
            // locked. With a count of zero it stays editable.
            Run_Obj.GetTRXTableDataCountForBonus(PERIOD, ref iCount);
            if (iCount > 0)
                ddlContributeFunds.Enabled = false;
            else
                ddlContributeFunds.Enabled = true;

            // After closing, Run_Obj is set to null. Any later use needs a newly assigned adapter.
            Run_Obj.CloseDB();
            Run_Obj = null;
            #endregion

            #region - CPF Customisation -
            // Customisation choices are "NA" and "AME", bound as plain strings, and "NA" is
            // selected by default on every call.
            List<string> itemRate = new List<string>();
            itemRate.Add("NA");
            itemRate.Add("AME");
            ddlBonusCustomised.DataSource = itemRate;
            ddlBonusCustomised.DataBind();
            ddlBonusCustomised.SelectedIndex = 0;
            #endregion

            #region - Bonus Rounding Formula -
            // Rounding keys "0" to "5" are in list order. Index 0 is the blank entry and is
            // selected on every call.
            dtList = new DataTable();
            dtList.Columns.Add("KEY", System.Type.GetType("System.String"));
            dtList.Columns.Add("VALUE", System.Type.GetType("System.String"));

            dr = dtList.NewRow();
            dr["KEY"] = "0";
            dr["VALUE"] = "";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "1";
            dr["VALUE"] = "None";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "2";
            dr["VALUE"] = "Round up to Nearest Dollar";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "3";
            dr["VALUE"] = "Round down to Nearest Dollar";
            dtList.Rows.Add(dr);

            dr = dtList.NewRow();
            dr["KEY"] = "4";
            dr["VALUE"] = "> 50cts=One dollar or 50cts=50cts or  < 50cts := 0";
            dtList.Rows.Add(dr);
            
            dr = dtList.NewRow();
            dr["KEY"] = "5";
            dr["VALUE"] = "> 50cts=One dollar or <= 50cts=50cts or  0 = 0";
            dtList.Rows.Add(dr);

            ddlRoundingFormula.DataTextField = "VALUE";
            ddlRoundingFormula.DataValueField = "KEY";
            ddlRoundingFormula.DataSource = dtList;
            ddlRoundingFormula.DataBind();
            ddlRoundingFormula.SelectedIndex = 0;
            #endregion

            #region - Allowance Code Searching Field -
            // Both search fields offer DESCRIPTION and CODE, and each item's text is also its
            // value.
            ddlSearchAllwType.Items.Add("DESCRIPTION");
            ddlSearchAllwType.Items.Add("CODE");
            ddlSearchAllwType.SelectedIndex = 0;
            #endregion
            #region Union Search Field
            ddlUnionSearch.Items.Add("DESCRIPTION");
            ddlUnionSearch.Items.Add("CODE");
            ddlUnionSearch.SelectedIndex = 0;
            #endregion




        }

        /// <summary>
        /// Enables the bonus amount box, with a white background, only when iOpt is 4. Any other
        /// value disables it and shades it light yellow. The caller passes a list position, which
        /// is 4 for "Fixed Amount".
        /// </summary>
        private void InitializeBonusAmount(int iOpt)
        {
            if (iOpt == 4)
            {
                txtBonusAmount.Enabled = true;
                txtBonusAmount.BackColor = Color.White;
            }
            else
            {
                txtBonusAmount.Enabled = false;
                txtBonusAmount.BackColor = Color.LightYellow;
            }
        }

        /// <summary>
        /// Loads the allowance table for _PERIOD through Run_Obj and stores it in the session,
        /// where InitializeAllDropdowns reads it. Run_Obj must be assigned before this call.
        /// </summary>
        private void GetAllowance()
        {
            DataTable dtAllowances = new DataTable();

            Run_Obj.GetAllYearAllowanceTable(_PERIOD, ref dtAllowances);

            Session["dtAllowances"] = dtAllowances;
        }

        /// <summary>
        /// Fills _dtBatch with the batch table for the current CYCLE and PERIOD, which are passed
        /// to the adapter as named values in a dictionary.
        /// </summary>
        private void GetBatch()
        {
            _dtBatch = new DataTable();
            Dictionary<string, object> oDict = new Dictionary<string, object>();
            oDict.Add("CYCLE", CYCLE);
            oDict.Add("PERIOD", PERIOD);

            Run_Obj.GetBatchTable(ref _dtBatch, oDict);
        }

        /// <summary>
        /// Loads the employees for the run, sorts them by EMP_NO, and makes a copy of them as the
        /// trial list. It then sets both progress bar limits and builds the number, name and
        /// bonus-factor table kept in the session. In the slower path FilterBatch runs after the
        /// copy, so it trims the list that was already sorted.
        /// </summary>
        private void GetEmployee()
        {
            _dtEmployee = new DataTable();
            _dtEmployeeTrial = new DataTable();

            DataRow dr;
            string sMyBatchOption = string.Empty;

            // Single quotes in BATCH_GROUP are doubled so the value stays inside the quoted
            // literal of the filter text.
            if (!string.IsNullOrEmpty(BATCH_GROUP))
                sMyBatchOption = " AND BATCH_GROUP='" + BATCH_GROUP.Replace("'", "''") + "'";
            else
            {
                sMyBatchOption = " AND BATCH_GROUP='DEFAULT'";
                // The default is written back to BATCH_GROUP so the later batch filter works
                // on the same group as the employee query.
                BATCH_GROUP = "DEFAULT";
            }

            // DO_SPEED_UP_CPF picks the query variant. The fast one takes BQUERY plus the
            // past-year filter and does not use sMyBatchOption. The other one passes the
            // batch-group condition separately.
            if (DO_SPEED_UP_CPF)
            {
                //no need join to payinput details table (BATCH_GROUPS)
                Run_Obj.GetEmployeeTableNew(XQUERY, UQUERY, BQUERY + sSQLFilterPastYear, ref _dtEmployee);
            }
            else
            {
                Run_Obj.GetEmployeeTable(XQUERY, UQUERY + sSQLFilterPastYear, sMyBatchOption, ref _dtEmployee);
            }

            // SortTable reads from a copy and writes the EMP_NO-ordered result back into
            // _dtEmployee.
            DataTable dtTemp = _dtEmployee.Copy();
            Run_Obj.SortTable("EMP_NO", dtTemp, ref _dtEmployee);
            // The trial table is copied after sorting, so it starts with the same rows in EMP_NO
            // order.
            _dtEmployeeTrial = _dtEmployee.Copy();
            if (DO_SPEED_UP_CPF == false)
            {
                // FilterBatch drops, from both tables, the employees that already have lines in
                // another batch group of this period and cycle.
                FilterBatch();
            }
            // The progress bar limits are set after filtering, so they match the number of rows
            // that will actually be processed.
            if (dtEmployee != null)
                pbProcessStatus.Maximum = dtEmployee.Rows.Count;

            if (_dtEmployeeTrial != null)
                pbProcessTrial.Maximum = _dtEmployeeTrial.Rows.Count;

            // This table has three string columns built from the final employee list: the number
            // and name are trimmed, and the bonus factor is copied as text.
            _dtEmpCodes = new DataTable();
            _dtEmpCodes.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            _dtEmpCodes.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            _dtEmpCodes.Columns.Add("BONUS_FACTOR", System.Type.GetType("System.String"));

            for (int i = 0; i < _dtEmployee.Rows.Count; i++)
            {
                dr = _dtEmpCodes.NewRow();

                dr["EMP_NO"] = _dtEmployee.Rows[i]["EMP_NO"].ToString().Trim();
                dr["EMP_NAME"] = _dtEmployee.Rows[i]["EMP_NAME"].ToString().Trim();
                // BONUS_FACTOR is converted to text but not trimmed, unlike the number and name.
                dr["BONUS_FACTOR"] = _dtEmployee.Rows[i]["BONUS_FACTOR"].ToString();

                _dtEmpCodes.Rows.Add(dr);
            }

            ((EPayrollToken)Session["EPayrollToken"]).dtEmployees = _dtEmployee; // kept in the token ReInitialize reads them from
            ((EPayrollToken)Session["EPayrollToken"]).dtEmployeeTrials = _dtEmployeeTrial;
            // The code table is stored under its own session key, separate from the tables kept in
            // the token.
            Session["dtEmpCodes"] = _dtEmpCodes;
        }

        /// <summary>
        /// Same loading as the other overload, except that the adapter orders the rows by sOrderBy
        /// instead of a later EMP_NO sort. It does not build the employee-code table, and when
        /// BATCH_GROUP is empty it uses DEFAULT without writing that value back.
        /// </summary>
        private void GetEmployee(string sOrderBy)
        {
            Library oLib = new Library();

            _dtEmployee = new DataTable();
            _dtEmployeeTrial = new DataTable();

            string sMyBatchOption = string.Empty;

            // The batch-group condition is built the same way as in the other overload, with
            // quotes doubled and DEFAULT used when the group is empty.
            if (!string.IsNullOrEmpty(BATCH_GROUP))
                sMyBatchOption = " AND BATCH_GROUP='" + BATCH_GROUP.Replace("'", "''") + "'";
            else
                sMyBatchOption = " AND BATCH_GROUP='DEFAULT'";

            // Unlike the parameterless overload, the fast path here also receives the batch-group
            // condition along with the past-year filter.
            if (DO_SPEED_UP_CPF)
            {
                //no need to join  pay input details table (BATCH_GROUP)
                Run_Obj.GetEmployeeTableOrderNew(XQUERY, UQUERY, sMyBatchOption + sSQLFilterPastYear, sOrderBy, ref _dtEmployee);
            }
            else
            {
                Run_Obj.GetEmployeeTableOrder(XQUERY, UQUERY, sMyBatchOption + sSQLFilterPastYear, sOrderBy, ref _dtEmployee);
            }

            // The trial table starts as a copy of the ordered employee list, so both tables keep
            // sOrderBy's order; the batch filter below only drops rows.
            _dtEmployeeTrial = _dtEmployee.Copy();

            if (DO_SPEED_UP_CPF == false)
            {
                // FilterBatch drops, from both tables, the employees that already have lines in
                // another batch group of this period and cycle.
                FilterBatch();
            }

            // The limits come from the row counts after FilterBatch may have removed employees.
            if (dtEmployee != null)
                pbProcessStatus.Maximum = dtEmployee.Rows.Count;

            if (_dtEmployeeTrial != null)
                pbProcessTrial.Maximum = _dtEmployeeTrial.Rows.Count;

            ((EPayrollToken)Session["EPayrollToken"]).dtEmployees = _dtEmployee; // kept in the token ReInitialize reads them from
            ((EPayrollToken)Session["EPayrollToken"]).dtEmployeeTrials = _dtEmployeeTrial;
        }

        /// <summary>
        /// Fills dtAWS through the adapter using the same batch-group and past-year filter as the
        /// employee loaders, and returns dtAWS whether or not the query succeeds.
        /// </summary>
        protected DataTable GetExcludeAWSEmpNo()
        {
            string sMyBatchOption = string.Empty;

            if (!string.IsNullOrEmpty(BATCH_GROUP))
                sMyBatchOption = " AND BATCH_GROUP='" + BATCH_GROUP.Replace("'", "''") + "'";
            else
                sMyBatchOption = " AND BATCH_GROUP='DEFAULT'";

            // bRes reports whether the adapter query succeeded, and dtAWS is filled through the
            // ref argument.
            bool bRes = Run_Obj.GetExcludeAWSEmpNoTableOrder(XQUERY, UQUERY, sMyBatchOption + sSQLFilterPastYear, ref dtAWS);

            // On failure, the adapter's database error text is shown in a message box. dtAWS is
            // still returned, in whatever state the failed call left it.
            if (bRes == false)
            {
                MsgBox.MsgPrompt(this.Page, Run_Obj.DB.ErrMsg);
                return dtAWS;
            }
            else
                return dtAWS;
        }
    }
}
