/*
 * Builds a payroll pivot report from a chosen period range, a set of pay cycles and format
 * options, fills an Excel template with FlexCel, and returns it as Excel or PDF. On each request,
 * Page_Load sets up which controls are shown; the click handlers check the range with Check and
 * then call ExportReport. The report itself comes from CreateReport, which calls LoadData, and
 * LoadData in turn calls GetPageValue (or its _Copy twin) to fill the strCycle and strMonth fields
 * it uses. When report status polling is on, ProgressBar1_RunTask writes the file into a
 * per-company folder and puts its path or an error text in Session, and btnHiddenLoadReport_Click
 * later reads those keys, streams the file and deletes it.
 */
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.CompanyService;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// This page is used to generate Pivot Table Report
    /// </summary>
    public partial class PivotTableReport : EPayrollBasePage
    {
        /// <summary>
        /// Client used by CreateReport to look up the company name from the company code set in
        /// Page_Load; CreateReport replaces it with a new client before use.
        /// </summary>
        CompanyBALClient companyBAL = new CompanyBALClient();
        bool test = false;
        /// <summary>
        /// Holds only the company code from the session; built in Page_Load and passed, together
        /// with accesstoken, to LoadNamebyCode.
        /// </summary>
        Company company = null;
        AccessToken accesstoken = null;
        /// <summary>
        /// Cycle codes joined by "','" for the query. GetPageValue fills it during the same
        /// request, and LoadData reads it right after; a new page instance starts each request with
        /// it empty.
        /// </summary>
        protected string strCycle = string.Empty;
        /// <summary>
        /// Adapter shared by BindDDLCurrency and LoadData; CreateReport reads its ErrMsg when
        /// LoadData returns null.
        /// </summary>
        PivotTablesAdapter adpPivot = new PivotTablesAdapter();
        Period period;
        private User user = new User();
        /// <summary>
        /// Texts of the selected cycles joined by "/", or "Full Month"; shown in the report through
        /// the "Month" template value.
        /// </summary>
        string strMonth = string.Empty;
        /// <summary>
        /// True when the session currency mode is "multi" in any case or spacing; read by Page_Load
        /// and passed to the adapter in LoadData.
        /// </summary>
        private bool isMultiCurrency = false;

        /// <summary>
        /// Chooses the output format. Any value other than PDF takes the Excel branch in
        /// ExportReport and GenerateReportToFolder.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Cache for GetRptStatusPooling; null until the setup parameter has been read once for
        /// this page instance.
        /// </summary>
        private bool? isRptStatusPooling = null;
        private BaseAdapter Base_Obj = new BaseAdapter();
        /// <summary>
        /// The EO progress task arguments, set only while ProgressBar1_RunTask runs so that
        /// UpdateProgressBar can report progress.
        /// </summary>
        protected EO.Web.ProgressTaskEventArgs eo = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            // This and the following setup run on every request, postbacks included, because the
            // export handlers depend on company, user and currency mode.
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            accesstoken = GetAccessToken();
            company = new Company();
            company.Code = EPayrollSession.sCompanyCode;

            user = new User();
            user.UserID = EPayrollSession.sUserId;


            // Under the TORMENEX setting, the standard cycle panel is hidden and the _Copy checkbox
            // lists are used instead.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                TORMENEX_UI.Attributes.Add("style", "width: 100%;margin-bottom:25px");
                Standard_UI.Attributes.Add("style", "display:none");
            }
            else
            {
                TORMENEX_UI.Attributes.Add("style", "display:none");
            }
            // With polling on, only the async button is shown and it runs the report through the
            // progress bar task; otherwise only the direct export button is shown.
            if (this.GetRptStatusPooling())
            {
                btnExportToExcel_NewAsync.Visible = true;
                btnExportToExcel_New.Visible = false;
            }
            else
            {
                btnExportToExcel_NewAsync.Visible = false;
                btnExportToExcel_New.Visible = true;
            }
            // The period lists and the default cycle ticks are filled only on first load, so the
            // user's choices survive postbacks through view state.
            if (!Page.IsPostBack)
            {
                // Both lists get the same periods and both start at the session period, so by
                // default the range covers one month.
                BindDDLPeriod(ddlPeriodFrom);
                BindDDLPeriod(ddlPeriodTo);

                // Get the Current Year
                string Period;
                Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year.Trim();

                CheckBoxList_AutoSelect();
            }
            // The currency type row stays at its markup visibility unless multi-currency is on.
            if (isMultiCurrency)
            {
                trCurrencyType.Visible = true;
            }
            JqueryConfirmDialog(85);
        }



        /// <summary>
        /// Bind the currency dropdown list.
        /// </summary>
        protected void BindDDLCurrency()
        {
            // Opens the shared connection that the adapter call uses.
            OpenDB();
            DataTable dt = adpPivot.BindCurrency(ref DbConn);
            // When the adapter finds no currencies, the user is told and the list is left unbound.
            if (dt.Rows.Count == 0 || dt == null)
            {
                MsgBox.MsgPrompt(this, "Currency Null Please check the currency setting!");
            }
            else
            {
                ddlCurrency.DataSource = dt;
                // The list shows the "Value" column and posts back the "CODE" column, which
                // LoadData passes on as ConvertCurr.
                ddlCurrency.DataTextField = "Value";
                ddlCurrency.DataValueField = "CODE";
                ddlCurrency.DataBind();
            }
        }
        /// <summary>
        /// Bind Dropdown list of Period.
        /// </summary>
        /// <param name="ddl"></param>
        protected void BindDDLPeriod(DropDownList ddl)
        {
            // The session's current period is read before the list is filled and becomes the
            // preselected item at the end.
            string Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // Get the Last two year.
            OpenDB();

            PeriodAdapter adpPeriod = new PeriodAdapter();

            // Asks for periods from the year before the login year up to the login year, loaded
            // into the "Period" table of the shared dataset; for example, login year 2024 gives
            // the range 2023 to 2024.
            bool iBln = adpPeriod.OpenTablePastPeriodProfile(ref DbConn, false, (Convert.ToInt32(LoginSession.Year) - 1).ToString().Trim(),
                LoginSession.Year, "Period");
            if (!iBln) // Something wrong
            {
                // On failure the list is left empty and the connection stays as it is.
                return;
            }
            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                // Only Value is set. ListItem.Text falls back to Value, so the text the user sees
                // is the raw period code, and Check, CreateReport and LoadData later read that
                // code back through SelectedItem.Text.
                ListItem lst = new ListItem();
                lst.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(lst);
            }

            CloseDB();

            ddl.SelectedValue = Period;
        }

        /// <summary>
        /// Get the page value of control and bind to variable.
        /// </summary>
        protected void GetPageValue()
        {
            string Data = "";
            // Each ticked cycle adds its value followed by "','" to strCycle and its text followed
            // by "/" to strMonth. Values from ckbCycle1 come before those from ckbCycle2.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    Data = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle = strCycle + Data;
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected == true)
                {
                    Data = ckbCycle2.Items[j].Value.ToString() + "','";
                    strCycle = strCycle + Data;
                    strMonth = strMonth + ckbCycle2.Items[j].Text.ToString() + "/";
                }
            }
            // Drops the trailing "','" separator. For example, ticking E and M builds "E','M','",
            // which this trims to "E','M". When nothing is ticked the string stays empty.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }
            if (strMonth.Length > 0)
            {
                // Drops the trailing "/", so the texts "A" and "B" give "A/B".
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }
            // Full month overrides whatever was ticked and uses the fixed list of all cycle codes.
            if (ckbFullMonth.Checked)
            {
                strCycle = "E','M','S','B','1','2','3','4','5";
                strMonth = "Full Month";
            }
        }
        /// <summary>
        /// Get the page value of control and bind to variable.
        /// For Tormenex :2014-05-28
        /// </summary>
        protected void GetPageValue_TORMENEX()
        {
            string Data = "";
            // Same as GetPageValue, but reads the _Copy controls, which are the ones visible under
            // the TORMENEX setting; LoadData picks between the two methods using the same setting
            // that Page_Load uses.
            for (int i = 0; i < ckbCycle1_Copy.Items.Count; i++)
            {
                if (ckbCycle1_Copy.Items[i].Selected == true)
                {
                    Data = ckbCycle1_Copy.Items[i].Value.ToString() + "','";
                    strCycle = strCycle + Data;
                    strMonth = strMonth + ckbCycle1_Copy.Items[i].Text.ToString() + "/";
                }
            }
            for (int j = 0; j < ckbCycle2_Copy.Items.Count; j++)
            {
                if (ckbCycle2_Copy.Items[j].Selected == true)
                {
                    Data = ckbCycle2_Copy.Items[j].Value.ToString() + "','";
                    strCycle = strCycle + Data;
                    strMonth = strMonth + ckbCycle2_Copy.Items[j].Text.ToString() + "/";
                }
            }
            // Trims the last "','" exactly as in GetPageValue.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }
            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }
            // As in GetPageValue, the full-month tick replaces the selection with every cycle
            // code.
            if (ckbFullMonth_Copy.Checked)
            {
                strCycle = "E','M','S','B','1','2','3','4','5";
                strMonth = "Full Month";
            }
        }
        /// <summary>
        /// Get the Month and Year
        /// </summary>
        /// <param name="sYear"></param>
        /// <param name="sMonth"></param>
        /// <returns></returns>
        private string GetMonthAndYear(string sYear, string sMonth)
        {
            // Parses the two-digit month text; for example, "03" becomes 3 and gives "MARCH 2024"
            // when sYear is "2024". A value outside 1 to 12 leaves only " " plus the year. Text
            // that is not a number throws a FormatException, which reaches the catch in
            // CreateReport.
            int year = int.Parse(sMonth);
            switch (year)
            {
                case 1:
                    sMonth = "JANUARY";
                    break;
                case 2:
                    sMonth = "FEBRUARY ";
                    break;
                case 3:
                    sMonth = "MARCH";
                    break;
                case 4:
                    sMonth = "APRIL";
                    break;
                case 5:
                    sMonth = "MAY";
                    break;
                case 6:
                    sMonth = "JUNE";
                    break;
                case 7:
                    sMonth = "JULY";
                    break;
                case 8:
                    sMonth = "AUGUST";
                    break;
                case 9:
                    sMonth = "SEPTEMBER";
                    break;
                case 10:
                    sMonth = "OCTOBER";
                    break;
                case 11:
                    sMonth = "NOVEMBER";
                    break;
                case 12:
                    sMonth = "DECEMBER";
                    break;
                default:
                    sMonth = "";
                    break;
            }
            return (sMonth + " " + sYear);

        }

        /// <summary>
        /// Create the Excel Report
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                #region Get the Template for each type
                // Creates the workbook that the template is opened into. FlexCelReport fills it in
                // place, and it is returned to the caller.
                XlsFile xlsFileMain = new XlsFile(true);

                // The template path depends on the session settings and the format and type lists.
                // An empty path means no template matches and ends in a user message with a null
                // result.
                string filename = GetGenerateFileName();
                if (!string.IsNullOrEmpty(filename))
                {
                    xlsFileMain.Open(MapPath(filename));
                    companyBAL = new CompanyBALClient();
                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {

                        #region Load the data to report
                        DataSet dsMain = new DataSet();
                        // Load Data from database
                        dsMain = LoadData();
                        // Any row in a "GLERRORLOG" table sends the user to the cost-centre error
                        // log page instead of building the report.
                        if (dsMain != null && dsMain.Tables.Contains("GLERRORLOG"))
                        {
                            if (dsMain.Tables["GLERRORLOG"].Rows.Count > 0)
                                Response.Redirect("CostCenterErrorLogReport.aspx");
                        }

                        if (dsMain != null)
                        {
                            // Adds every table of the loaded dataset, so the template can use "PT"
                            // and any other table that LoadData left in the shared dataset.
                            flexCelReport.AddTable(dsMain);
                            flexCelReport.SetValue("CompanyName", companyBAL.LoadNamebyCode(company, accesstoken));
                            // The period codes are split into year (first four characters) and
                            // month (last two). For example, "202401" to "202403" in detail format
                            // gives "PIVOT TABLE SPLIT BY COST CENTRE REPORT (DETAIL )  AS AT
                            // JANUARY 2024 TO MARCH 2024".
                            flexCelReport.SetValue("Title", "PIVOT TABLE SPLIT BY COST CENTRE REPORT (" + (ddlFormat.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + " )  AS AT  " + GetMonthAndYear(ddlPeriodFrom.SelectedItem.Text.Substring(0, 4), ddlPeriodFrom.SelectedItem.Text.Substring(ddlPeriodFrom.SelectedItem.Text.Length - 2)) + " TO " + GetMonthAndYear(ddlPeriodTo.SelectedItem.Text.Substring(0, 4), ddlPeriodTo.SelectedItem.Text.Substring(ddlPeriodTo.SelectedItem.Text.Length - 2)));
                            flexCelReport.SetValue("Month", strMonth);
                            // The run date and time are passed to the template as separate parts.
                            flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            // Shows the session query code, or "ALL" when none is set.
                            flexCelReport.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                            flexCelReport.SetValue("UserId", user.UserID);
                            flexCelReport.SetValue("isNRIC", true);
                        }
                        else
                        {
                            MsgBox.ErrPrompt(this, adpPivot.ErrMsg);
                            return null;
                        }
                        // Fills the template in the workbook using the tables and values added
                        // above.
                        flexCelReport.Run(xlsFileMain);
                        #endregion

                        return xlsFileMain;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Out-of-memory errors are detected from the message text. They trigger a
                // collection and a message asking for a shorter range. Every failure returns null,
                // so callers have to check for null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Get Template filename
        /// </summary>
        /// <returns></returns>
        private string GetGenerateFileName()
        {
            // TORMENEX always uses one fixed template, whatever format and type are selected.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                return "../upload/reportflex/History01.xlsx";
            }
            else
            {
                string filename = "";

                // Indonesia uses its own templates only when the NoDecimal setting is not "F";
                // every other country, and Indonesia with "F", uses the standard tree below.
                if (EPayrollSession.Country != "INDONESIA" || EPayrollSession.NoDecimal == "F")
                {
                    // Detail format: Singapore chooses by company customisation and by type T1 or
                    // T2, and every other country uses the Malaysia detail template. A Singapore
                    // company without the customisation and with a type other than T1 or T2 leaves
                    // the name empty.
                    if (ddlFormat.SelectedValue == "D")
                    {
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            if (EPayrollSession.Customize_Company == "VELNEREL")
                            {
                                if (ddlType.SelectedValue == "T1")
                                    filename = "../upload/reportflex/Pivot_Detail_T1_VELNEREL.xlsx";
                                else
                                    filename = "../upload/reportflex/Pivot_Detail_T2_VELNEREL.xlsx";
                            }
                            else
                            {
                                if (ddlType.SelectedValue == "T1")
                                    filename = "../upload/reportflex/Pivot_Detail_T1.xlsx";
                                else if (ddlType.SelectedValue == "T2")
                                    filename = "../upload/reportflex/Pivot_Detail_T2.xlsx";
                            }
                        }
                        else
                            filename = "../upload/reportflex/Malaysia/Pivot_Detail.xlsx";
                    }
                    else if (ddlFormat.SelectedValue == "S")
                    {
                        if (EPayrollSession.Customize_Company == "VELNEREL")
                            filename = "../upload/reportflex/Pivot_Summary_Velnerel.xlsx";
                        else
                            filename = "../upload/reportflex/Pivot_Summary.xlsx";
                    }
                }
                else
                {
                    // A format value other than "D" or "S" leaves the name empty, in this branch
                    // and in the one above.
                    if (ddlFormat.SelectedValue == "D")
                        filename = "../upload/reportflex/Indonesia/Pivot_Detail.xlsx";
                    else if (ddlFormat.SelectedValue == "S")
                        filename = "../upload/reportflex/Indonesia/Pivot_Summary.xlsx";

                }
                return filename;
            }
        }

        /// <summary>
        /// Load data from database.
        /// </summary>
        /// <returns></returns>
        private DataSet LoadData()
        {
            // The connection is opened first: on a postback the page holds none yet (the base page
            // makes it in OpenDB). The shared dataset is cleared so tables left from an earlier load
            // on this connection do not mix into the report.
            OpenDB();
            // Clear removes the rows of every table in the shared dataset.
            DbConn.dbDataSet.Clear();
            // Fills strCycle and strMonth from whichever set of cycle controls Page_Load made
            // visible.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                GetPageValue_TORMENEX();
            else
                GetPageValue();


            #region Set Parameters
            PayhisProfileItem ppItem = new PayhisProfileItem();
            // The period codes come from the item text, which equals the value because
            // BindDDLPeriod sets only Value.
            ppItem.PeriodFrom = ddlPeriodFrom.SelectedItem.Text.ToString().Trim();
            ppItem.PeriodTo = ddlPeriodTo.SelectedItem.Text.ToString().Trim();
            ppItem.Cycle = strCycle;
            ppItem.MultiCurrency = ddlCurrencyType.SelectedValue.ToString().Trim();
            ppItem.isMultiCurrencyParamOn = isMultiCurrency;
            ppItem.ConvertCurr = ddlCurrency.SelectedValue;
            #endregion
            bool iBln = false;

            string sPayHisPermanent = "";
            string sPayHisNonCC = "";
            // Swaps the table names. With split on, the main query fills "PTResource", and
            // splitCostCenter gets that table plus the name "PT" for its output. With split off,
            // the main query fills "PT" directly. Either way, the masking and conversion below
            // read "PT".
            if (chkSplitCC.Checked)
            {
                sPayHisPermanent = "PTResource";
                sPayHisNonCC = "PT";
            }
            else
            {
                sPayHisPermanent = "PT";
                sPayHisNonCC = "PTResource";
            }
            #region Execute Stored Procedure using temporary table.
            // The appSetting "temp_table_copymethodnew" set to "1" switches to the select-into
            // method; any other value, or no setting, keeps create table.
            bool copy_method = false;//Copy table method: restructure using create table or select into. False -> create table; True-> select into
            string tb_copymethod_new = ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (tb_copymethod_new == "1") copy_method = true;
            iBln = adpPivot.PreparePayrollData(ref DbConn, ppItem.PeriodFrom, ppItem.PeriodTo, ppItem.Cycle, EPayrollSession.sUserId, copy_method);
            // Success is judged by the connection's ErrMsg, not by the returned flag. The
            // connection is closed before throwing, and CreateReport's catch shows the message.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }
            BaseAdapter Base_Obj = new BaseAdapter();
            // A setup parameter read here and passed straight on to the template query.
            string pivot_prefit_decimal = Base_Obj.LoadSetupParam("pivot_prefit_decimal", "ePayroll");
            iBln = adpPivot.OpenTemplateTable_New(ref DbConn, false, ppItem, sPayHisPermanent, pivot_prefit_decimal);
            if (!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }

            #endregion

            if (chkSplitCC.Checked)
            {
                #region Split Cost Centre
                bool success = false;
                success = adpPivot.splitCostCenter(ref DbConn, false, ppItem, sPayHisNonCC, DbConn.dbDataSet.Tables[sPayHisPermanent]);

                // A failed split closes the connection and returns null. CreateReport then shows
                // adpPivot.ErrMsg.
                if (!success)
                {
                    CloseDB();
                    return null;
                }

                CloseDB();
                #endregion
            }
            else
                CloseDB();

            #region Mask IC Number
            string strNRIC = string.Empty;
            string newNRIC = string.Empty;
            // These edits change only the in-memory dataset, which is still readable after CloseDB
            // because the rows have already been loaded.
            foreach (DataRow dr in DbConn.dbDataSet.Tables["PT"].Rows)
            {
                // Unless the NRIC box is ticked, each IC number keeps only its last four
                // characters. For example, "S1234567A" becomes "*****567A". A value of four
                // characters or fewer is blanked.
                if (!chkNRIC.Checked)
                {
                    strNRIC = dr["NEW_IC"].ToString().Trim();
                    if (strNRIC.Length > 4)
                        newNRIC = new String('*', strNRIC.Length - 4) + strNRIC.Substring(strNRIC.Length - 4);
                    else
                        newNRIC = string.Empty;

                    dr.SetField<string>("NEW_IC", newNRIC);
                }
            }
            #endregion

            #region Convert foreign currency payment amount to local currency
            // Runs only when the currency type is "L". Payment rows in a foreign currency are
            // turned into local currency using the rate table.
            if (ddlCurrencyType.SelectedValue.ToString().Trim() == "L")
            {
                string stBasecurr = string.Empty;
                string strPayhisCurr = string.Empty;
                string strCCode = string.Empty;
                string strPeriod = string.Empty;
                string paycode = string.Empty;

                decimal decExRate = 0;
                decimal decAmt = 0;

                string[] paycode_list = new[] { "BANK", "CASH", "CHEQ" };

                var exRateDictionary = new Dictionary<string, DataRow>();

                // Rates are keyed by "currency|exchange code|period". When two rows share a key,
                // the first one is kept.
                foreach (DataRow drRate in DbConn.dbDataSet.Tables["PT1"].Rows)
                {
                    string key = drRate["CURR"].ToString().Trim() + "|" + drRate["EXCODE"].ToString().Trim() + "|" + drRate["PERIOD"].ToString().Trim();

                    if (!exRateDictionary.ContainsKey(key))
                    {
                        exRateDictionary.Add(key, drRate);
                    }
                }


                // The local currency code comes from the first row of "PT2". That table must have
                // at least one row, or this line throws.
                stBasecurr = DbConn.dbDataSet.Tables["PT2"].Rows[0]["LOCAL_CURR_CODE"].ToString().Trim();

                foreach (DataRow dr in DbConn.dbDataSet.Tables["PT"].Rows)
                {
                    strPayhisCurr = dr["P_FCURR_CODE"].ToString().Trim();
                    paycode = dr["PAYCODE"].ToString().Trim();

                    // Contains does a substring match, so any pay code that includes BANK, CASH or
                    // CHEQ counts as a payment row.
                    bool exists = paycode_list.Any(field => paycode.Contains(field));

                    if (exists)
                    {
                        if (strPayhisCurr != stBasecurr)
                        {
                            strCCode = dr["CCODE"].ToString().Trim();
                            strPeriod = dr["PERIOD"].ToString().Trim();

                            decAmt = Convert.ToDecimal(dr["AMOUNT"]);

                            string key = strPayhisCurr + "|" + stBasecurr + "|" + strPeriod;
                            // With no rate for this currency, local currency and period, the
                            // amount stays unconverted. For example, an amount of 100 with a rate
                            // of 3.2 becomes 320.
                            if (exRateDictionary.ContainsKey(key))
                            {
                                DataRow drExRate = exRateDictionary[key];
                                decExRate = Convert.ToDecimal(drExRate["EX_RATE"]);

                                dr.SetField<decimal>("AMOUNT", decAmt * decExRate);
                            }
                        }
                    }
                }
            }
            #endregion

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Generate Excel report and export to user.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            // A null workbook means CreateReport has already shown a message, so nothing is sent.
            ExcelFile xlsFileMain = CreateReport();
            if (xlsFileMain != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    #region Get filename.
                    string filename = GetGenerateFileName();
                    #endregion

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport Pdf = new FlexCelPdfExport())
                            {
                                // PDF output uses rotated A4 and exports only the first sheet,
                                // which is made the active sheet first.
                                Pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts; //makes the generation much faster
                                xlsFileMain.ActiveSheet = 1;
                                Pdf.Workbook = xlsFileMain;

                                Pdf.BeginExport(stream);
                                Pdf.ExportSheet();
                                Pdf.EndExport();

                                // The stream is rewound after writing. ToArray returns the whole
                                // buffer either way, and Length gives the byte count for the
                                // header.
                                stream.Position = 0;

                                // Write to client
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Pivot.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());

                                // The cookie returns the hidden TokenValue with the download.
                                // Response.End then stops the rest of the page from running, so
                                // only the file is sent.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Excel output first autofits all rows, then is saved as xlsx into the
                            // stream.
                            xlsFileMain.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xlsFileMain.Save(stream, FlexCel.Core.TFileFormats.Xlsx);

                            stream.Position = 0;

                            // Write to client
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename= Pivot.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }

                }
            }
        }
        /// <summary>
        /// CheckBox AutoSelect for Summary Report
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string Cycle;
            // Ticks the cycle that matches the session's current cycle, in whichever pair of lists
            // is visible under the TORMENEX setting.
            Cycle = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            if (EPayrollSession.Payroll_Custom_TORMENEX != "1")
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Value == Cycle)
                        ckbCycle1.Items[i].Selected = true;
                }
                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Value == Cycle)
                        ckbCycle2.Items[j].Selected = true;
                }
            }
            else
            {
                for (int i = 0; i < ckbCycle1_Copy.Items.Count; i++)
                {
                    if (ckbCycle1_Copy.Items[i].Value == Cycle)
                        ckbCycle1_Copy.Items[i].Selected = true;
                }
                for (int j = 0; j < ckbCycle2_Copy.Items.Count; j++)
                {
                    if (ckbCycle2_Copy.Items[j].Value == Cycle)
                        ckbCycle2_Copy.Items[j].Selected = true;
                }
            }
        }

        protected bool Check()
        {
            int diffMonth = 0;
            // Counts months between the two period codes (yyyymm) using year and month parts. For
            // example, 202302 to 202401 gives 12 + 1 - 2 = 11 and is allowed; 202302 to 202402
            // gives 12 and is refused. This caps the range at twelve months, counting both ends.
            diffMonth = (((ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(0, 4)).ToInt() - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(0, 4)).ToInt()) * 12
                        + (ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(4, 2).ToInt()) - (ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2)).ToInt());
            if (diffMonth > 11)
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "The two period range is more than 12 months. Please re-select again", false, null);
                return false;
            }
            else
            {
                return true;
            }
        }

        protected void btnExportToExcel2_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                // This handler differs from btnPreviewNew_Click only in setting test, which this
                // document never reads.
                test = true;
                ExportReport(ReportFormat.Excel);
            }
        }

        protected void btnPreviewNew_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                ExportReport(ReportFormat.Excel);
            }
        }


        /// <summary>
        /// Runs inside the progress bar task. The result goes to a file and to Session instead of
        /// the response, and btnHiddenLoadReport_Click picks it up later.
        /// </summary>
        public void GenerateReportToFolder(ReportFormat reportFormat)
        {
            try
            {
                ExcelFile xlsFileMain = null;

                UpdateProgressBar(4);

                #region generate report to folder
                xlsFileMain = CreateReport();
                if (xlsFileMain != null)
                {
                    // A GUID name keeps runs apart inside the per-company folder, which is built
                    // from the session company code in upper case.
                    string random = Guid.NewGuid().ToString();
                    string newPath = "pivotTable_" + random;
                    string folder = Server.MapPath("~/ePayroll/Upload/ReportFlex/TemppivotTable/" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToUpper().ToString().Trim() + "/");
                    newPath = reportFormat == ReportFormat.PDF ? newPath + ".pdf" : newPath + ".xlsx";
                    var downloadedPath = System.IO.Path.Combine(folder, newPath);

                    if (!System.IO.Directory.Exists(folder))
                        System.IO.Directory.CreateDirectory(folder);

                    // Any file already at the same name is deleted first; WriteAllBytes below
                    // would overwrite it anyway.
                    if (System.IO.File.Exists(downloadedPath)) System.IO.File.Delete(downloadedPath);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCelPdfExport Pdf = new FlexCelPdfExport())
                                {
                                    Pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                    Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts; //makes the generation much faster
                                    xlsFileMain.ActiveSheet = 1;
                                    Pdf.Workbook = xlsFileMain;

                                    Pdf.BeginExport(stream);
                                    Pdf.ExportSheet();
                                    Pdf.EndExport();

                                    stream.Position = 0;

                                    System.IO.File.WriteAllBytes(downloadedPath, stream.ToArray());
                                }
                                break;
                            default:
                                xlsFileMain.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xlsFileMain.Save(stream, FlexCel.Core.TFileFormats.Xlsx);

                                stream.Position = 0;

                                System.IO.File.WriteAllBytes(downloadedPath, stream.ToArray());

                                break;
                        }
                    }
                    // Records the file path under a key that includes the user ID.
                    // btnHiddenLoadReport_Click reads it back.
                    Session["pivotTable_" + user.UserID] = downloadedPath;
                }
                else
                {
                    // When CreateReport returns null, the message is saved in Session so that the
                    // follow-up postback can raise it. The connection's ErrMsg wins, and "No
                    // Data." is used when it is empty.
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        Session["pivotTable_Msg_" + user.UserID] = DbConn.ErrMsg;
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false, null);
                    }
                    else
                    {
                        Session["pivotTable_Msg_" + user.UserID] = "No Data.";
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No Data.", false, null);
                    }
                }

                #endregion

            }
            catch (Exception ex)
            {
                // Each failure type saves a message under the user's message key, which blocks the
                // later download. The out-of-memory case returns at once; the other cases also
                // pass the exception to MsgBoxPayroll.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    Session["pivotTable_Msg_" + user.UserID] = "The Data Size is too large, please shorten the employee(s) range!";
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "The Data Size is too large, please shorten the employee(s) range!", false, null);
                    return;
                }
                else if (ex.Message.ToLower().Contains("access to the path"))
                {
                    Session["pivotTable_Msg_" + user.UserID] = "Invalid file path for template!";
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", true, ex);
                }
                else
                {
                    Session["pivotTable_Msg_" + user.UserID] = string.IsNullOrEmpty(DbConn.ErrMsg) ? ex.Message : DbConn.ErrMsg;
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, string.IsNullOrEmpty(DbConn.ErrMsg) ? ex.Message : DbConn.ErrMsg, true, ex);
                }
            }
        }

        protected void ProgressBar1_RunTask(object sender, ProgressTaskEventArgs e)
        {
            // The hidden text box selects the format: "EXCEL" means Excel, and anything else means
            // PDF.
            ReportFormat reportFormat = ReportFormat.PDF;
            if (textEOTaskType.Text.Trim() == "EXCEL")
            {
                reportFormat = ReportFormat.Excel;
            }

            // eo is set for the duration of the run so that UpdateProgressBar can report progress,
            // and it is cleared again afterwards.
            eo = e;
            // Clears the previous run's path and message, so btnHiddenLoadReport_Click never sees
            // results from an earlier report.
            Session["pivotTable_" + user.UserID] = null;
            Session["pivotTable_Msg_" + user.UserID] = null;
            Session["pivotTable_Msg_Log" + user.UserID] = "TRUE";

            e.UpdateProgress(0);

            GenerateAsyncReport(reportFormat);
            eo = null;
            e.UpdateProgress(100);
        }

        protected void GenerateAsyncReport(ReportFormat reportFormat)
        {
            if (Check())
            {
                // Progress goes 0, 2, 4 and then 100 once RunTask finishes. When Check fails, no
                // file and no message are stored.
                UpdateProgressBar(2);
                GenerateReportToFolder(ReportFormat.Excel);
            }
        }

        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            // A stored message means the run failed. It is thrown here instead of sending a file.
            if (Session["pivotTable_Msg_" + user.UserID] != null)
            {
                string errMsg = Session["pivotTable_Msg_" + user.UserID].ToString();
                throw new Exception(errMsg);
            }
            string path = "";
            if (Session["pivotTable_" + user.UserID] != null)
                path = Session["pivotTable_" + user.UserID].ToString();

            // The temporary file is read and then deleted, so each generated report can be
            // downloaded only once.
            var bytes = System.IO.File.ReadAllBytes(path);
            System.IO.File.Delete(path);
            // The content type and download name are chosen by the file's extension. Anything that
            // is not .pdf or .zip is sent as Payroll.xlsx.
            if (path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.pdf");
                Response.AddHeader("Content-Length", bytes.Length.ToString());
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/pdf";
                Response.BinaryWrite(bytes.ToArray());

                Response.Flush();
                Response.End();
            }
            else if (path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.zip");
                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.BinaryWrite(bytes.ToArray());

                Response.Flush();
                Response.End();
            }
            else
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xlsx");
                Response.AddHeader("Content-Length", bytes.Length.ToString());
                Response.ContentEncoding = System.Text.Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(bytes.ToArray());

                Response.Flush();
                Response.End();
            }
        }

        protected void UpdateProgressBar(int progress)
        {
            // Progress is reported only when polling is on, because only then does the report run
            // inside the progress task that sets eo.
            if (GetRptStatusPooling())
                eo.UpdateProgress(progress);
        }


        /// <summary>
        /// Get system variable for Report Engine enable or disable.
        /// </summary>
        /// <returns></returns>
        protected bool GetRptStatusPooling()
        {
            // The setup parameter is read at most once per page instance. The setting "1" turns
            // polling on, and any other value turns it off.
            if (isRptStatusPooling.HasValue)
            {
                return isRptStatusPooling.Value;
            }
            else
            {
                if (Base_Obj.LoadSetupParam("rpt_status_polling", "ePayroll") == "1")
                    isRptStatusPooling = true;
                else
                    isRptStatusPooling = false;
                return isRptStatusPooling.Value;
            }
        }
    }
}
