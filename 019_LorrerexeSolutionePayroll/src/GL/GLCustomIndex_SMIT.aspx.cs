/*
 * Builds the GL payroll report for one company over a range of up to twelve periods and sends it
 * to the browser as a download. Page_Load rebuilds the query filters on every request and fills
 * the company, cost centre, DIM2, period, cycle and employee lists on first load only. On export,
 * Check validates the selection and GetValue fills the shared glObj, reportUtil, period and
 * cycleObj fields with SQL filter fragments and the output format read from the GL parameter
 * setup; LoadData passes those fields to the GL service, so GetValue must run first. The result is
 * then either rendered into a single FlexCel workbook or text file, or split into one workbook per
 * cost centre or DIM2 code inside a zip. When the GL error log has rows, the user is redirected to
 * the error log page instead.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.GL
{
    using System;
    using System.IO;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Drawing;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.Enums;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.EmpServService;
    using Lorrerex.eSolution.ePayroll.GLService;
    using Lorrerex.eSolution.ePayroll.PeriodService;
    using Lorrerex.eSolution.ePayroll.AddOn;
    using Lorrerex.eSolution.ePayroll.CompanyService;
    using Adapters = Lorrerex.eSolution.ePayroll.Adapters;
    using Lorrerex.eSolution.ePayroll.EmployeeService;
    using FlexCel.Core;
    using FlexCel.Pdf;
    using FlexCel.XlsAdapter;
    using FlexCel.Render;
    using FlexCel.Report;
    using System.Data.Odbc;
    using ICSharpCode.SharpZipLib.Zip;
    using ICSharpCode.SharpZipLib.Core;
    using System.Linq.Expressions;
    using Lorrerex.eSolution.ePayroll.CodeService;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.WebUtil;

    public partial class GLCustomIndex_SMIT : EPayrollBasePage
    {
        #region Business Logic Layer Objects

        /// <summary>
        /// Token taken from GetAccessToken in Page_Load and passed to every service call; ASP.NET
        /// creates a new page instance per request, so it is set again on each postback.
        /// </summary>
        private AccessToken accesstoken;
        private User userObj;
        /// <summary>
        /// Receives the quoted cycle list from GetSelectedCycle in GetValue and is passed to the GL
        /// service by LoadData.
        /// </summary>
        private Cycle cycleObj;
        /// <summary>
        /// Rebuilt in Page_Load on every request from the session XQuery and the EMSGlobal query,
        /// then handed to the GL service in LoadData.
        /// </summary>
        private Query queryObj;
        /// <summary>
        /// GL parameter object filled by GetValue; btnExport_Click then sets CustomGLReportType on
        /// it, which CreateReport reads to pick the template.
        /// </summary>
        private GL glObj;
        /// <summary>
        /// Set to the login period by GetValue and reset to the login period for every transaction
        /// row in the detail branch of CreateReport; ExportReport's default case puts period.Value
        /// into the download file name.
        /// </summary>
        private Period period;
        /// <summary>
        /// Carries the period range, employee, company, cost centre and DIM2 filter fragments built
        /// in GetValue to the GL service; its Remarks text is shown when a split export fails.
        /// </summary>
        private ReportUtility reportUtil;

        private CompanyBALClient companyBAL;
        /// <summary>
        /// Assigned by GetValue and again by LoadData; IsValidResult and CheckErrorReport use
        /// whichever instance was last assigned, so one of those must have run before them.
        /// </summary>
        private GLBALClient glBAL;
        private PeriodBALClient periodBAL;

        #endregion

        #region Page Variables

        /// <summary>
        /// Supplies the UQuery string that Page_Load stores on queryObj.
        /// </summary>
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private DateTime FromDate;
        private DateTime ToDate;

        #endregion

        #region Properties

        /// <summary>
        /// Number of months between Period From and Period To, set by Check; a value above 11 means
        /// the range spans more than twelve periods and is rejected.
        /// </summary>
        protected int Difference = 0;
        /// <summary>
        /// Parsed case-insensitively from the GLFORMAT parameter in GetValue; btnExport_Click uses
        /// it to choose between the Excel and text exports, and the text export uses a comma for
        /// Csv and a tab otherwise.
        /// </summary>
        private GLOutputFormat glOutputFormat = default(GLOutputFormat);
        private bool isStandardReport = true;

        protected Dictionary<String, String> Message { get; set; }

        #endregion

        #region Page Methods

        /// <summary>
        /// Runs on every request, so the token and query fields are available to the export
        /// handlers that run on postback; list filling happens only on the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = this.GetAccessToken();
            // The EPayrollToken must be in session: the cast with as yields null if it is missing,
            // and the QueryCode read two lines down would then throw.
            EPayrollToken tok = Session["EPayrollToken"] as EPayrollToken;

            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            // Shows ALL when no query code is selected, matching the QuerySelection value passed
            // to the report templates.
            lblQuerySelect.Text = string.IsNullOrEmpty(tok.QueryCode) ? "ALL" : tok.QueryCode;
            // On postbacks the lists keep their items and selections through view state, so
            // refilling them here would reset the user's choices.
            if (!IsPostBack)
            {
                InitializeControls();
            }
        }

        private void InitializeControls()
        {
            // All list binding runs between OpenDB and CloseDB so the lookups share one open
            // connection scope.
            this.OpenDB();
            BindCompany();
            LoadCostCentre();
            LoadDIM2();
            PopulateCycle();

            // This local period shadows the period field and is used only to seed the two period
            // lists.
            Period period = new Period();
            period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;	// YYYYMM
            // Both period lists receive the same items: the periods of the login year and of the
            // year before it.
            BindDDLPeriod(ddlPeriodFrom, period);
            BindDDLPeriod(ddlPeriodTo, period);

            // Period From defaults to January of the login year, for example Year 2024 gives
            // 202401; the value must exist in the list bound just above or the assignment fails.
            ddlPeriodFrom.SelectedValue = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + "01";  // YYYY
            ddlPeriodTo.SelectedValue = period.Value;
            // Must follow the period selection because the employee lookup reads Period From and
            // Period To to limit employees to that range.
            empddlDatabinding();
            this.CloseDB();
            ddlCompany.Enabled = true;
            // Cost centre and DIM2 stay locked until ddlReportType_SelectedIndexChanged enables
            // them for the CostCentre or DIM2 report types.
            ddlCostCentre.Enabled = false;
            ddlDIM2.Enabled = false;
        }

        #endregion

        #region Business Logic Methods

        /// <summary>
        /// Bind the available Company List.
        /// </summary>
        protected void BindCompany()
        {
            companyBAL = new CompanyBALClient();

            // Loads company codes and names from the company service; the first table of the
            // returned set is used.
            DataTable dtb = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            // The ALL and NONE pseudo companies are dropped so the user must pick one real
            // company; Select returns an array, so removing the rows while looping over it does
            // not disturb the enumeration.
            DataRow[] allCompany = dtb.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");
            if (allCompany.Length > 0)
            {
                foreach (DataRow row in allCompany)
                    dtb.Rows.Remove(row);
            }

            // Inserting at an increasing index keeps the service's row order in the list.
            int i = 0;
            foreach (DataRow company in dtb.Rows)
            {
                ddlCompany.Items.Insert(i, new ListItem(company["CompanyName"].ToString().Trim(), company["CompanyCode"].ToString().Trim()));
                i++;
            }


            // The placeholder is inserted last at index 0 so it is the first item and the default
            // selection; its empty value is what Check rejects as no company chosen.
            ddlCompany.Items.Insert(0, new ListItem("Please select", ""));
        }

        private void LoadCostCentre()
        {
            Code code = new Code();
            // Only active codes are requested, so inactive cost centres never appear as filter
            // choices.
            code.IsActive = Convert.ToByte(1);
            // Cost centre codes come from category CST; GetValue later filters EMPSERV.COST_CENTRE
            // by these values.
            code.Category.Code = CodeCategoryNonSetup.CST.ToString();
            LoadCodeAndBindDropDown(code, ddlCostCentre);
            // ALL sits at index 0; GetValue's ALL branch starts its loop at index 1 so this item
            // never enters the IN list.
            ddlCostCentre.Items.Insert(0, new ListItem("ALL", "ALL"));
        }

        private void LoadDIM2()
        {
            Code code = new Code();
            code.IsActive = Convert.ToByte(1);
            // DIM2 codes come from category F06; GetValue filters EMPMISC.CODE6 by them.
            code.Category.Code = CodeCategoryNonSetup.F06.ToString();
            LoadCodeAndBindDropDown(code, ddlDIM2);
            ddlDIM2.Items.Insert(0, new ListItem("ALL", "ALL"));
        }
        /// <summary>
        /// Load Code and Binding data into DropDownList.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="ddl"></param>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            CodeBALClient codeBAL = new CodeBALClient();
            // Columns are used by position: column 0 and column 1 of the returned table feed the
            // combined text and the sort.
            DataTable dtbResult = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, GetAccessToken()).Tables[0];
            if (dtbResult.Rows.Count > 0)
            {
                DataColumn codeDescColumn = dtbResult.Columns.Add("DESC_CODE");
                // Computed column joining the two values, so a code C01 with description Sales
                // reads "C01 [Sales]".
                codeDescColumn.Expression = dtbResult.Columns[0].ColumnName + "+' ['+" + dtbResult.Columns[1].ColumnName + "+']'";
                // The sort is set on the DefaultView, which is what a DataTable data source binds
                // through, so items appear in ascending order of column 1.
                dtbResult.DefaultView.Sort = dtbResult.Columns[1].ColumnName + " ASC";
                // With no rows nothing is bound and the list holds only the ALL item its caller
                // inserts.
                ddl.DataSource = dtbResult;
                ddl.DataBind();
            }
        }

        /// <summary>
        /// Select the login Pay Cycle in the Cycle lists.
        /// </summary>		
        private void PopulateCycle()
        {
            // The login cycle is compared with the item values of both checkbox lists; every
            // matching item is ticked, and nothing is ticked when none match.
            string cycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle) ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Bind the Available Period
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            // Builds a two-element array: the given period and a new Period whose Year is one
            // less, so login year 2024 loads the periods of 2024 and 2023.
            periodBAL = new PeriodBALClient();
            List<Period> periodList = new List<Period>();
            periodList.Add(period);
            periodList.Add(new Period());
            // Year is a string here; it must parse as an integer for the previous year to be
            // computed.
            periodList[periodList.Count - 1].Year = (int.Parse(periodList[periodList.Count - 2].Year) - 1).ToString();
            ddl.DataSource = periodBAL.LoadbyYears(periodList.ToArray(), accesstoken);
            ddl.DataBind();
        }

        #region [Binding Employee DDL]

        private void empddlDatabinding()
        {
            EMSGlobal adt = new EMSGlobal();
            Query query = new Query();
            // Passes a mapping of the two employee company column names onto EMPSERV.COMPANY to
            // ReportEngine.UQuery.
            query.UQuery = Adapters.ReportEngine.UQuery(new Dictionary<String, String> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // XQuery and the wage hiding flag come from the session token on each call, so the
            // employee list respects the user's current query selection.
            query.XQuery = (HttpContext.Current.Session["EPayrollToken"] as EPayrollToken).XQuery;
            query.WageQuery = (HttpContext.Current.Session["EPayrollToken"] as EPayrollToken).SIsWageHIde;

            // Limits employees to those within Period From to Period To; Period itself is set to
            // Period To.
            query.PeriodIn = Adapters.ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());
            query.Period = ddlPeriodTo.SelectedValue.Trim();
            EmployeeBALClient empBAL = new EmployeeBALClient();
            EmpServBALClient empServBAL = new EmpServBALClient();
            AccessToken accessToken = this.GetAccessToken();


            DataTable dtb = new DataTable();
            // The service result is converted to a table whose first two columns are employee
            // number and name.
            dtb = empServBAL.LoadEmployeeForDropdownList(query, accessToken).ToTable();
            if (dtb.Rows.Count > 0)
            {
                // Columns are renamed by position so the loop below can read them by name whatever
                // the service called them.
                dtb.Columns[0].ColumnName = "EMP_NO";
                dtb.Columns[1].ColumnName = "EMP_NAME";
                dtb.DefaultView.Sort = dtb.Columns[0].ColumnName + " ASC";
                List<ListItem> tempSource = new List<ListItem>();
                List<ListItem> tempDest = new List<ListItem>();
                foreach (DataRow row in dtb.Rows)
                {
                    // Each list gets its own ListItem instance, so selecting an item in one list
                    // does not also mark it selected in the other.
                    tempSource.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    tempDest.Add(new ListItem(row["EMP_NO"].ToString().Trim()));

                }
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(tempSource.ToArray());
                ddlToEmployee.Items.AddRange(tempDest.ToArray());
                // The employee list is kept in session only when at least one employee was found.
                if (tempSource.Count > 0)
                    HttpContext.Current.Session["PayHisEmployeeList"] = tempSource;

            }

            // By default the range covers every employee: the first item in From and the last item
            // in To.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees both lists get one blank item so they still have a selectable
                // entry.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));

            }
        }
        #endregion

        protected bool Check()
        {
            // Reads the YYYYMM text of both items; for From 202311 and To 202410 it gives (2024 -
            // 2023) * 12 + 10 - 11 = 11 months.
            Difference = ((Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(0, 4)) - Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(0, 4))) * 12) + Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(4, 2)) - Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2));
            // From 202311 to 202411 gives 12 and is rejected, so at most twelve periods can be
            // reported; a reversed range gives a negative value and passes here, to be caught by
            // the next test.
            if (Difference > 11)
            {
                // This message is raised with a plain browser alert script, while the other two
                // tests use MsgBoxPayroll.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two period range is more than 12 months. Please re-select again!')</script>");
                return false;
            }
            // Compares the YYYYMM values as whole numbers, for example 202403 - 202405 = -2 means
            // From lies after To.
            if ((Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim())) < 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Period From cannot be greater than Period To. Please select proper period range again.", false);
                return false;
            }
            // The empty value belongs to the Please select placeholder added in BindCompany.
            if (string.IsNullOrEmpty(ddlCompany.SelectedItem.Value.ToString().Trim()))
            {
                MsgBoxPayroll(this, MessageIcon.Error, "Please select company.", false);
                return false;
            }
            return true;
        }

        private string GetSelectedCycle()
        {
            string tempcycle = "";
            string cycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Each selected value is followed by quote, comma, quote, so E and M selected
                    // give E','M',' before trimming.
                    tempcycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    cycle += tempcycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    tempcycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    cycle += tempcycle;
                }
            }
            // Drops the trailing three characters, turning E','M',' into E','M; the result lacks
            // its outer quotes, and with nothing ticked it stays empty.
            if (cycle.Length > 3)
            {
                cycle = cycle.Substring(0, cycle.Length - 3);
            }

            // Full Month overrides any ticked items with the fixed list of nine cycle codes.
            if (ckbFullMonth.Checked) cycle = "E','M','S','B','1','2','3','4','5";
            return cycle;
        }

        // Get the BO objects value for the GL Process & GL Export.
        private void GetValue(string GLtype)
        {
            // Every business object is created anew, so nothing from an earlier export on the same
            // page carries over.
            cycleObj = new Cycle();
            glObj = new GL();
            period = new Period();
            userObj = new User();
            reportUtil = new ReportUtility();
            glBAL = new GLBALClient();

            // The GL period is the login period from LoginSession, not the period dropdowns; the
            // range travels separately in PeriodFrom and PeriodTo.
            period.Value = LoginSession.Period;
            userObj.UserID = EPayrollSession.sUserId;

            reportUtil.PeriodFrom = ddlPeriodFrom.SelectedValue.Trim();
            reportUtil.PeriodTo = ddlPeriodTo.SelectedValue.Trim();
            reportUtil.ReportType = ddlReportType.SelectedValue.Trim();
            // The employee range filter is built by EMSGlobal.SetFromToQuery from the two employee
            // dropdowns.
            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // Single quotes in the company code are doubled before it is embedded in SQL, so a
            // value O'K becomes O''K inside the IN list.
            reportUtil.Company = "AND P.COMPANY IN ('" + ddlCompany.SelectedValue.Trim().Replace("'", "''") + "') ";
            reportUtil.CSTFROMTO = "";
            reportUtil.DIVFROMTO = "";
            // Sort order handed to the GL service with the rest of the filters.
            reportUtil.OrderBy = "COMPANY_CODE DESC,GLCode DESC,Paycode ASC";
            reportUtil.GLID = "SMIT";

            // Cost centre and DIM2 filters start empty and are filled only for their own report
            // type, so Total and DetailRpt run without either.
            if (ddlReportType.SelectedValue.Trim() == "CostCentre")
            {
                if (ddlCostCentre.SelectedValue.Trim() == "ALL")
                {
                    string CST = "";
                    // Starts at 1 to skip the ALL item, so with codes A and B the loop builds
                    // 'A','B', and the next line removes the trailing comma.
                    for (int i = 1; i <= ddlCostCentre.Items.Count - 1; i++)
                    {
                        CST = CST + "'" + ddlCostCentre.Items[i].Value.ToString().Trim().Replace("'", "''") + "',";
                    }
                    // Needs at least one code besides ALL; with none the string is empty and
                    // Remove receives -1 and throws.
                    CST = CST.Remove(CST.Length - 1);
                    reportUtil.CSTFROMTO = "AND EMPSERV.COST_CENTRE IN (" + CST.Trim() + ") ";
                }
                else
                    reportUtil.CSTFROMTO = "AND EMPSERV.COST_CENTRE IN ('" + ddlCostCentre.SelectedValue.Trim().Replace("'", "''") + "') ";

            }
            // Same construction as the cost centre filter, applied to the DIM2 codes and the
            // EMPMISC.CODE6 column.
            if (ddlReportType.SelectedValue.Trim() == "DIM2")
            {
                if (ddlDIM2.SelectedValue.Trim() == "ALL")
                {
                    string DIV2 = "";
                    for (int i = 1; i <= ddlDIM2.Items.Count - 1; i++)
                    {
                        DIV2 = DIV2 + "'" + ddlDIM2.Items[i].Value.ToString().Trim().Replace("'", "''") + "',";
                    }

                    // As with cost centres, this needs at least one DIM2 code besides ALL or
                    // Remove receives -1.
                    DIV2 = DIV2.Remove(DIV2.Length - 1);
                    reportUtil.DIVFROMTO = "AND EMPMISC.CODE6 IN (" + DIV2.Trim() + ") ";
                }
                else
                    reportUtil.DIVFROMTO = "AND EMPMISC.CODE6 IN ('" + ddlDIM2.SelectedValue.Trim().Replace("'", "''") + "') ";
            }
            

            //Get the GL Parameter.	
            glObj.GLTYPE = "F";
            // The CODE value comes from the GL service and is sent back with the parameter lookup
            // below.
            glObj.CODE = glBAL.GetCODE(accesstoken);
            glObj.COMPANY = ddlCompany.SelectedValue.Trim();
            glObj.GLProcessReportType = GLtype;
            glObj.Country = EPayrollSession.Country;
            // Cycle text from GetSelectedCycle, for example E','M, stored for the GL process call.
            cycleObj.sCycle = GetSelectedCycle();
            glObj.KEY = "GLFORMAT";
            string glReportOutputFormatResult = glBAL.GLPara_GetParameter(glObj, accesstoken);
            // The GLFORMAT parameter text is parsed ignoring case, so csv maps to Csv; the parsed
            // value is kept in glOutputFormat.
            bool glReportOutputFormatcheck = Enum.TryParse(glReportOutputFormatResult, true, out glOutputFormat);
            // An unrecognised format stops the export here, before any data is loaded.
            if (!glReportOutputFormatcheck)
                throw new Exception("GL Output File Format defined in the GL Param Setup is not supported by the system.");
        }



        #endregion

        #region Event Handlers

        /// <summary>
        /// Export the report in the given format.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            // The requested format is kept in session as GLReportFormat before the report is
            // built.
            Session["GLReportFormat"] = reportFormat;

            // A null result means CreateReport already showed a message or redirected, so nothing
            // is written to the response.
            Object obj = CreateReport(reportFormat);
            if (obj != null)
            {
                ExcelFile xls;
                string Output = "";
                // Download name follows the report type; any other type leaves it empty.
                if (ddlReportType.SelectedValue == "Total")
                    Output = "Payroll_Summary_By_Total.xls";
                else if (ddlReportType.SelectedValue == "CostCentre")
                    Output = "Payroll_Summary_By_CostCentre.xls";
                else if (ddlReportType.SelectedValue == "DIM2")
                    Output = "Payroll_Summary_By_DIM2.xls";
                else if (ddlReportType.SelectedValue == "DetailRpt")
                    Output = "Payroll_Detail_Report.xls";

                // The rendered file is buffered in memory so its length can be sent in
                // Content-Length before the bytes.
                MemoryStream msOutputFile = new MemoryStream();
                try
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                xls = obj as ExcelFile;
                                // Renders only sheet 1 onto A4 landscape pages.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);	// A4 landscape
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;	// Add this if you have non-english characters and want to substitute the standard pdf base-14 fonts, since they don't support more than 256 characters.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // BeginExport, ExportSheet and EndExport must run in this order to
                                // produce a complete PDF in the stream.
                                pdf.BeginExport(msOutputFile);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // Rewinds the stream; the ToArray calls below do not depend on
                                // position, but the buffer is fully written by now.
                                msOutputFile.Position = 0;

                                //Set Client Response and Headers to download the result file automatically.
                                Response.Clear();
                                // The attachment disposition makes the browser save the file
                                // rather than display it.
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + Output);
                                Response.AddHeader("Content-Length", msOutputFile.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(msOutputFile.ToArray());
                                // A cookie named fileDownloadToken carrying the hidden TokenValue
                                // field is sent with the file in the same response.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                // Response.End stops the rest of the page's processing; the
                                // finally block still runs and disposes the memory stream.
                                Response.End();
                            }
                            break;

                        case ReportFormat.Excel:
                            xls = obj as ExcelFile;
                            // Row heights are autofitted across the whole workbook before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(msOutputFile);
                            msOutputFile.Position = 0;

                            //Set Client Response and Headers to download the result file automatically.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + Output);
                            Response.AddHeader("Content-Length", msOutputFile.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            // Excel downloads use the ms-excel content type and the .xls name
                            // chosen above.
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(msOutputFile.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;

                        case ReportFormat.Text:
                            // The text form is written to a temporary file first and then copied
                            // into the memory stream that is sent.
                            string pathtxt = Path.GetTempFileName();
                            // The workbook is saved as delimited text: a comma when the GL format
                            // is Csv, a tab otherwise.
                            using (FileStream txt = File.Create(pathtxt)) ((ExcelFile)obj).Save(txt, TFileFormats.Text, glOutputFormat == GLOutputFormat.Csv ? ',' : '\t');
                            // The read stream stays open until after the response is flushed and
                            // is closed just before the temporary file is deleted.
                            FileStream readtxt = new FileStream(pathtxt, FileMode.Open);
                            readtxt.CopyTo(msOutputFile);
                            msOutputFile.Position = 0;

                            //Set Client Response and Headers to download the result file automatically.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + Output);
                            Response.AddHeader("Content-Length", msOutputFile.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(msOutputFile.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Closing must come before the delete, since an open stream keeps the
                            // file in use.
                            readtxt.Close();
                            File.Delete(pathtxt);

                            Response.End();
                            break;

                        default:
                            xls = obj as ExcelFile;
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(msOutputFile);
                            msOutputFile.Position = 0;

                            //Set Client Response and Headers to download the result file automatically.
                            Response.Clear();
                            // The default case names the file GLReport_ followed by the login
                            // period, for example GLReport_202403.xls.
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + period.Value + ".xls");
                            Response.AddHeader("Content-Length", msOutputFile.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(msOutputFile.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
                finally
                {
                    // Disposes the buffer whether the export finished or Response.End interrupted
                    // it.
                    if (msOutputFile != null) msOutputFile.Dispose();
                }
            }
        }

        /// <summary>
        /// Create the excel report in GL Standard Format.
        /// </summary>
        /// <returns></returns>
        private object CreateReport(ReportFormat reportFormat)
        {
            try
            {
                // A new workbook whose contents are replaced by the template opened further down.
                XlsFile outputXls = new XlsFile(true);
                DataSet resultData = new DataSet();

                // Reads the GL data using the fields GetValue filled; a null result makes this
                // method return null.
                resultData = LoadData();

                if (resultData != null)
                {
                    // The detail report builds an extra Result table with one row per pay code
                    // entry from the Transaction table.
                    if (ddlReportType.SelectedValue == "DetailRpt")
                    {
                        DataTable dtb = new DataTable();
                        dtb.TableName = "Result";
                        dtb.Columns.Add("COMPANY", typeof(System.String));
                        dtb.Columns.Add("EMPCODE", typeof(System.String));
                        dtb.Columns.Add("Project", typeof(System.String));
                        dtb.Columns.Add("Activity", typeof(System.String));
                        dtb.Columns.Add("SundryCost", typeof(System.String));
                        dtb.Columns.Add("EMPNAME", typeof(System.String));
                        dtb.Columns.Add("PAYDATE", typeof(System.String));
                        dtb.Columns.Add("PAYCODE", typeof(System.String));
                        dtb.Columns.Add("AMOUNT", typeof(System.Decimal));
                        dtb.Columns.Add("FACTOR", typeof(System.String));
                        dtb.Columns.Add("RATE", typeof(System.Decimal));
                        dtb.Columns.Add("FREQUENCY", typeof(System.String));
                        dtb.Columns.Add("PAYCODEDESC", typeof(System.String));
                        // Each Transaction row's pay code is looked up in the GLHeader table to
                        // fetch its description.
                        foreach (DataRow drw in resultData.Tables["Transaction"].Rows)
                        {
                            // The matching GLHeader rows are kept in dr; later description lookups
                            // read dr[0], so every pay code used needs a GLHeader row.
                            DataRow[] dr = resultData.Tables["GLHeader"].Select("ALLOW_CODE='" + drw["PAYCODE"].ToString().Trim() + "'");
                            // The shared period field is reset to the login period, whose EndDate
                            // becomes PAYDATE as day/month/year, so 31 March 2024 is written as
                            // 31/03/2024.
                            period = new Period();
                            period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                            // A CPFEMP row is split into two rows: CPFEE with the employee amount
                            // and CPFER with the employer amount.
                            if (drw["PayCode"].ToString().Trim() == "CPFEMP")
                            {
                                DataRow dt1 = dtb.NewRow();
                                dt1["COMPANY"] = drw["COMPANY"].ToString().Trim();
                                dt1["EMPCODE"] = drw["EMPCODE"].ToString().Trim();
                                dt1["Project"] = drw["Project"].ToString().Trim();
                                dt1["Activity"] = drw["Activity"].ToString().Trim();
                                dt1["SundryCost"] = drw["SundryCost"].ToString().Trim();
                                dt1["EMPNAME"] = drw["EMP_NAME"].ToString().Trim();
                                dt1["PAYDATE"] = period.EndDate.ToString("dd/MM/yyyy");
                                dt1["PAYCODE"] = "CPFEE";
                                // AMOUNT and RATE are decimal columns, so these string values are
                                // converted by the DataTable when assigned.
                                dt1["AMOUNT"] = drw["AMT_EE"].ToString();
                                dt1["FACTOR"] = drw["FACTOR"].ToString().Trim();
                                dt1["RATE"] = drw["RATE"].ToString();
                                dt1["FREQUENCY"] = drw["FREQUENCY"].ToString();
                                // The CPFEE description is looked up on its own code, not on
                                // CPFEMP.
                                dr = resultData.Tables["GLHeader"].Select("ALLOW_CODE='CPFEE'");
                                dt1["PAYCODEDESC"] = dr[0]["DESCRIPTION"].ToString().Trim();
                                
                                dtb.Rows.Add(dt1);

                                DataRow dt2 = dtb.NewRow();
                                dt2["COMPANY"] = drw["COMPANY"].ToString().Trim();
                                dt2["EMPCODE"] = drw["EMPCODE"].ToString().Trim();
                                dt2["Project"] = drw["Project"].ToString().Trim();
                                dt2["Activity"] = drw["Activity"].ToString().Trim();
                                dt2["SundryCost"] = drw["SundryCost"].ToString().Trim();
                                dt2["EMPNAME"] = drw["EMP_NAME"].ToString().Trim();
                                dt2["PAYCODE"] = "CPFER";
                                dt2["PAYDATE"] = period.EndDate.ToString("dd/MM/yyyy");
                                // The employer row takes AMT_ER where the employee row above took
                                // AMT_EE.
                                dt2["AMOUNT"] = drw["AMT_ER"].ToString();
                                dt2["FACTOR"] = drw["FACTOR"].ToString().Trim();
                                dt2["RATE"] = drw["RATE"].ToString();
                                dt2["FREQUENCY"] = drw["FREQUENCY"].ToString();
                                dr = resultData.Tables["GLHeader"].Select("ALLOW_CODE='CPFER'");
                                dt2["PAYCODEDESC"] = dr[0]["DESCRIPTION"].ToString().Trim();
                                dtb.Rows.Add(dt2);
                            }
                            else if (drw["PayCode"].ToString().Trim() == "SDF")
                            {
                                DataRow dt1 = dtb.NewRow();
                                dt1["COMPANY"] = drw["COMPANY"].ToString().Trim();
                                dt1["EMPCODE"] = drw["EMPCODE"].ToString().Trim();
                                dt1["Project"] = drw["Project"].ToString().Trim();
                                dt1["Activity"] = drw["Activity"].ToString().Trim();
                                dt1["SundryCost"] = drw["SundryCost"].ToString().Trim();
                                dt1["EMPNAME"] = drw["EMP_NAME"].ToString().Trim();
                                dt1["PAYDATE"] = period.EndDate.ToString("dd/MM/yyyy");
                                dt1["PAYCODE"] = "SDF";
                                // SDF keeps its own code but takes the employer amount AMT_ER.
                                dt1["AMOUNT"] = drw["AMT_ER"].ToString();
                                dt1["FACTOR"] = drw["FACTOR"].ToString().Trim();
                                dt1["RATE"] = drw["RATE"].ToString();
                                dt1["FREQUENCY"] = drw["FREQUENCY"].ToString();
                                // The description comes from the lookup on the row's own pay code
                                // made at the start of the loop.
                                dt1["PAYCODEDESC"] = dr[0]["DESCRIPTION"].ToString().Trim();
                                dtb.Rows.Add(dt1);
                            }
                            else
                            {
                                DataRow dt1 = dtb.NewRow();
                                dt1["COMPANY"] = drw["COMPANY"].ToString().Trim();
                                dt1["EMPCODE"] = drw["EMPCODE"].ToString().Trim();
                                dt1["Project"] = drw["Project"].ToString().Trim();
                                dt1["Activity"] = drw["Activity"].ToString().Trim();
                                dt1["SundryCost"] = drw["SundryCost"].ToString().Trim();
                                dt1["EMPNAME"] = drw["EMP_NAME"].ToString().Trim();
                                dt1["PAYDATE"] = period.EndDate.ToString("dd/MM/yyyy");
                                dt1["PAYCODE"] = drw["PAYCODE"].ToString().Trim();
                                // Every other pay code takes the employee amount AMT_EE.
                                dt1["AMOUNT"] = drw["AMT_EE"].ToString();
                                dt1["FACTOR"] = drw["FACTOR"].ToString().Trim();
                                dt1["RATE"] = drw["RATE"].ToString();
                                dt1["FREQUENCY"] = drw["FREQUENCY"].ToString();
                                dt1["PAYCODEDESC"] = dr[0]["DESCRIPTION"].ToString().Trim();
                                dtb.Rows.Add(dt1);
                            }
                        }
                        // The new table joins the data set under the name Result so the template
                        // can read it.
                        resultData.Tables.Add(dtb);
                    }


                    // The template is filled only when the GL service reports a valid result;
                    // otherwise the blank workbook created above is returned, unless the error log
                    // check redirects.
                    if (glBAL.IsValidResult(accesstoken))
                    {
                        string extension = glOutputFormat.ToString().ToUpper() == "EXCEL" ? "xls" : (glOutputFormat.ToString().ToUpper() == "TEXT" ? "txt" : (glOutputFormat.ToString().ToUpper() == "CSV" ? "csv" : "xls"));

                        string TemplatePath = "Template/GLReport_SMIT.xls";
                        // The detail template is chosen from glObj.CustomGLReportType, so
                        // btnExport_Click must set it before the export runs.
                        if (glObj.CustomGLReportType == "DetailRpt") TemplatePath = "Template/GLReport_SMIT_DetailRpt.xls";

                        if (!string.IsNullOrEmpty(TemplatePath))
                        {
                            // The template path is resolved against the application folder.
                            outputXls.Open(Server.MapPath(TemplatePath));
                            using (FlexCelReport flexCelReport = new FlexCelReport())
                            {
                                //Add the datatable & table name with the FlexCelReport
                                flexCelReport.AddTable(resultData);
                                // Each data set table is exposed to the template under its table
                                // name, and these values fill the template's header fields.
                                flexCelReport.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                flexCelReport.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                                flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                                flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                                flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                                flexCelReport.SetValue("UserId", userObj.UserID);
                                flexCelReport.SetValue("ReportType", ddlReportType.SelectedValue.Trim());
                                // Cost centre and DIM2 show the selected item text, such as "C01
                                // [Sales]", or ALL.
                                flexCelReport.SetValue("CostCentre", ddlCostCentre.SelectedValue.Trim() == "ALL" ? "ALL" : ddlCostCentre.SelectedItem.Text.Trim());
                                flexCelReport.SetValue("DIM2", ddlDIM2.SelectedValue.Trim() == "ALL" ? "ALL" : ddlDIM2.SelectedItem.Text.Trim());
                                flexCelReport.SetValue("PeriodFrom", ddlPeriodFrom.SelectedValue.Trim());
                                flexCelReport.SetValue("PeriodTo", ddlPeriodTo.SelectedValue.Trim());
                                // Cycle names from GetCycleDescription, or Full Month.
                                flexCelReport.SetValue("CycleDescription", GetCycleDescription());

                                //Generate the report
                                flexCelReport.Run(outputXls);
                            }
                            // The rendered workbook is kept in session as GLResult.
                            Session["GLResult"] = outputXls;
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!", false);
                            return null;
                        }
                    }


                    // Any row in the GL error log clears GLResult and sends the user to the error
                    // log page instead of the report.
                    if (CheckErrorReport())
                    {
                        Session["GLResult"] = null;
                        Response.Redirect("GLErrorLogReport.aspx");
                        return null;
                    }
                    return outputXls;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by the exception name in the message;
                // memory is collected and the user is asked for a shorter range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // Errors logged by the GL process take the user to the error log page;
                    // otherwise the message is shown, prefixed by GLREPORT_ERROR from session when
                    // present.
                    if (CheckErrorReport())
                    {
                        Response.Redirect("GLErrorLogReport.aspx");
                    }
                    if(Session["GLREPORT_ERROR"] != null)
                        MsgBox.ErrPrompt(Page, Session["GLREPORT_ERROR"].ToString() + " " + ex.Message);
                    else
                        MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        private DataSet LoadData()
        {
            glBAL = new GLBALClient();
            // Passes the shared glObj, reportUtil, period, cycleObj and queryObj fields unchanged,
            // so they must be filled by GetValue and Page_Load first.
            DataSet resultDatasheet = glBAL.Fulltime_GLProcess(this.glObj, this.reportUtil, this.period, this.cycleObj, this.queryObj, accesstoken);
            return resultDatasheet;
        }

        /// <summary>
        /// Based on the GLER table value return by Business Layer to indicate if it is got error or not.
        /// </summary>
        private bool CheckErrorReport()
        {
            // The first table of the error log result is checked; any row at all counts as an
            // error.
            DataTable dtb = glBAL.GLErrorLog_GetAll(accesstoken).Tables[0];
            if (dtb.Rows.Count == 0)
                return false;
            else
                return true;
        }


        private string GetCycleDescription()
        {
            string tempcycle = "";
            string CycleDesc = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Selected item texts are joined with a comma and space, so items A and B
                    // become "A, B".
                    tempcycle = ckbCycle1.Items[i].Text.ToString() + ", ";
                    CycleDesc += tempcycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    tempcycle = ckbCycle2.Items[i].Text.ToString() + ", ";
                    CycleDesc += tempcycle;
                }
            }
            // Removes the trailing comma and space; nothing is removed when no item is ticked.
            if (CycleDesc.Length != 0)
                CycleDesc = CycleDesc.Substring(0, CycleDesc.Length - 2);
            // Full Month replaces any list of ticked cycles.
            if (ckbFullMonth.Checked)
                CycleDesc = "Full Month";
            return CycleDesc;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// SelectedIndexChanged Event Handler for drop down list Report Type.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Total resets cost centre and DIM2 to index 0, the ALL item, and locks both, so
            // GetValue builds neither filter.
            if (ddlReportType.SelectedValue == "Total")
            {
                ddlCompany.Enabled = true;
                // Index 0 is the ALL item inserted by LoadCostCentre, so the template shows ALL
                // for the unused filter.
                ddlCostCentre.SelectedIndex = 0;
                ddlCostCentre.Enabled = false;

                ddlDIM2.SelectedIndex = 0;
                ddlDIM2.Enabled = false;

                ddlPeriodFrom.Enabled = true;
                ddlPeriodTo.Enabled = true;
            }

            // CostCentre enables its own list and resets DIM2 to ALL; the company list is left as
            // it is.
            if (ddlReportType.SelectedValue == "CostCentre")
            {
                ddlCostCentre.Enabled = true;

                ddlDIM2.SelectedIndex = 0;
                ddlDIM2.Enabled = false;

                ddlPeriodFrom.Enabled = true;
                ddlPeriodTo.Enabled = true;
            }

            // DIM2 enables its own list and resets cost centre to ALL.
            if (ddlReportType.SelectedValue == "DIM2")
            {
                ddlDIM2.Enabled = true;

                ddlCostCentre.SelectedIndex = 0;
                ddlCostCentre.Enabled = false;

                ddlPeriodFrom.Enabled = true;
                ddlPeriodTo.Enabled = true;
            }
            // DetailRpt fixes both periods to the login period, for example 202403 to 202403, and
            // locks them, so Check computes a Difference of 0; the login period must be in both
            // lists.
            if (ddlReportType.SelectedValue == "DetailRpt")
            {
                period = new Period();
                period.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

                ddlCompany.Enabled = true;
                ddlCostCentre.SelectedIndex = 0;
                ddlCostCentre.Enabled = false;

                ddlDIM2.SelectedIndex = 0;
                ddlDIM2.Enabled = false;

                // Switching to another type later re-enables the period lists but keeps the login
                // period selected.
                ddlPeriodFrom.SelectedValue = period.Value;
                ddlPeriodFrom.Enabled = false;
                ddlPeriodTo.SelectedValue = period.Value;
                ddlPeriodTo.Enabled = false;
            }
        }

        /// <summary>
        /// SelectedIndexChanged Event Handler for drop down list PeriodFrom.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPeriodFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // FromDate is the first day of the From month; 202405 gives 1 May 2024.
            FromDate = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);
            // ToDate is the last day of the To year: December 1 plus one month minus one day, so
            // 202405 gives 31 December 2024.
            ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1).AddMonths(1).AddDays(-1);

            // Employee lists are reloaded only when From is not after To; otherwise the current
            // lists stay.
            if (!((Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim())) < 0))
            {
                this.OpenDB();
                empddlDatabinding();
                this.CloseDB();
            }
        }
        /// <summary>
        /// SelectedIndexChanged Event Handler for drop down list PeriodTo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPeriodTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            FromDate = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);
            ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1).AddMonths(1).AddDays(-1);
            if (!((Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim())) < 0))
            {
                this.OpenDB();
                empddlDatabinding();
                this.CloseDB();
            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {

            // Nothing is exported unless the period range and company pass Check.
            if (Check())
            {
                GetValue("text");													//Get the GL Type & Report. BCOZ there is difference between class & standard based on the glp_process report.
                // Must be set after GetValue creates glObj and before the export, because
                // CreateReport picks the template from it.
                glObj.CustomGLReportType = ddlReportType.SelectedValue;
                this.isStandardReport = true;                                       //Report Rendering process example Based On Excel/PDF/Word
                // ALL with CostCentre or DIM2 produces a zip of one workbook per code instead of a
                // single file.
                if (ddlReportType.SelectedValue == "CostCentre" && ddlCostCentre.SelectedValue.Trim() == "ALL")   //Should export Part Based On Cost Center
                {
                    ExportSplitbyCostCentre();
                }
                else if (ddlReportType.SelectedValue == "DIM2" && ddlDIM2.SelectedValue.Trim() == "ALL")    //Should export Part Based on DIM2
                {
                    ExportSplitbyDIM2();
                }
                else
                {
                    // Excel and both text formats are routed here; any other parsed format exports
                    // nothing.
                    if (glOutputFormat == GLOutputFormat.Excel) ExportReport(ReportFormat.Excel);		//Standard Report
                    else if (glOutputFormat == GLOutputFormat.Text || glOutputFormat == GLOutputFormat.Csv) ExportReport(ReportFormat.Text);
                }
            }
        }

        #endregion

        /// <summary>
        /// Export all cost centre into report.
        /// </summary>
        private void ExportSplitbyCostCentre()
        {
            // Reloads the GL data with the fields GetValue just filled; the split depends on its
            // Result table.
            DataSet resultData = LoadData();
            // Reads the Result table directly, so LoadData must return a data set here.
            if (resultData.Tables["Result"].Rows.Count > 0)
            {
                // Headers are set before any zip bytes are written to the output stream.
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=CostCentre Reports.zip");
                // Buffering keeps the zip in the response until it is flushed at the end.
                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                // The zip is written straight into the response output stream, one entry per cost
                // centre.
                using (ZipOutputStream zipOut = new ZipOutputStream(Response.OutputStream))
                {
                    List<string> cst_list = new List<string>();
                    // One workbook per distinct Cost_Centre value found in the result, in
                    // first-seen order.
                    cst_list = (from s in resultData.Tables["Result"].AsEnumerable() select s.Field<string>("Cost_Centre").ToString()).Distinct().ToList();

                    // BIND COST CENTRE
                    CodeBALClient codeBAL = new CodeBALClient();
                    Code code = new Code();
                    code.IsActive = Convert.ToByte(1);
                    code.Category.Code = CodeCategoryNonSetup.CST.ToString();
                    // Active cost centre codes are loaded again to build each workbook's header
                    // text.
                    DataTable dtb = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, GetAccessToken()).Tables[0];

                    foreach (string cost_centre in cst_list)
                    {
                        string cc_desc = "";
                        // An unknown code leaves the header text empty; a found one gives "CODE
                        // [DESC]".
                        DataRow[] ccDesc= dtb.Select("Code='" + cost_centre + "'");
                        if (ccDesc.Length > 0) 
                            cc_desc = ccDesc[0]["CODE"].ToString().Trim() + " [" + ccDesc[0]["DESC"].ToString().Trim() + "]";

                        System.Data.DataSet ds = new System.Data.DataSet();

                        // Copies only this cost centre's rows into a new table, renamed Result so
                        // the template reads it as in a single export.
                        System.Data.DataTable released_Items = resultData.Tables["Result"].Select("Cost_Centre = '" + Extensions.ToTrim(cost_centre) + "'").CopyToDataTable();
                        released_Items.TableName = "Result";
                        ds.Tables.Add(released_Items);

                    //EXPORT TO EXCEL
                    try
                    {
                        // Each code gets a fresh workbook from GLReport_SMIT.xls whatever report
                        // type is selected.
                        XlsFile outputXls = new XlsFile(true);
                        DataSet resultData1 = new DataSet();
                        string TemplatePath = "Template/GLReport_SMIT.xls";

                        if (!string.IsNullOrEmpty(TemplatePath))
                        {
                            outputXls.Open(Server.MapPath(TemplatePath));
                            using (FlexCelReport flexCelReport = new FlexCelReport())
                            {
                                //Add the datatable & table name with the FlexCelReport
                                flexCelReport.AddTable(ds);
                                flexCelReport.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                flexCelReport.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                                flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                                flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                                flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                                flexCelReport.SetValue("UserId", userObj.UserID);
                                flexCelReport.SetValue("ReportType", ddlReportType.SelectedValue.Trim());
                                // The header shows this code's description, while DIM2 is left
                                // blank.
                                flexCelReport.SetValue("CostCentre", cc_desc);
                                flexCelReport.SetValue("DIM2", "");
                                flexCelReport.SetValue("PeriodFrom", ddlPeriodFrom.SelectedValue.Trim());
                                flexCelReport.SetValue("PeriodTo", ddlPeriodTo.SelectedValue.Trim());
                                flexCelReport.SetValue("CycleDescription", GetCycleDescription());

                                //Generate the report
                                flexCelReport.Run(outputXls);
                            }
                        }


                        //RETRIEVE XLS
                        string reportName = "Payroll_Summary_By_CostCentre(" + cost_centre + ").xls";

                        // Each workbook is saved to memory and written as one zip entry named
                        // after its cost centre, for example
                        // Payroll_Summary_By_CostCentre(C01).xls.
                        using (MemoryStream outputstream = new MemoryStream())
                        {
                            //BYTE WILL BE SAVED IN THE XLS PROPERTY
                            ExcelFile xls = outputXls as ExcelFile;
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(outputstream);
                            // PutNextEntry must precede the write so the bytes land in this entry.
                            ZipEntry entry = new ZipEntry(reportName);
                            zipOut.PutNextEntry(entry);
                            zipOut.Write(outputstream.ToArray(), 0, outputstream.ToArray().Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one code shows reportUtil.Remarks when set, otherwise the
                        // exception message, and the loop goes on to the next code.
                        if (reportUtil.Remarks != "")
                            MsgBoxPayroll(Page, MessageIcon.Error, reportUtil.Remarks, false);
                        else
                            MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);
                    }
                    // Memory is collected after every workbook, since each one stays in memory
                    // until written.
                    GC.Collect();
                }
                    // Closing the zip writes its closing records so the archive can be opened.
                    zipOut.Flush();
                    zipOut.Close();
                }

                // SuppressContent keeps page markup out of the zip and CompleteRequest skips the
                // rest of the request pipeline.
                Response.Flush();
                Response.SuppressContent = true;
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else
            {
                // An empty Result table produces a message instead of an empty zip.
                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false);
            }
        }

        private void ExportSplitbyDIM2()
        {
            // Same flow as the cost centre split, grouped on the DIM2 column with F06 codes for
            // the header text.
            DataSet resultData = LoadData();
            if (resultData.Tables["Result"].Rows.Count > 0)
            {
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=DIM2 Reports.zip");
                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                using (ZipOutputStream zipOut = new ZipOutputStream(Response.OutputStream))
                {
                    List<string> dim2_list = new List<string>();
                    // One workbook per distinct DIM2 value found in the result.
                    dim2_list = (from s in resultData.Tables["Result"].AsEnumerable() select s.Field<string>("DIM2").ToString()).Distinct().ToList();

                    // BIND DIM2
                    CodeBALClient codeBAL = new CodeBALClient();
                    Code code = new Code();
                    code.IsActive = Convert.ToByte(1);
                    code.Category.Code = CodeCategoryNonSetup.F06.ToString();
                    // Active DIM2 codes are loaded to build each workbook's header text.
                    DataTable dtb = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, GetAccessToken()).Tables[0];

                    foreach (string dim2 in dim2_list)
                    {
                        string f06_desc = "";
                        // An unknown DIM2 code leaves the header text empty.
                        DataRow[] ccDesc = dtb.Select("Code='" + dim2 + "'");
                        if (ccDesc.Length > 0)
                            f06_desc = ccDesc[0]["CODE"].ToString().Trim() + " [" + ccDesc[0]["DESC"].ToString().Trim() + "]";

                        System.Data.DataSet ds = new System.Data.DataSet();
                        // Copies this DIM2 code's rows into a table named Result for the template.
                        System.Data.DataTable released_Items =
                             resultData.Tables["Result"].Select("DIM2 = '" + Extensions.ToTrim(dim2) + "'").CopyToDataTable();
                        released_Items.TableName = "Result";
                        ds.Tables.Add(released_Items);


                        //EXPORT TO EXCEL
                        try
                        {
                            XlsFile outputXls = new XlsFile(true);
                            DataSet resultData1 = new DataSet();

                            string TemplatePath = "Template/GLReport_SMIT.xls";

                            if (!string.IsNullOrEmpty(TemplatePath))
                            {
                                outputXls.Open(Server.MapPath(TemplatePath));
                                using (FlexCelReport flexCelReport = new FlexCelReport())
                                {
                                    //Add the datatable & table name with the FlexCelReport
                                    flexCelReport.AddTable(ds);
                                    flexCelReport.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                                    flexCelReport.SetValue("CompanyName", ddlCompany.SelectedItem.Text.Trim());
                                    flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                                    flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                                    flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                                    flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                                    flexCelReport.SetValue("UserId", userObj.UserID);
                                    flexCelReport.SetValue("ReportType", ddlReportType.SelectedValue.Trim());
                                    flexCelReport.SetValue("CostCentre", "");
                                    // The header shows this DIM2 description, while cost centre is
                                    // left blank.
                                    flexCelReport.SetValue("DIM2", f06_desc);
                                    flexCelReport.SetValue("PeriodFrom", ddlPeriodFrom.SelectedValue.Trim());
                                    flexCelReport.SetValue("PeriodTo", ddlPeriodTo.SelectedValue.Trim());
                                    flexCelReport.SetValue("CycleDescription", GetCycleDescription());

                                    //Generate the report
                                    flexCelReport.Run(outputXls);
                                }
                            }

                            //RETRIEVE XLS
                            string reportName = "Payroll_Summary_By_DIM2(" + dim2 + ").xls";

                            // Saved to memory and written as one zip entry, for example
                            // Payroll_Summary_By_DIM2(D01).xls.
                            using (MemoryStream outputstream = new MemoryStream())
                            {
                                //BYTE WILL BE SAVED IN THE XLS PROPERTY
                                ExcelFile xls = outputXls as ExcelFile;
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(outputstream);
                                ZipEntry entry = new ZipEntry(reportName);
                                zipOut.PutNextEntry(entry);
                                zipOut.Write(outputstream.ToArray(), 0, outputstream.ToArray().Length);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one code is reported and the loop carries on with the
                            // remaining codes.
                            if (reportUtil.Remarks != "")
                                MsgBoxPayroll(Page, MessageIcon.Error, reportUtil.Remarks, false);
                            else
                                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);
                        }
                        GC.Collect();
                    }
                    // Flushing and closing finish the archive before the response itself is
                    // flushed.
                    zipOut.Flush();
                    zipOut.Close();
                }

                Response.Flush();
                // Stops page markup from following the zip data.
                Response.SuppressContent = true;
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            else
            {
                // Shown when the GL process returned no Result rows.
                MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false);
            }
        }

    }
}
