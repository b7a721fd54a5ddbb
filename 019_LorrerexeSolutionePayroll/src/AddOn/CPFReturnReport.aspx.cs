/*
 * Builds a CPF return report for a chosen period and CPF account and sends it to the browser as an
 * Excel or PDF download, or passes the choices through session to another page. A new page
 * instance serves each request, so Page_Load rebuilds the per-request fields every time: period,
 * month name and year, company, and whether the selection is by company code or by reference. On
 * the first load it also fills the dropdowns and restores the exclude-FWL checkbox from a cookie.
 * The export buttons open the shared DbConn and call GenerateEmpStatus, then ExportReport calls
 * CreateReport, which runs the error check, picks a FlexCel template, loads tables through the
 * adapters and sets the template values. Every adapter call fills the same DbConn data set, and
 * the templates and counts read the table names those calls leave there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Threading;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Common;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Lib;
using DataAccess;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturnReport : EPayrollBasePage
    {
        #region "Atributes"

        /// <summary>
        /// Text of the selected period item, taken from ddlPeriod on every request and passed to
        /// every adapter and service query as the period.
        /// </summary>
        private string sPeriod = string.Empty;
        /// <summary>
        /// Account reference parsed from the CPF account dropdown by GenerateEmpStatus; it is only
        /// filled once that method runs in the current request, and the error check and the
        /// EmpRef_ComCode value use it.
        /// </summary>
        private string sCpfReference = string.Empty;
        /// <summary>
        /// Company code parsed from the account text by GenerateEmpStatus, or the session company
        /// code when the text has no bracket; GetCompanyName looks it up.
        /// </summary>
        private string sCompanyCode = string.Empty;
        private string sCountry = string.Empty;
        private string sCompany = string.Empty;
        /// <summary>
        /// Flag from the session token; the value "1" makes PageLoadFunction bind the account list
        /// only when both country and company are set.
        /// </summary>
        private string sIsTORMENEXApplication = string.Empty;
        /// <summary>
        /// Value of the "employer_cpf_by" setup parameter; "COM" means reports are selected by
        /// company code, and any other value means selection by CPF reference.
        /// </summary>
        private string RefSelectedBy;
        private string Type;
        /// <summary>
        /// Company code or account reference, chosen in Page_Load to match Type, and passed with
        /// Type to every report query.
        /// </summary>
        private string selection;

        #endregion "Atributes"

        #region "Properties"

        protected string sUserId = string.Empty;
        protected string sMonthLong = string.Empty;
        /// <summary>
        /// Raw text of the late-interest boxes, copied in the export handlers and converted with
        /// Extensions.ToInt only when the portrait template values are set.
        /// </summary>
        protected string sCpfLate = string.Empty;
        protected string sFwlLate = string.Empty;
        /// <summary>
        /// Filled by reference in GetTotalSDF; dTotalSDF_WholeNum holds the same amount with its
        /// fraction dropped.
        /// </summary>
        protected double dTotalSDF = 0;
        protected double dTotalSDF_WholeNum = 0;
        protected int iEmpCount = 0;
        protected int iFWLEmpCount = 0;
        protected double dTotalFWL = 0;
        /// <summary>
        /// Mirrors the exclude-FWL checkbox during an export; when true, GetTotalFWL is skipped and
        /// dTotalFWL and iFWLEmpCount stay at zero.
        /// </summary>
        protected bool bIsFWL = false;
        private string sYear = string.Empty;
        /// <summary>
        /// Number of active, resigned and new-hire rows whose TOTAL_CONTRIBUTION is zero, summed in
        /// LoadData.
        /// </summary>
        protected int zeroContrubutionCount = 0;
        #endregion "Properties"
        /// <summary>
        /// Row counts of the active, resigned and new-hire tables. Only LoadData sets them, and
        /// only the portrait path calls it, so they stay zero for the landscape formats.
        /// </summary>
        private int AC = 0;
        private int RE = 0;
        private int NH = 0;
        #region WCF
        StatutoryCodeBALClient statutorycodeBAL;
        ePayroll.StatutoryService.StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Query filter built on the first load and by btnCloseSelection_Click before
        /// PageLoadFunction, because BindDropdownlistAcc passes it to the statutory code service.
        /// </summary>
        BO.Query query;
        private string sIsHideWage = "";
        /// <summary>
        /// Cookie that keeps the exclude-FWL choice as IsFWL = "T" or "F" for one year;
        /// PageLoadFunction reads it back on a first load.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("chkFwlCookies");
        #endregion

        #region DataMember

        /// <summary>
        /// These adapters take DbConn by reference, so each query adds its tables to the one data
        /// set that the report methods read afterwards.
        /// </summary>
        private CPFReturnReportAdapter adtCpfReturnRpt = new CPFReturnReportAdapter();
        private CompanyAdapter adtComp = new CompanyAdapter();
        private GlobalSetting_TORMENEX adtGlobTormenex = new GlobalSetting_TORMENEX();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        #endregion DataMember

        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears any earlier period selection held in session before the page sets up its own
            // state.
            Session["period_selection"] = null;

            EPayrollToken EpayrToken;
            LoginToken loginTokens;
            EpayrToken = Session["EPayrollToken"] as EPayrollToken;
            loginTokens = Session["LoginToken"] as LoginToken;

            // Keeps the current query code in session; CreateReport prints it as "QuerySelection",
            // or "ALL" when it is blank.
            Session["QuerySelection"] = EPayrollSession.QueryCode;

            btnOpenSelection.Visible = false;

            // Only when Customize_Company equals this exact literal is the selection button shown
            // and the selection dialog registered; the same comparison in BindDropdownlistAcc
            // narrows the account list to the session company.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    // When the token company code is "ALL", the dialog is registered with an empty
                    // control id instead of the button's id.
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                }
            }

            // PageLoadFunction has to run before the period is read below, because on the first
            // request ddlPeriod has no items until PeriodDataBind fills it; on postbacks the items
            // come back from view state.
            if (!IsPostBack)
            {
                query = new BO.Query();
                query.UQuery = ePayroll.Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;
                PageLoadFunction();
            }

            // The user id is upper-cased here and printed as "UserId" on every generated report.
            sUserId = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            sIsHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            if (sIsHideWage == "Y")
            {
                // Response.Redirect ends the request by default, so nothing below runs when wages
                // are hidden.
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            // The period value holds the year in its first four characters and the month in the
            // next two; for "202403" the month is 3 and the year is "2024". The month name comes
            // from the current thread culture.
            int month = Extensions.ToInt(ddlPeriod.SelectedValue.ToString().Trim().Substring(4, 2));
            sMonthLong = Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(month).ToString();
            sYear = ddlPeriod.SelectedValue.ToString().Trim().Substring(0, 4);

            if (EpayrToken != null)
            {
                sCountry = EpayrToken.Country;
                sCompany = EpayrToken.SCompanyCode;
                sIsTORMENEXApplication = EpayrToken.Payroll_Custom_TORMENEX;
            }

            // With the company "NONE", the connection is closed and the rest of the setup is
            // skipped, so the period and selection fields stay empty for this request.
            if (sCompany == "NONE")
            {
                CloseDB();
                return;
            }

            sPeriod = ddlPeriod.SelectedItem.Text;

            // For an account entry such as "R1 [C9]", removing "]" and splitting on "[" gives the
            // value part "R1" and the text part "C9". A value with no bracket is used whole, and
            // text with no bracket falls back to the session company code.
            string Selectcodevalue = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
            string Selectcodetext = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

            Core.BaseAdapter adtCom = new Core.BaseAdapter();
            RefSelectedBy = adtCom.LoadSetupParam("employer_cpf_by", "ePayroll");
            // Type and selection are passed together to every report query; a "COM" setting
            // selects by the company code from the text, and any other setting selects by the
            // reference from the value.
            Type = (RefSelectedBy == "COM") ? "COM" : "REF";
            selection = (RefSelectedBy == "COM") ? Selectcodetext : Selectcodevalue;

            // The group-by rows are shown only for the "L" format, the only format whose template
            // name depends on the group-by choices.
            if (ddlFormat.SelectedValue.ToString().Trim() == "L")
            {
                trGB1.Visible = true;
                trGB2.Visible = true;
            }
            else
            {
                trGB1.Visible = false;
                trGB2.Visible = false;
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Loads the companies of the current country into the sTblCompName table of the shared
        /// data set; a failed query shows the connection's error message and closes the connection.
        /// </summary>
        private void GetCompanyByCountry()
        {
            System.Data.DataTable dt = null;

            bool bResult = adtComp.GetCompanyByCountry(ref DbConn, "sTblCompName", sCountry);

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTblCompName"] != null && DbConn.dbDataSet.Tables["sTblCompName"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["sTblCompName"];
                }
            }
        }

        /// <summary>
        /// Runs after the selection dialog closes and rebuilds the query filter from the current
        /// session before refilling the dropdowns, because the account list depends on it.
        /// </summary>
        protected void btnCloseSelection_Click(object sender, EventArgs e)
        {
            query = new BO.Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            PageLoadFunction();
        }

        /// <summary>
        /// Fills the controls on a first load or after the selection dialog closes. It relies on
        /// the query field being set beforehand.
        /// </summary>
        protected void PageLoadFunction()
        {
            // Every format is inserted at index 0, so the last one inserted comes first. With the
            // extra format the order is P, L2, L; without it the order is P, L, so portrait is the
            // default.
            ddlFormat.Items.Insert(0, new ListItem("LANDSCAPE", "L"));

            if (EPayrollSession.Customize_Company == "BSL")
                ddlFormat.Items.Insert(0, new ListItem("LANDSCAPE2", "L2"));

            ddlFormat.Items.Insert(0, new ListItem("PORTRAIT", "P"));

            txtAdditionalFWL.Text = "0.00";
            txtInterestCPFContribution.Text = "0.00";
            txtInterestFWLevy.Text = "0.00";

            Session["sortedby"] = ddlSortedBy.SelectedValue;

            // When the token flag is "1", the account list is bound only if both country and
            // company are known; otherwise it is always bound.
            if (sIsTORMENEXApplication == "1")
            {
                if (!string.IsNullOrEmpty(sCountry) && !string.IsNullOrEmpty(sCompany))
                {
                    BindDropdownlistAcc();
                }
            }
            else
            {
                BindDropdownlistAcc();
            }

            PeriodDataBind();

            // The checkbox is restored only from a non-empty cookie value, where "T" checks it and
            // anything else clears it. With no cookie the checkbox starts checked, so FWL totals
            // are excluded by default.
            if (Request.Cookies["chkFwlCookies"] != null)
            {
                var value = Request.Cookies["chkFwlCookies"].Values["IsFWL"];

                if (!string.IsNullOrEmpty(value))
                {
                    if (value == "T")
                    {
                        chkExludeFWL.Checked = true;
                    }
                    else
                    {
                        chkExludeFWL.Checked = false;
                    }
                }
            }
            else
            {
                chkExludeFWL.Checked = true;
            }
        }

        /// <summary>
        /// Lists the periods of the login period's year and selects the login period when it is one
        /// of them. With no usable login period, the current year is listed and the first item
        /// stays selected.
        /// </summary>
        protected void PeriodDataBind()
        {
            string Period = LoginSession.Period;

            List<string> PeriodTable = new List<string>();
            Library LC = new Library();

            // Only the first four characters are taken as the year, and Convert.ToInt32 throws if
            // they are not digits.
            if (Period != null && Period.Trim().Length >= 4)
                PeriodTable = LC.PeriodInAYear(Convert.ToInt32(Period.Substring(0, 4)));
            else
                PeriodTable = LC.PeriodInAYear(DateTime.Now.Year);

            ddlPeriod.DataSource = PeriodTable;
            ddlPeriod.DataBind();

            for (int index = 0; index < ddlPeriod.Items.Count; index++)
            {
                if (Period != null && ddlPeriod.Items[index].Value == Period.ToString().Trim())
                    ddlPeriod.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Asks the statutory code service for the CPFACCNO entries of the session country and
        /// binds them to the account dropdown.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeBALClient();
            List<Category> lstCtg = new List<Category>();
            Country country = new Country();
            country.Code = EPayrollSession.Country;
            country.Type = "CPFACCNO";

            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                country.CompanySelect = EPayrollSession.sCompanyCode;
            }

            ePayroll.BO.AccessToken _token = GetAccessToken();
            lstCtg = statutorycodeBAL.LoadAllTransValueByCountry(country, query, _token);
            if (lstCtg.Count > 0)
            {
                ddlCpfAccount.DataSource = lstCtg;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }


            // A prompt item with an empty value is added when there are zero entries or more than
            // one, so a single account is selected by default and more than one forces a choice.
            if (lstCtg.Count > 1 || lstCtg.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// Needs an open DbConn. It fills sCpfReference and sCompanyCode from the account dropdown,
        /// parsed as in Page_Load, then asks the adapter to generate the employee status for that
        /// reference and period with the "CPF" type. The later report queries and the error check
        /// run after this step in the same request.
        /// </summary>
        private void GenerateEmpStatus()
        {
            sCpfReference = ddlCpfAccount.SelectedValue.Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue;
            sCompanyCode = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

            bool bResult = adtCpfReturnRpt.GenerateEmployeeStatus(ref DbConn, sPeriod, sCpfReference, "CPF");

            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }
        }

        /// <summary>
        /// Reads the company profile for sCompanyCode and returns its trimmed COMPANY column, or an
        /// empty string when the query fails. CreateReport calls it twice, so the lookup runs twice
        /// per report.
        /// </summary>
        protected string GetCompanyName()
        {
            bool bResult = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, sCompanyCode, "CompanyTable");
            if (!bResult)
            {
                return "";
            }
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            return dr["COMPANY"].ToString().Trim();
        }

        /// <summary>
        /// Runs the status step, stores the selections and interest texts in session, saves the
        /// exclude-FWL cookie, and redirects to the FlexCel page that builds the report from that
        /// session data.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        {
            Session["sortedby"] = ddlSortedBy.SelectedValue;
            OpenDB();
            GenerateEmpStatus();
            CloseDB();
            Session["CPF_CLPI"] = txtInterestCPFContribution.Text;
            Session["FWL_LPI"] = txtInterestFWLevy.Text;
            Session["sCpfReference"] = sCpfReference;
            Session["sPeriod"] = sPeriod;
            Session["IsFWL"] = chkExludeFWL.Checked;
            Session["sortedby"] = ddlSortedBy.SelectedValue;

            if (chkExludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            string filepath = "CPFReturn_Flexcel.aspx?";
            Response.Redirect(filepath);
        }

        /// <summary>
        /// Fills the blank template with the same portrait data and totals as CreateReport, without
        /// the error check or the format-specific values. It returns null when loading fails or an
        /// exception is caught.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateEmptyReport()
        {

            try
            {
                FlexCel.XlsAdapter.XlsFile workbook = new FlexCel.XlsAdapter.XlsFile(true);

                string rptFile = "../upload/reportflex/CPFReturnReport_Template_Blank.xls";

                if (!string.IsNullOrEmpty(rptFile))
                {
                    workbook.Open(MapPath(rptFile));

                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        ds = LoadData(Type, selection);

                        // The SDF totals are loaded, and the FWL totals too unless they are
                        // excluded, because the template reads those fields.
                        GetTotalSDF(Type, selection);
                        if (!bIsFWL)
                        {
                            GetTotalFWL(Type, selection);
                        }

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.SetValue("Years", sYear);
                            fr.SetValue("MonthName", sMonthLong.ToUpper());

                            fr.Run(workbook);

                            return workbook;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the exception message text; a forced
                // collection then runs and the user is asked for a shorter range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                    return null;
                }
            }
        }

        /// <summary>
        /// Fills the portrait tables (employee lists and fund tables) into the shared data set and
        /// returns the whole set, so every table there is available to the template. It also sets
        /// AC, RE, NH and zeroContrubutionCount.
        /// </summary>
        private DataSet LoadData(string Type, string selection)
        {
            bool bResult = false;

            bResult = adtCpfReturnRpt.GetCPFReturn(ref DbConn, false, Type, selection, "", sPeriod);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }

            bResult = adtCpfReturnRpt.GetCPFReturnFund(ref DbConn, false, Type, selection, "", sPeriod);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }

            // These tables are expected to exist after the two queries above; the counts feed the
            // portrait total and the no-data check in ExportReport.
            AC = DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count;
            RE = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count;
            NH = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count;

            DataView ACview = new DataView(DbConn.dbDataSet.Tables["dtACTIVE_EMP"]);
            DataView REview = new DataView(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"]);
            DataView NHview = new DataView(DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"]);

            // Each view is filtered to rows with zero contribution and the counts are added up;
            // for example, two such active rows, one resigned and none newly hired give 3.
            ACview.RowFilter = "TOTAL_CONTRIBUTION = 0";
            zeroContrubutionCount = ACview.Count;

            REview.RowFilter = "TOTAL_CONTRIBUTION = 0";
            zeroContrubutionCount += REview.Count;

            NHview.RowFilter = "TOTAL_CONTRIBUTION = 0";
            zeroContrubutionCount += NHview.Count;

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Fills dTotalSDF and iEmpCount by reference for the current selection and period; a
        /// failed query shows the error and closes the connection.
        /// </summary>
        protected void GetTotalSDF(string Type, string selection)
        {
            bool bResult = adtCpfReturnRpt.GetTotalSDF(ref DbConn, false, Type, selection, sPeriod, ref dTotalSDF, ref iEmpCount);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }

            // Math.Truncate drops the fraction toward zero, so 123.75 becomes 123 and -4.5 becomes
            // -4.
            dTotalSDF_WholeNum = Math.Truncate(dTotalSDF);
        }

        /// <summary>
        /// Picks the template path from the format and the number of group-by choices. "P" gets the
        /// portrait template; "L" gets the plain, one-group or two-group landscape template; any
        /// other value gets the L2 template.
        /// </summary>
        private string GetGenerateName()
        {
            string strFileName = "";
            string strGB1 = ddlGroupBy1.SelectedValue.ToString().Trim();
            string strGB2 = ddlGroupBy2.SelectedValue.ToString().Trim();
            int iGBCount = 0;

            // For example, GB1 "DEP" with an empty GB2 counts as one group and selects the GB1
            // template; it makes no difference which of the two is filled.
            if (strGB1 != string.Empty && strGB2 != string.Empty)
                iGBCount = 2;
            else if (strGB1 == string.Empty && strGB2 == string.Empty)
                iGBCount = 0;
            else
                iGBCount = 1;

            if (ddlFormat.SelectedValue == "P")
                strFileName = "../upload/reportflex/CPFReturnReport_Template.xls";
            else if (ddlFormat.SelectedValue == "L")
            {
                if (iGBCount == 0)
                    strFileName = "../upload/reportflex/CPFReport_Template_L.xls";
                else if (iGBCount == 1)
                    strFileName = "../upload/reportflex/CPFReport_Template_L_GB1.xls";
                else
                    strFileName = "../upload/reportflex/CPFReport_Template_L_GB2.xls";
            }
            else
                strFileName = "../upload/reportflex/CPFReport_Template_L2.xls";

            return strFileName;
        }

        /// <summary>
        /// Loads the landscape data through GetCPFReturn_L, passing the group-by columns when at
        /// least one group-by choice is set. CreateReport uses it for every format other than "P".
        /// </summary>
        private DataSet LoadDataL(string Type, string selection)
        {
            bool bResult = false;
            bool bGB = true;

            string strGB1 = ddlGroupBy1.SelectedValue.ToString().Trim();
            string strGB2 = ddlGroupBy2.SelectedValue.ToString().Trim();

            string strVal1 = string.Empty;
            string strVal2 = string.Empty;

            if (strGB1 == "" && strGB2 == "")
                bGB = false;

            List<KeyValuePair<string, string>> List_KeyPair = new List<KeyValuePair<string, string>>();

            #region "GROUP BY NAME"

            if (bGB)
            {
                // Each group-by code is mapped to a column name, and an unknown code maps to an
                // empty name. The same mapping is repeated in CreateReport for the template
                // labels.
                switch (strGB1)
                {
                    case "COM":
                        strVal1 = "COMPANY";
                        break;

                    case "DEP":
                        strVal1 = "DEPARTMENT";
                        break;

                    case "CAT":
                        strVal1 = "CATEGORY";
                        break;

                    case "CST":
                        strVal1 = "COST_CENTRE";
                        break;

                    case "SEC":
                        strVal1 = "SECTION";
                        break;

                    case "DIV":
                        strVal1 = "DIVISION";
                        break;

                    default:
                        strVal1 = string.Empty;
                        break;
                }

                switch (strGB2)
                {
                    case "COM":
                        strVal2 = "COMPANY";
                        break;

                    case "DEP":
                        strVal2 = "DEPARTMENT";
                        break;

                    case "CAT":
                        strVal2 = "CATEGORY";
                        break;

                    case "CST":
                        strVal2 = "COST_CENTRE";
                        break;

                    case "SEC":
                        strVal2 = "SECTION";
                        break;

                    case "DIV":
                        strVal2 = "DIVISION";
                        break;

                    default:
                        strVal2 = string.Empty;
                        break;
                }

                if (strGB1 != string.Empty && strGB2 != string.Empty)
                {
                    List_KeyPair.Add(new KeyValuePair<string, string>(strGB1, strVal1));
                    List_KeyPair.Add(new KeyValuePair<string, string>(strGB2, strVal2));
                }
                else
                {
                    // With only GB2 set, its pair becomes the single entry; CreateReport then
                    // writes its label to GB1TYPE, so the one-group template reads it in the first
                    // slot.
                    if (strGB1 != string.Empty && strGB2 == string.Empty)
                        List_KeyPair.Add(new KeyValuePair<string, string>(strGB1, strVal1));
                    else
                        List_KeyPair.Add(new KeyValuePair<string, string>(strGB2, strVal2));
                }
            }
            #endregion "GROUP BY NAME"

            bResult = adtCpfReturnRpt.GetCPFReturn_L(ref DbConn, false, Type, selection, "", sPeriod, bGB, List_KeyPair);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Fills dTotalFWL and iFWLEmpCount by reference; callers skip it when the exclude-FWL
        /// checkbox is checked.
        /// </summary>
        protected void GetTotalFWL(string Type, string Selection)
        {
            bool bResult = adtCpfReturnRpt.GetTotalFWL(ref DbConn, false, Type, Selection, sPeriod, ref dTotalFWL, ref iFWLEmpCount);
            if (!bResult)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }
        }

        /// <summary>
        /// Builds the report workbook. It first runs the error check, then opens the template from
        /// GetGenerateName, loads portrait or landscape data, adds the FWL totals unless excluded,
        /// and sets the header and format-specific values. It returns null after showing a message
        /// on failure.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile workbook = new FlexCel.XlsAdapter.XlsFile(true);
                // If checkESERVError finds errors, it streams the error log and ends the response
                // itself.
                if (checkESERVError(ref workbook))
                    return workbook;
                string rptFile = GetGenerateName();

                if (!string.IsNullOrEmpty(rptFile))
                {
                    workbook.Open(MapPath(rptFile));

                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        // Only the portrait path loads the employee lists and SDF totals, so AC,
                        // RE, NH and the SDF values are set only for "P".
                        if (ddlFormat.SelectedValue == "P")
                        {
                            ds = LoadData(Type, selection);
                            GetTotalSDF(Type, selection);
                        }
                        else
                            ds = LoadDataL(Type, selection);

                        if (!bIsFWL)
                        {
                            GetTotalFWL(Type, selection);
                        }

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Date", DateTime.Now.ToShortDateString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            // In an English culture, March 2024 in portrait gives "CPF RETURN FOR
                            // THE MONTH OF MARCH 2024 - PORTRAIT FORMAT".
                            fr.SetValue("Title", "CPF RETURN FOR THE MONTH OF " + sMonthLong.ToUpper() + " " + sYear + " - " + (ddlFormat.SelectedValue == "L" ? "LANDSCAPE" : ddlFormat.SelectedValue == "L2" ? "LANDSCAPE2" : "PORTRAIT") + " FORMAT");
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim()) ? Session["QuerySelection"].ToString().Trim() : "ALL");
                            // Shows the account reference with the company name, for example "R1
                            // (Company Name)".
                            fr.SetValue("EmpRef_ComCode", string.Concat(sCpfReference, " (", GetCompanyName(), ")"));
                            fr.SetValue("MonthName", sMonthLong.ToUpper());
                            fr.SetValue("Years", sYear);

                            if (ddlFormat.SelectedValue == "P")
                            {
                                // Each fund total is the row count of its table in the data set
                                // filled by LoadData.
                                fr.SetValue("TotalCDAC", ds.Tables["dtCDAC"].Rows.Count.ToString());
                                fr.SetValue("TotalEUCF", ds.Tables["dtEUCF"].Rows.Count.ToString());
                                fr.SetValue("TotalMOSQ", ds.Tables["dtMOSQ"].Rows.Count.ToString());
                                fr.SetValue("TotalSINDA", ds.Tables["dtSINDA"].Rows.Count.ToString());
                                fr.SetValue("TotalCOMC", ds.Tables["dtCOMC"].Rows.Count.ToString());
                                fr.SetValue("TotalOPTOUT", ds.Tables["dtOPTOUT"].Rows.Count.ToString());
                                fr.SetValue("TotalUNI", ds.Tables["dtUNI"].Rows.Count.ToString());
                                fr.SetValue("TotalCPFCount", (AC + RE + NH).ToString());
                                fr.SetValue("TotalZeroContribute", zeroContrubutionCount.ToString());
                                fr.SetValue("CPFLateInterest", Extensions.ToInt(sCpfLate));
                                fr.SetValue("FWLLateInterest", Extensions.ToInt(sFwlLate));
                                fr.SetValue("TotalSDF", dTotalSDF);
                                fr.SetValue("TotalSDF_WholeNum", dTotalSDF_WholeNum);
                                fr.SetValue("SDF_EmpCount", iEmpCount);
                                fr.SetValue("TotalFWL", dTotalFWL);
                                fr.SetValue("FWL_EMPCount", iFWLEmpCount);
                            }
                            else if (ddlFormat.SelectedValue.ToString().Trim() == "L")
                            {
                                bool bGB = true;

                                string strGB1 = ddlGroupBy1.SelectedValue.ToString().Trim();
                                string strGB2 = ddlGroupBy2.SelectedValue.ToString().Trim();
                                string strVal1 = string.Empty;
                                string strVal2 = string.Empty;

                                if (bGB)
                                {
                                    switch (strGB1)
                                    {
                                        case "COM":
                                            strVal1 = "COMPANY";
                                            break;

                                        case "DEP":
                                            strVal1 = "DEPARTMENT";
                                            break;

                                        case "CAT":
                                            strVal1 = "CATEGORY";
                                            break;

                                        case "CST":
                                            strVal1 = "COST_CENTRE";
                                            break;

                                        case "SEC":
                                            strVal1 = "SECTION";
                                            break;

                                        case "DIV":
                                            strVal1 = "DIVISION";
                                            break;

                                        default:
                                            strVal1 = string.Empty;
                                            break;
                                    }

                                    switch (strGB2)
                                    {
                                        case "COM":
                                            strVal2 = "COMPANY";
                                            break;

                                        case "DEP":
                                            strVal2 = "DEPARTMENT";
                                            break;

                                        case "CAT":
                                            strVal2 = "CATEGORY";
                                            break;

                                        case "CST":
                                            strVal2 = "COST_CENTRE";
                                            break;

                                        case "SEC":
                                            strVal2 = "SECTION";
                                            break;

                                        case "DIV":
                                            strVal2 = "DIVISION";
                                            break;

                                        default:
                                            strVal2 = string.Empty;
                                            break;
                                    }

                                    // Mirrors the pair order built in LoadDataL: when only GB2 is
                                    // set, its label goes to GB1TYPE so the one-group template
                                    // finds it.
                                    if (strGB1 != string.Empty && strGB2 != string.Empty)
                                    {
                                        fr.SetValue("GB1TYPE", strVal1);
                                        fr.SetValue("GB2TYPE", strVal2);
                                    }
                                    else
                                    {
                                        if (strGB1 != string.Empty && strGB2 == string.Empty)
                                            fr.SetValue("GB1TYPE", strVal1);
                                        else if (strGB1 == string.Empty && strGB2 != string.Empty)
                                            fr.SetValue("GB1TYPE", strVal2);
                                    }
                                }
                            }

                            fr.Run(workbook);

                            return workbook;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                    return null;
                }
            }
        }

        /// <summary>
        /// Asks the report service to check the period for errors, limited to the current account
        /// reference. When the Result table has rows, the error log template is rendered and sent
        /// as an xlsx download and the response is ended. The method returns false in every case.
        /// </summary>
        public bool checkESERVError(ref FlexCel.XlsAdapter.XlsFile Result)
        {
            BO.AccessToken _token = GetAccessToken();

            BO.Period _period = new BO.Period();
            _period.Value = sPeriod;

            BO.Query _LoginQuery = new BO.Query();
            _LoginQuery.XQuery = EPayrollSession.XQuery;
            _LoginQuery.UQuery = EMSGlobal.UserQuery();
            _LoginQuery.WQuery = ReportEngine.HideWage();

            ReportUtility ru = new ReportUtility();
            // Single quotes in the reference are doubled before being put into the condition text,
            // so a reference such as O'B becomes O''B inside the quotes.
            ru.Condition = "AND CPFREFERENCE='" + (sCpfReference ?? string.Empty).Replace("'", "''") + "'";

            ePayroll.ReportService.ReportBALClient reportBAL = new ePayroll.ReportService.ReportBALClient();

            DataSet ds = reportBAL.CheckESERV(_period, ru, _LoginQuery, _token);

            if (ds.Tables["Result"].Rows.Count > 0)
            {
                Result.Open(MapPath("../GL/Template/GLErrorLogReport.xls"));
                using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                {
                    fr.AddTable(ds);
                    fr.SetValue("CompanyName", GetCompanyName());
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", sUserId);

                    fr.Run(Result);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The rows are auto-fitted with an adjustment factor of 1 before saving.
                        Result.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                        Result.Save(ms, FlexCel.Core.TFileFormats.Xlsx);

                        ms.Position = 0;
                        Response.Clear();
                        // A fileDownloadToken cookie carrying the hidden TokenValue field is added
                        // to the file response.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                        Response.ContentType = "application/ms-excel";
                        Response.AddHeader("Content-Disposition", "attachment; filename=CPFErrorLog.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Output choice for ExportReport, which decides between the PDF export and the xlsx save.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,

            PDF = 2
        }

        /// <summary>
        /// Builds the workbook first, because CreateReport is what fills AC, RE and NH. It then
        /// warns when a portrait report has no rows, or streams the workbook as PDF or Excel and
        /// ends the response. When CreateReport returns null, nothing is sent.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();

            // The no-data warning applies only to portrait, since the landscape paths leave all
            // three counts at zero.
            if ((AC + RE + NH == 0) && ddlFormat.SelectedValue == "P")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "No CPF Return data for period " + sMonthLong.ToUpper(), false);
            }
            else if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Portrait prints on A4 and the other formats on rotated A4; the
                                // same size is set before and after BeginExport.
                                TPaperSize size = ddlFormat.SelectedValue == "P" ? TPaperSize.A4 : TPaperSize.A4_Rotated;
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(size);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);

                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(size);

                                // The factor is parsed with the invariant culture so '.' is always
                                // the decimal separator, giving 0.9 whatever the server culture.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9", System.Globalization.CultureInfo.InvariantCulture));

                                pdf.ExportSheet();

                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                Response.ContentType = "application/pdf";
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturn.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;

                        case ReportFormat.Excel:
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                            Response.ContentType = "application/ms-excel";
                            Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturn.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares an export in the required order: open DbConn, set the account fields through
        /// GenerateEmpStatus, copy the interest texts and the exclude-FWL flag, and save the
        /// cookie. It then exports a PDF unless the L2 format is chosen, which is offered only as
        /// Excel.
        /// </summary>
        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            Session["sortedby"] = ddlSortedBy.SelectedValue;
            OpenDB();
            GenerateEmpStatus();

            sCpfLate = txtInterestCPFContribution.Text;
            sFwlLate = txtInterestFWLevy.Text;
            bIsFWL = chkExludeFWL.Checked;

            if (chkExludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);

            try
            {
                if (ddlFormat.SelectedValue.ToString().Trim() != "L2")
                    ExportReport(ReportFormat.PDF);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Report Format Landscape2 only available in Excel.", false);
            }
            finally
            {
                // Response.End raises ThreadAbortException in ASP.NET, so the finally block is
                // what makes sure the connection is closed after a download.
                CloseDB();
            }
        }

        /// <summary>
        /// Same preparation as the PDF handler, but it always exports Excel, including the L2
        /// format.
        /// </summary>
        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            Session["sortedby"] = ddlSortedBy.SelectedValue;
            OpenDB();
            GenerateEmpStatus();
            sCpfLate = txtInterestCPFContribution.Text;
            sFwlLate = txtInterestFWLevy.Text;
            bIsFWL = chkExludeFWL.Checked;

            if (chkExludeFWL.Checked)
            {
                mycookie.Values["IsFWL"] = "T";
            }
            else
            {
                mycookie.Values["IsFWL"] = "F";
            }

            mycookie.Expires = DateTime.Now.AddYears(1);
            Response.AppendCookie(mycookie);
            try
            {
                ExportReport(ReportFormat.Excel);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Adds up HASH_FUN_AC separately for the active, resigned and new-hire tables left in the
        /// shared data set. A table that is missing or empty is skipped, so its total stays zero.
        /// </summary>
        protected void GetTotalHasing()
        {
            DataTable dtAC = new DataTable();
            DataTable dtRE = new DataTable();
            DataTable dtNH = new DataTable();

            long lTotalAC = 0;
            long lTotalRE = 0;
            long lTotalNH = 0;

            if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"] != null && DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count > 0)
            {
                dtAC = DbConn.dbDataSet.Tables["dtACTIVE_EMP"];
                foreach (DataRow dr in dtAC.Rows)
                {
                    if (dr["HASH_FUN_AC"] != null)
                        lTotalAC += Convert.ToInt64(dr["HASH_FUN_AC"]);
                }
            }

            if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] != null && DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count > 0)
            {
                dtRE = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"];
                foreach (DataRow dr in dtRE.Rows)
                {
                    if (dr["HASH_FUN_AC"] != null)
                        lTotalRE += Convert.ToInt64(dr["HASH_FUN_AC"]);
                }
            }

            if (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"] != null && DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count > 0)
            {
                dtNH = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"];
                foreach (DataRow dr in dtNH.Rows)
                {
                    if (dr["HASH_FUN_AC"] != null)
                        lTotalNH += Convert.ToInt64(dr["HASH_FUN_AC"]);
                }
            }
        }
    }
}
