/*
 * Builds a project costing workbook for a chosen date range and streams it to the browser as an
 * Excel download. Page_Load runs on every request and rebuilds the page state that the click
 * handlers read afterwards: the customized-report flag, the calling page, and session values such
 * as period, month and year. The export path runs from btnExcel_Click through the Singapore column
 * check and ExportReport into CreateReport or CreateReportOps. Those call LoadData, which calls
 * the costing service, then fill a FlexCel template. Service messages are parked in
 * Session["ProcessStatus"] because the download response carries only the file, and btnLoad_Click
 * later moves them into the log box.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.BO;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using FlexCel.Report;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.TMSProjectCostingService;

    public partial class TMSProjectCostingReport : EPayrollBasePage
    {
        #region Global Variable
        /// <summary>
        /// Calendar year and month copied from LoginToken; on first load they set the default start
        /// and end dates.
        /// </summary>
        private int year = 0;
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// Set by reference inside LoadData from the costing service, so it holds a value only
        /// after LoadData has run in the same request.
        /// </summary>
        private string companyName = string.Empty;
        private string sPeriod = string.Empty;
        private string sCountry = string.Empty;
        private string sCompany = String.Empty;
        private string epayrollUserID = String.Empty;
        protected string sUserId = "";
        private string period = string.Empty;
        private string userid = string.Empty;
        private int month = 0;
        protected string sCycle = "";
        private string profileCode = string.Empty;
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken;
        /// <summary>
        /// True when setup parameter Customize_CostingRpt equals "1". It selects the customized
        /// templates, locks the date boxes and shows the excluded-employee controls.
        /// </summary>
        private bool CustomizeRpt = false;
        /// <summary>
        /// First comma-separated item of the Page query value, URL-decoded; "OPS" switches the page
        /// to transfer-to-OPS mode.
        /// </summary>
        private string _page = string.Empty;

        #endregion

        #region Page Events

        /// <summary>
        /// Fields are not kept between requests, so this handler runs on postbacks too and rebuilds
        /// CustomizeRpt and _page before any button handler reads them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            EPayrollToken objEPayrollToken = Session["EPayrollToken"] as EPayrollToken;
            Lorrerex.WebUtil.LoginToken objToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            BaseAdapter loadSA = new BaseAdapter();

            // Any setup value other than "1", including an empty one, leaves the standard report
            // in place.
            if (loadSA.LoadSetupParam("Customize_CostingRpt", "ePayroll") == "1")
            { CustomizeRpt = true; }

            Period objPeriod;
            if (Request.QueryString["Page"] != null) //Means navigate from certain page
            {
                // For example Page=OPS,1 yields "OPS"; only the first element is used.
                string[] sPage = Request.QueryString["Page"].ToString().Trim().Split(',');
                _page = Server.UrlDecode(sPage[0]);
            }

            if (CustomizeRpt)
            {
                txtStartDate.Enabled = false;
                txtEndDate.Enabled = false;
                btnExportFreeFieldEmpList.Visible = true;
                chkExcludeFreeFieldTicked.Visible = true; 
            }
            else
            {
                txtStartDate.Enabled = true;
                txtEndDate.Enabled = true;
                btnExportFreeFieldEmpList.Visible = false;
                chkExcludeFreeFieldTicked.Visible = false;
            }

            // Runs after the CustomizeRpt block, so in OPS mode the excluded-employee button stays
            // hidden even when the customized report is on.
            if (_page == "OPS") //Hide the option if page naviage is from operation costing
            {
                lblTitle.Text = "Transfer Cost To OPS";
                lblReportType.Visible = false;
                ddlOption.Visible = false;
                chkMHours.Visible = false;
                btnExportFreeFieldEmpList.Visible = false;
            }

            if (objEPayrollToken != null)
            {
                this.sCountry = objEPayrollToken.Country;
                this.sCompany = objEPayrollToken.SCompanyCode;
                this.epayrollUserID = objEPayrollToken.SUserId;
                this.sUserId = objEPayrollToken.SUserId;
                this.profileCode = objEPayrollToken.SProfileID;
            }

            objPeriod = new Period();
            // Casts the session LoginToken directly, so the page needs a LoginToken in session or
            // this line throws before the null check below.
            objPeriod.Value = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period;


            if (objToken != null)
            {
                this.sPeriod = objToken.Period;
                this.period = objToken.Period;
                this.year = objToken.Year.ToInt();
                this.userid = objToken.EmpNo;
                this.month = objToken.Month.ToInt();
                this.sCycle = objToken.Cycle;
            }

            // Defaults are written only on first load so that dates the user edits survive
            // postbacks.
            if (!IsPostBack)
            {
                PreValidationCheck();

                // Start date is built as dd/MM/yyyy text; with month 2 and year 2024 it becomes
                // "01/02/2024".
                txtStartDate.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();
                DateTime lastDay;
                // Needs month in 1–12 from the token, otherwise the DateTime constructor throws.
                DateTime firstDayOfTheMonth = new DateTime(Convert.ToInt32(year), month, 1);
                firstDayOfTheMonth = firstDayOfTheMonth.AddMonths(1);
                // Takes the first day of the next month minus one day; for February 2024 that is 1
                // March minus one day, giving 29 February 2024. The result is formatted by
                // ToShortDateString, so its text follows the server culture.
                lastDay = firstDayOfTheMonth.AddDays(-1);
                txtEndDate.Text = lastDay.ToShortDateString();
                CompareValidator1.Text = "End date must not earlier than Start Date.";
            }

        }
        #endregion

        #region Button Events
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // The export runs only when the required columns check passes; otherwise a warning has
            // already been shown.
            if (PreValidationCheckForTable())
            {
                ExportReport();
            }
        }
        #endregion//Button Events

        #region Self Function

        private void ExportReport()
        {
            FlexCel.Core.ExcelFile xls = null;

            // OPS mode uses its own fixed template and layout; every other caller gets the pivot
            // report chosen by ddlOption.
            if (_page == "OPS")
                xls = CreateReportOps();
            else
                xls = CreateReport();
            
            // A null workbook means no data was returned and a warning was raised, so the response
            // is left as a normal page.
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    // Rewinds the stream after Save so the whole buffer is available for
                    // Content-Length and BinaryWrite.
                    ms.Position = 0;
                    Response.Clear();

                    if (_page == "OPS")
                        Response.AddHeader("Content-Disposition", "attachment; filename=TransferCostToOpsReport.xls");
                    else
                    {
                        // Download name follows SelectedValue: "S" gives the summary name and any
                        // other value gives the detail name.
                        if (ddlOption.SelectedValue == "S")
                            Response.AddHeader("Content-Disposition", "attachment; filename=pivot_COSTING.xlsx");
                        else
                        {
                            Response.AddHeader("Content-Disposition", "attachment; filename=pivot_COSTING_DETAIL.xlsx");
                        }
                        
                    }

                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel"; 
                    Response.BinaryWrite(ms.ToArray());

                    // Sends the hidden TokenValue field back as a fileDownloadToken cookie
                    // together with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops page processing, so nothing after this point in the
                    // request runs and the page is not re-rendered.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Runs on first load for Singapore only and checks through ReportEngine.AreColumnsExists
        /// that columns RPTRX2 and LOG_SYSTEM exist. A failed check only raises a warning and does
        /// not block the page.
        /// </summary>
        private void PreValidationCheck()
        {
            if (EPayrollSession.Country == "SINGAPORE")
            {
                Dictionary<string, string> dicColumn = new Dictionary<string, string>();

                dicColumn.Add("RPTRX2", "");
                dicColumn.Add("LOG_SYSTEM", "");

                string message = string.Empty;
                OpenDB();
                bool status = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreColumnsExists(
                                         dicColumn,
                                         ref message, ref DbConn);
                CloseDB();

                if (!status)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, message.ToString(), false, null);
                }
            }
        }

        /// <summary>
        /// Same column check as PreValidationCheck, but its result decides whether btnExcel_Click
        /// continues; other countries always pass.
        /// </summary>
        private bool PreValidationCheckForTable()
        {
            bool Result = true;
            if (EPayrollSession.Country == "SINGAPORE")
            {
                Dictionary<string, string> dicColumn = new Dictionary<string, string>();

                dicColumn.Add("RPTRX2", "");
                dicColumn.Add("LOG_SYSTEM", "");

                string message = string.Empty;
                OpenDB();
                bool status = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.AreColumnsExists(
                                         dicColumn,
                                         ref message, ref DbConn);
                CloseDB();

                if (!status)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, message.ToString(), false, null);
                    Result = false;
                }
            }
            return Result;
        }

        /// <summary>
        /// Template choice example: CustomizeRpt on, format "D", Customize_Company "RES" gives the
        /// RES detail template. Any format other than "S" falls to a detail template.
        /// </summary>
        private string GetGenerateFileName(string format)
        {
            if (CustomizeRpt)
            {
                if (format == "S")
                {
                    return "../ReportFlex/Template/Pivot/pivot_COSTING_Customize.xlsx"; 
                }
                else
                {
                    if (EPayrollSession.Customize_Company == "RES")
                        return "../ReportFlex/Template/Pivot/RES/pivot_COSTING_DETAIL_Customize.xlsx";
                    else return "../ReportFlex/Template/Pivot/pivot_COSTING_DETAIL_Customize.xlsx";
                }
            }
            else
            {
                if (format == "S")
                {
                    return "../ReportFlex/Template/Pivot/pivot_COSTING.xlsx";
                }
                else
                {

                    return "../ReportFlex/Template/Pivot/pivot_COSTING_DETAIL.xlsx";
                }
            }
        }

        /// <summary>
        /// LoadData must run before the CompanyName value is set, because it fills companyName by
        /// reference from the service.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            // Initializes a new instance of the XlsFile class::
            XlsFile xls = new XlsFile(true);
            string sFilepathName = GetGenerateFileName(ddlOption.SelectedValue);

            // Initialize the report obj::
            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet ds = LoadData();

                // Table 0 holds the report rows; when it has rows, table 1 is read for messages
                // with a MESSAGE column.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Mapping data::
                    Session["ProcessStatus"] = null;

                    DataTable dtMessage = ds.Tables[1].Copy();

                    if (dtMessage.Rows.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (DataRow dr in dtMessage.Rows)
                        {
                            // Each message is followed by a blank line so entries stay apart when
                            // shown in the multi-line log box.
                            sb.Append(dr["MESSAGE"].ToString() + "\r\n\r\n");
                        }
                        Session["ProcessStatus"] = sb;
                    }

                    xls.Open(MapPath(sFilepathName));
                    // Adds every table in the returned DataSet so the template can refer to any of
                    // them by name.
                    fr.AddTable(ds);

                    // Title follows the item text "Detailed", while the template and file name
                    // follow SelectedValue "S", so the two must stay in step in the dropdown
                    // markup.
                    if (ddlOption.SelectedItem.Text == "Detailed")
                        fr.SetValue("Title", "Project Costing Details Report");
                    else
                        fr.SetValue("Title", "Project Costing Summary Report");
                    fr.SetValue("Period", LoginSession.Period);
                    fr.SetValue("CompanyName", companyName);
                    // Generation date and time come from the server clock at run time.
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.Run(xls);


                    return xls;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No data generated.", false, null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Uses the same LoadData criteria as CreateReport but a fixed OPS template, and has no
        /// date or period fields.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportOps()
        {
            // Initializes a new instance of the XlsFile class::
            XlsFile xls = new XlsFile(true);
            string sFilepathName = "../Upload/ReportFlex/ProjectCostingOps.xls";

            // Initialize the report obj::
            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet ds = LoadData();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Mapping data::
                    Session["ProcessStatus"] = null;

                    DataTable dtMessage = ds.Tables[1].Copy();

                    if (dtMessage.Rows.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (DataRow dr in dtMessage.Rows)
                        {
                            sb.Append(dr["MESSAGE"].ToString() + "\r\n\r\n");
                        }
                        Session["ProcessStatus"] = sb;
                    }

                    xls.Open(MapPath(sFilepathName));
                    fr.AddTable(ds);

                    fr.SetValue("Title", "Transfer cost to OPS Report");
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("CompanyName", companyName);
                    // Shows the session query code, or "ALL" when it is null or empty.
                    fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                    fr.Run(xls);


                    return xls;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No data generated.", false, null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the excluded-employee list from the database rather than the costing service. It
        /// therefore takes its company name from GetCompanyName, since companyName is never filled
        /// on this path.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReportExcludedEmpList()
        {
            // Initializes a new instance of the XlsFile class::
            XlsFile xls = new XlsFile(true);
            string sFilepathName = "../ReportFlex/Template/Pivot/ExcludedEmpList.xls";

            // Initialize the report obj::
            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet ds = LoadDataExcludedEmpList();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Mapping data::
                    xls.Open(MapPath(sFilepathName));
                    fr.AddTable(ds);

                    fr.SetValue("CompanyName", GetCompanyName());
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.Run(xls);


                    return xls;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "No data generated.", false, null);
                    return null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Run after an export to show the service messages stored in session, and then clears them
        /// so they appear only once.
        /// </summary>
        protected void btnLoad_Click(object sender, EventArgs e)
        {
            if (Session["ProcessStatus"] != null)
            {
                txtLogMessageBox.Text = Session["ProcessStatus"].ToString();
                Session["ProcessStatus"] = null;
            }
        }

        protected void btnExportFreeFieldEmpList_Click(object sender, EventArgs e)
        {
            FlexCel.Core.ExcelFile xls = CreateReportExcludedEmpList();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    // Saved explicitly as Xlsx to match the .xlsx download name.
                    xls.Save(ms, TFileFormats.Xlsx);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=Excluded Employee List.xlsx");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());

                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
        }

        #region Private Functions
        /// <summary>
        /// Collects the report criteria into a name/value dictionary and sends it to the TMS
        /// project costing service client together with the period and an access token.
        /// </summary>
        private DataSet LoadData()
        {
            Dictionary<String, Object> criList = new Dictionary<String, Object>();
            if (chkMHours.Checked)
            {
                // The ManHour value is an SQL fragment that limits ALLW_DED_CODE to a fixed list
                // of codes; unchecked, an empty string adds no filter.
                criList.Add("ManHour", "AND ALLW_DED_CODE IN ('BASIC','OT10','OT15','OT20','OT30','OT40','RD10','RD20','RD05')");
            }
            else
            {
                criList.Add("ManHour", "");
            }
            criList.Add("UserID", EPayrollSession.sUserId);
            criList.Add("Period", LoginSession.Period);
            // Parses the box text in the current culture and sends it as MM/dd/yyyy; for example,
            // "01/02/2024" read day-first goes out as "02/01/2024".
            criList.Add("StartDate", Convert.ToDateTime(txtStartDate.Text).ToString("MM/dd/yyyy"));
            criList.Add("EndDate", Convert.ToDateTime(txtEndDate.Text).ToString("MM/dd/yyyy"));
            criList.Add("ProfileCode", profileCode);
            criList.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
            // Joins the session XQuery, the user query and the HideWage fragment into one query
            // string.
            criList.Add("Query", EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery() + Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage());

            TMSProjectCostingBALClient objTMSProjectCosting = new TMSProjectCostingBALClient();
            accessToken = GetAccessToken();

            Lorrerex.eSolution.ePayroll.BO.Period period = new BO.Period();
            period.Value = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

            // Year is taken from the session Period object, not from the year field set in
            // Page_Load.
            criList.Add("Year", period.Year.ToString());
            criList.Add("CustomizeRpt", CustomizeRpt);

            // "T" asks the service to exclude free-field-ticked employees; an empty string means
            // no exclusion.
            if (chkExcludeFreeFieldTicked.Checked)
                criList.Add("ExcludeFF", "T");
            else
                criList.Add("ExcludeFF", "");

            return objTMSProjectCosting.GenerateProjectCostingReport(period, criList, accessToken, ref companyName);
        }

        /// <summary>
        /// Opens the shared connection, runs the excluded-employee query through EmployeeAdapter
        /// and closes it again. It then returns the DataSet held on DbConn, whose Tables[0] is
        /// tested by CreateReportExcludedEmpList.
        /// </summary>
        private DataSet LoadDataExcludedEmpList()
        {
            OpenDB();
            DataSet dsCentre = new DataSet();
            EmployeeAdapter adapter = new EmployeeAdapter();
            bool IsSuccess = adapter.GetExcludedEmployee(ref DbConn, false,ref dsCentre);
            CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Reads the COMPANY column from the first row of the company profile table, trimmed. If
        /// the adapter call fails it closes the connection and returns an empty string.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();

            string sCompanyName = string.Empty;
            CompanynameAdapter adapter = new CompanynameAdapter();

            bool isSuccess = adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!isSuccess)
            {
                CloseDB();
                return "";       
            }
            else
            {
                // When the adapter succeeds, at least one row is expected here, because Rows[0] is
                // read without checking the count.
                DataRow rowCompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = rowCompanyName["COMPANY"].ToString().Trim();
                CloseDB();

                return sCompanyName;
            }
            
        }
        #endregion
    }
}
