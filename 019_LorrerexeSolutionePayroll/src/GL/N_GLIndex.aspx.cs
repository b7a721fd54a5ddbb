/*
 * Code-behind for the GL interface page, which turns the user's selections into a GL report or
 * export for the login period. Page_Load sets up the session query and the date range, and on
 * first load restores saved sort choices from a cookie. Each button first calls Check, writes an
 * audit record and calls GetValue. GetValue rebuilds the shared glObj and reportUtil objects,
 * adding SQL filter fragments, the sort order and per-GL-ID settings, and reads the configured
 * output format. The button then adjusts a few flags and calls ExportReport. GetValue also saves
 * the sort choices to a cookie, which the next fresh page load reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Web.Misc;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.AddOn;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.PayrollScript;
using System.IO;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class N_GLIndex : EPayrollBasePage
    {
        #region Decleration
        /// <summary>
        /// Query built fresh on every request in Page_Load from the session's XQuery and the global
        /// query.
        /// </summary>
        Query queryObj;
        CompanyService.CompanyBALClient companyBAL;
        #endregion

        #region Controls
        /// <summary>
        /// Only read when the GL ID selects job-grade filtering; its comma-separated Value becomes
        /// a quoted IN list in GetValue.
        /// </summary>
        protected MultiSelectDropDownList mtsddlJobGrade;
        /// <summary>
        /// Only read for the GL ID that filters by employee category; it is handled the same way as
        /// the job-grade list.
        /// </summary>
        protected MultiSelectDropDownList mtsddlCategory;
        /// <summary>
        /// Read only by the branch that passes a list of query codes, split on commas, to the
        /// report utility.
        /// </summary>
        protected MultiSelectDropDownList mtsddlQuery;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected ValidationSummary vsCaree;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel2;
        protected Label Label5;
        protected Label Label8;
        protected Label Label9;
        /// <summary>
        /// Feeds glObj.IsAllJobGrade in btnExport_Click, and only when the single selected company
        /// matches one fixed code.
        /// </summary>
        protected CheckBox chkGroup;
        protected Label lblGLJournalID;
        protected Label lblHeader;
        protected Label lblJournalType;
        protected Label lblAccountMonth;
        protected Label lblReversal;
        protected Label lblGLReportFor;
        /// <summary>
        /// The selected value becomes both glObj.CustomGLReportType and reportUtil.ReportType for
        /// the GL IDs that use it.
        /// </summary>
        protected DropDownList ddlGLReportFor;
        protected Label lblGLReportType;
        protected DropDownList ddlGLReportType;
        protected Label Label1;
        /// <summary>
        /// The three order-by lists are joined in GetValue, in this order, into the ORDER BY text,
        /// and their values are saved to and restored from the GLInterfaceCookies cookie.
        /// </summary>
        protected DropDownList ddl1stOrderBy;
        protected Label Label4;
        protected DropDownList ddl2ndOrderBy;
        protected Label Label6;
        protected DropDownList ddl3rdOrderBy;
        protected Label lblPosting;
        protected Label lblDocDate;
        protected Label lblEntryDesc;
        protected Label lblNote;
        protected Label lblEntryDesc1;
        protected Label Label7;
        protected Label lblCustomTxt;
        protected Label lblCustomTxt2;
        protected Label lblCustomTxt3;
        protected Label Label2;
        protected Label lblPeriod;
        protected DropDownList ddlFromPeriod;
        protected Label lblTo;
        protected DropDownList ddlToPeriod;
        protected Label Label3;
        protected Label lblQuerySelect;
        protected Panel pancelCycle;
        protected CheckBox ckbFullMonth;
        /// <summary>
        /// The two cycle check lists feed GetSelectedCycle, whose result GetValue stores in
        /// cycleObj.sCycle.
        /// </summary>
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Button btnStandardReportPdf;
        protected Button btnStandardReportExcel;
        protected Button btnExport;
        protected Button btnExportApi;
        protected Button btnExportFolder;
        protected Button btnExportCSV;
        protected Button btnCustomExcel;
        protected Button btnExportSAP;
        protected Button btnExportFTP;
        protected Button btnExportFWL;
        protected Button btnExportSFTP;
        protected Button btnExportOracle;
        /// <summary>
        /// Together with ddlToEmployee this gives the employee range, turned into reportUtil.EmpNo
        /// by EMSGlobal.SetFromToQuery.
        /// </summary>
        protected DropDownList ddlFromEmployee;
        protected DropDownList ddlToEmployee;
        #endregion

        /// <summary>
        /// Runs on every request, postbacks included, so that the query, period and date fields are
        /// set before any button handler uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            EPayrollToken sessionEpayrollToken = Session["EPayrollToken"] as EPayrollToken;
            Message = new Dictionary<string, string>();
            queryObj = new Query();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.UQuery = adtEmsGlobal.EmsGlobalQuery();
            lblPeriod.Text = LoginSession.Period;
            year = LoginSession.Year.ToInt();
            Month = LoginSession.Month.ToInt();
            // Both strings are written day first (01/01 and 31/12), so FromDate and ToDate come
            // out as the first and last day of the login year only when the current culture reads
            // dates day/month/year.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            // An empty query code in the session token is shown as "ALL".
            lblQuerySelect.Text = String.IsNullOrEmpty(sessionEpayrollToken.QueryCode) ? "ALL" : sessionEpayrollToken.QueryCode;
            // Control setup and the cookie restore happen only on the first request, so a postback
            // keeps the user's current selections.
            if (!IsPostBack)
            {
                InitializeControls();
                RenderDataFromCookie();

                //Any content from errors added in load function can be written here.
                if (Message.Count > 0)
                {
                    string stMessage = string.Empty;
                    foreach (KeyValuePair<string, string> item in Message)
                    {
                        // Each collected message becomes "key: value " and all of them are joined
                        // into one prompt; if the joined text is only whitespace, no prompt is
                        // shown.
                        stMessage += item.Key + ": " + item.Value + " ";
                    }
                    if (!string.IsNullOrEmpty(stMessage.Trim()))
                        MsgBox.MsgPrompt(this, stMessage);
                }
            }
        }

        /// <summary>
        /// Restores the three sort choices that GetValue saved in the GLInterfaceCookies cookie;
        /// when the cookie is absent, the lists keep their initial values.
        /// </summary>
        private void RenderDataFromCookie()
        {
            if (Request.Cookies["GLInterfaceCookies"] != null)
            {
                ddl1stOrderBy.SelectedValue = Request.Cookies["GLInterfaceCookies"].Values["ddl1stOrderBy"];
                ddl2ndOrderBy.SelectedValue = Request.Cookies["GLInterfaceCookies"].Values["ddl2ndOrderBy"];
                ddl3rdOrderBy.SelectedValue = Request.Cookies["GLInterfaceCookies"].Values["ddl3rdOrderBy"];
            }
        }
        /// <summary>
        /// Builds the standard GL report as a PDF; like the other buttons, it does nothing unless
        /// Check() passes.
        /// </summary>
        protected void btnStandardReportPdf_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                auditRecord("GENERATE", "", "STANDARD_PDF", "GLREPORT", "GLREPORT", "");

                // GetValue gets "Excel" here even though the output is PDF, so
                // glObj.GLProcessReportType is "Excel" for both standard reports.
                GetValue("Excel");
                glObj.GLReportFormat = "pdf";

                // For this fixed list of GL IDs the custom-report flag is turned off, so the
                // standard layout is produced; the export button sets the same flag to true for
                // nearly the same list.
                if ((
                    GetGLID() == "PAN" || GetGLID() == "ITSO" || GetGLID() == "AMORE" || GetGLID() == "PAN_CL" || GetGLID() == "RAKUTEN" || GetGLID() == "GHOTEL" || GetGLID() == "YORK" ||
                    GetGLID() == "GARVOVAN"
                    )
                   ) glObj.IsCustomGLReport = false;

                isStandardReport = true;
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Same flow as the PDF button with the Excel format; its GL ID list has one more entry
        /// than the PDF list.
        /// </summary>
        protected void btnStandardReportExcel_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                auditRecord("GENERATE", "", "STANDARD_EXCEL", "GLREPORT", "GLREPORT", "");

                GetValue("Excel");
                glObj.GLReportFormat = "excel";

                if ((
                    GetGLID() == "PAN" || GetGLID() == "ITSO" || GetGLID() == "AMORE" || GetGLID() == "PAN_CL" || GetGLID() == "RAKUTEN" || GetGLID() == "GHOTEL" || GetGLID() == "YORK" ||
                    GetGLID() == "GARVOVAN"
                    ) || GetGLID() == "SCC"
                   ) glObj.IsCustomGLReport = false;

                isStandardReport = true;
                ExportReport(ReportFormat.Excel);
            }
        }


        /// <summary>
        /// Produces the raw GL export. The output type comes from the GLFORMAT parameter that
        /// GetValue reads into glOutputFormat, not from the button itself.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                auditRecord("GENERATE", "", "EXPORT", "GLREPORT", "GLREPORT", "");

                GetValue("text");
                glObj.GLReportFormat = "SAP";
                if(GetGLID() == "SOAP")
                {
                    // For this GL ID, the free text entry description is passed through
                    // glObj.FreeField.
                    glObj.FreeField = txtEntryDesc1.Text.ToString().Trim();
                }
                if ((
                    GetGLID() == "AMORE" || GetGLID() == "ITSO" || GetGLID() == "PAN_CL" || GetGLID() == "PAN" || GetGLID() == "RAKUTEN" || GetGLID() == "GHOTEL" || GetGLID() == "YORK"
                    || GetGLID() == "GARVOVAN"
                    )
                   )
                {
                    glObj.IsCustomGLReport = true;
                    // For this GL ID, the job-grade "all" flag follows the group checkbox only
                    // when the selected company value is exactly one fixed code; with any other
                    // selection, several companies included, it is false.
                    if (GetGLID() == "ITSO")
                    {
                        if (mtsddlCompany.Value.ToString().Trim() == "ITS01") glObj.IsAllJobGrade = chkGroup.Checked;
                        else glObj.IsAllJobGrade = false;

                        EmpServService.EmpServBALClient ES = new EmpServService.EmpServBALClient();
                        System.Data.DataTable dtCompJobGrade;
                        Query xQeryJG = new Query();
                        // Maps the employee company columns to the EMPSERV company column so that
                        // the job-grade lookup is filtered by the user's company access.
                        xQeryJG.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }   });
                        xQeryJG.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                        xQeryJG.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                        xQeryJG.Period = LoginSession.Period;
                        // Loads every job grade for the login period; its CODE column is compared
                        // with the user's selection below.
                        dtCompJobGrade = ES.LoadEMPSERVJobGradebyPeriod(xQeryJG, accesstoken).Tables[0];

                        string JobGrade = string.Empty;
                        foreach (DataRow _dr in dtCompJobGrade.Rows)
                            JobGrade += "'" + _dr["CODE"].ToString().Trim() + "',";
                        // Removes the trailing comma; for rows with codes A and B the result is
                        // 'A','B'. An empty table leaves an empty string here, and Remove(-1) then
                        // throws ArgumentOutOfRangeException.
                        JobGrade = JobGrade.Remove(JobGrade.Length - 1);

                        // IsAllJOBGRADE is set in GetValue when the user selected no job grade.
                        // The flag is also cleared when the quoted selection exactly matches the
                        // full list in the same order.
                        if (IsAllJOBGRADE || JobGrade == mtsddlJobGrade.Value.Trim()) glObj.IsAllJobGrade = false;
                    }
                }
                isStandardReport = false;
                if (GetGLID() == "SCC")
                {
                    glObj.Custom_Export = "Export";
                }
                // GLOutputFormat values other than ExcelRaw, TextRaw and Csv lead to no export
                // from this button.
                if (glOutputFormat == GLOutputFormat.ExcelRaw)
                    ExportReport(ReportFormat.Excel);
                else if (glOutputFormat == GLOutputFormat.TextRaw || glOutputFormat == GLOutputFormat.Csv)
                    ExportReport(ReportFormat.Text);
            }
        }


        private int year;
        private DateTime FromDate;
        private DateTime ToDate;


        /// <summary>
        /// Recreates the shared report objects (glObj, reportUtil, cycleObj and the others) and
        /// fills them from the controls. Every button must call it before using glObj, because the
        /// objects from an earlier request are replaced here. GLtype is stored as
        /// glObj.GLProcessReportType.
        /// </summary>
        private void GetValue(string GLtype)
        {
            cycleObj = new Cycle();
            glObj = new GL();
            period = new Period();
            userObj = new User();
            reportUtil = new ReportUtility();
            glBAL = new GLService.GLBALClient();

            period.Value = LoginSession.Period;
            userObj.UserID = EPayrollSession.sUserId;

            reportUtil.EmpNo = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            // A visible company multi-select means multi-company mode; otherwise the single
            // ddlCompany dropdown gives the company.
            bool companiesAreSelected = mtsddlCompany.Visible;
            #region Company
            if (mtsddlCompany.Value.Trim() == "")
            {
                // An empty selection is treated as all companies by checking every item before
                // reading Value.
                mtsddlCompany.ClickOnCheckAll(true);
            }
            string[] companySelected = mtsddlCompany.Value.Split(',');
            string result_Company = "";
            foreach (string _companyCode in companySelected)
            {
                // Each code is wrapped in quotes with embedded quotes doubled, so the selection
                // A01,B'02 becomes 'A01','B''02' after the trailing comma is cut.
                result_Company += "'" + _companyCode.ToString().Replace("'", "''") + "',";
            }
            string companyQueryin = result_Company.Remove(result_Company.Length - 1);
            #endregion

            #region JobGrade
            string jobgradequeryin = "";
            if (GetGLID() == "ITSO")
            {
                if (mtsddlJobGrade.Value.Trim() == "")
                {
                    mtsddlJobGrade.ClickOnCheckAll(true);
                    // Remembers that the user left job grade blank under the one fixed company;
                    // btnExport_Click reads this flag.
                    if (mtsddlCompany.Value.ToString().Trim() == "ITS01") IsAllJOBGRADE = true;
                }

                string[] jobGradeSelected = mtsddlJobGrade.Value.Split(',');
                string result_Job_Grade = "";
                foreach (string _jobGrade in jobGradeSelected)
                {
                    result_Job_Grade += "'" + _jobGrade.ToString().Replace("'", "''") + "',";
                }
                jobgradequeryin = result_Job_Grade.Remove(result_Job_Grade.Length - 1);
            }
            #endregion

            #region Category
            string categoryqueryin = "";
            if (GetGLID() == "APBS")
            {
                if (mtsddlCategory.Value.Trim() == "")
                {
                    mtsddlCategory.ClickOnCheckAll(true);
                }

                string[] categorySelected = mtsddlCategory.Value.Split(',');
                string result_Category = "";
                foreach (string _category in categorySelected)
                {
                    result_Category += "'" + _category.ToString().Replace("'", "''") + "',";
                }
                categoryqueryin = result_Category.Remove(result_Category.Length - 1);
            }
            #endregion

            // reportUtil.Company is an SQL fragment beginning with AND, filtering on P.COMPANY by
            // the quoted list or the single dropdown value.
            if (companiesAreSelected)
            {
                reportUtil.Company = "AND P.COMPANY IN (" + companyQueryin.Trim() + ") ";
            }
            else
            {
                reportUtil.Company = "AND P.COMPANY IN ('" + ddlCompany.SelectedValue.Trim().Replace("'", "''") + "') ";
            }
            // For this GL ID, choosing ALL in the single dropdown switches the filter to the full
            // quoted company list.
            if (GetGLID() == "KAER" && ddlCompany.SelectedValue.Trim() == "ALL") reportUtil.Company = "AND P.COMPANY IN (" + companyQueryin.Trim() + ") ";

            if (GetGLID() == "ITSO")
            {
                reportUtil.GLID = "ITSO";
                reportUtil.JobGrade = "AND EMPSERV.JOB_GRADE IN (" + jobgradequeryin.Trim() + ") ";
                glObj.SelectedJobGrade = jobgradequeryin.Trim();
            }
            if (GetGLID() == "EXCLITAS")
            {
                glObj.CustomGLReportType = ddlGLReportFor.SelectedValue.Trim();
                reportUtil.ReportType = ddlGLReportFor.SelectedValue.Trim();
                reportUtil.GLID = "EXCLITAS";
            }
            if (GetGLID() == "APBS")
            {
                reportUtil.GLID = "APBS";
                reportUtil.Category = "AND EMPSERV.CATEGORY IN (" + categoryqueryin.Trim() + ") ";
                glObj.SelectedCategory = categoryqueryin.Trim();
            }
            if (GetGLID() == "MELRARA")
            {
                reportUtil.GLID = "MELRARA";
            }
            if (GetGLID() == "DMES")
            {
                reportUtil.GLID = "DMES";
            }
            if (GetGLID() == "PLPP")
            {
                reportUtil.GLID = "PLPP";
            }
            if (GetGLID() == "RES")
            {
                reportUtil.GLID = "RES";
                // Adds an OR condition that also takes in employees from the chosen range whose
                // cost centre in this period maps to the selected company. It uses period.Value
                // and reportUtil.EmpNo as they were set above.
                reportUtil.EmpIn = " OR EMPLOYEE.EMP_NO in (SELECT distinct EMPCODE from RPTRX2 where PERIOD = " + period.Value + " AND EMPCODE in (" + reportUtil.EmpNo + ") and COST_CENTRE in (SELECT COSTCENTRE_CODE from CST_DEP_COMPANYCODE_MAPPING_FACTOR where COMPANY_CODE in ( '" + ddlCompany.SelectedValue.Trim().Replace("'", "''") + "'))) ";
            }
            if (GetGLID() == "SNCF")
            {
                glObj.CustomGLReportType = ddlGLReportFor.SelectedValue.Trim();
                reportUtil.ReportType = ddlGLReportFor.SelectedValue.Trim();
                glObj.DateofPosting = txtPostingDate.Text.ToDateTime();
                reportUtil.GLID = "SNCF";
            }
            if (GetGLID() == "SDIC")
            {
                glObj.CustomGLReportType = ddlGLReportFor.SelectedValue.Trim();
                reportUtil.ReportType = ddlGLReportFor.SelectedValue.Trim();
                glObj.DateofPosting = txtPostingDate.Text.ToDateTime();
                glObj.FreeField = txtEntryDesc1.Text.ToString().Trim();
                reportUtil.GLID = "SDIC";
            }

            if (GetGLID() == "GEPL")
            {
                reportUtil.GLID = "GEPL";
            }
            if (GetGLID() == "WLE")
            {
                reportUtil.GLID = "WLE";
            }

            if (GetGLID() == "TUAS")
            {
                reportUtil.GLID = "TUAS";
            }

            if (GetGLID() == "PANDUIT")
            {
                reportUtil.GLID = "PANDUIT";
            }

            if (GetGLID() == "NBSG")
            {
                reportUtil.GLID = "NBSG";
            }
            if (GetGLID() == "RSS")
            {
                reportUtil.GLID = "RSS";
            }

            if (GetGLID() == "AWAC") reportUtil.GLID = "AWAC";


            if (GetGLID() == "TSA_SAP" || GetGLID() == "TSA_DIS" || GetGLID() == "WICA")
            {
                reportUtil.GLID = GetGLID();
            }

            if (GetGLID() == "SABRE")
            {
                glObj.DateofPosting = txtPostingDate.Text.ToDateTime();
                reportUtil.GLID = "SABRE";
            }
            if (GetGLID() == "MONGODBSG")
            {
                reportUtil.GLID = "MONGODBSG";
            }
            if (GetGLID() == "SCC")
            {
                reportUtil.GLID = "SCC";
            }

            if (GetGLID() == "SASS")
            {
                reportUtil.GLID = "SASS";
            }

            if (GetGLID() == "LPMK")
            {
                reportUtil.GLID = "LPMK";
            }
            if (GetGLID() == "TLM")
            {
                reportUtil.GLID = "TLM";
            }

            if (GetGLID() == "PANDORA")
            {
                reportUtil.GLID = "PANDORA";
            }
            if (GetGLID() == "KDF")
            {

                if (GLtype == "PROVISION")
                {
                    reportUtil.ReportType = "PROVISION";
                }
                reportUtil.GLID = "KDF";
            }
            if (GetGLID() == "KOUFU")
            {
                reportUtil.GLID = "KOUFU";
                // Unlike most branches, which parse glObj.DateofPosting, this one and a few others
                // keep the posting date as raw text in glObj.PostingDate.
                glObj.PostingDate = txtPostingDate.Text;
            }
  
            if (GetGLID() == "UCT")
            {
                reportUtil.GLID = "UCT";
                glObj.PostingDate = txtPostingDate.Text;
                reportUtil.ReportType = ddlGLReportType.SelectedValue.ToString().Trim();
                glObj.CustomGLReportType = ddlGLReportType.SelectedValue.ToString().Trim();
            }

            if (GetGLID() == "DKSH")
            {
                reportUtil.GLID = "DKSH";
                reportUtil.ReportType = ddlGLReportType.SelectedValue.ToString().Trim();
                glObj.CustomGLReportType = ddlGLReportType.SelectedValue.ToString().Trim();
            }
            if (GetGLID() == "STRACO")
            {
                reportUtil.GLID = "STRACO";
                reportUtil.ReportType = ddlGLReportType.SelectedValue.ToString().Trim();
                glObj.CustomGLReportType = ddlGLReportType.SelectedValue.ToString().Trim();
                // An empty posting date box falls back to the current date and time instead of
                // being parsed.
                if(txtPostingDate.Text.ToString() !="")
                    glObj.DateofPosting = Convert.ToDateTime(txtPostingDate.Text.ToString());
                else
                    glObj.DateofPosting = DateTime.Now;
            }
            if (GetGLID() == "WICA")
            {
                reportUtil.GLID = "WICA";
                glObj.DateofPosting = txtDocDate.Text.ToDateTime();
                glObj.CUSTOM_FIELD = txtCustomTxt.Text.ToString().Trim();
            }
            if (GetGLID() == "QUESS")
            {
                glObj.PostingDate = txtPostingDate.Text;
                reportUtil.GLID = "QUESS";
                // Each comma-separated query code becomes one array element, together with the
                // from and to periods.
                reportUtil.xQueryList = mtsddlQuery.Value.Split(new[] { ',' });
                reportUtil.PeriodFrom = ddlFromPeriod.SelectedValue.ToString().Trim();
                reportUtil.PeriodTo = ddlToPeriod.SelectedValue.ToString().Trim();
            }

            if (GetGLID() == "SAS")
            {
                reportUtil.GLID = "SAS";
            }
            if (GetGLID() == "AESEN")
            {
                reportUtil.GLID = "AESEN";

            }

            // Any GL ID that no branch above handled is copied into reportUtil.GLID, as long as
            // GLID is still an empty string at this point.
            if ((GetGLID() != "") && (reportUtil.GLID == ""))
                reportUtil.GLID = GetGLID();

            // Contract currency is used only when the session currency mode is exactly "MULTI".
            if (EPayrollSession.sMultiCurrency == "MULTI")
                reportUtil.IsUsingContractCurrency = true;
            else
                reportUtil.IsUsingContractCurrency = false;

            // In multi-company mode, except for one GL ID, the sort starts with Company; the APBS
            // GL ID drops Company in both the default and the built order.
            if (companiesAreSelected && GetGLID() != "RAKUTEN")
            {
                if (ddl1stOrderBy.SelectedValue == "" && ddl2ndOrderBy.SelectedValue == "" && ddl3rdOrderBy.SelectedValue == "")
                    reportUtil.OrderBy = GetGLID() == "APBS" ? "Cost_Centre DESC,GLCode DESC,Paycode ASC" : "Company ASC,Cost_Centre DESC,GLCode DESC,Paycode ASC";
                else
                {
                    reportUtil.OrderBy += GetGLID() == "APBS" ? "" : "Company ASC,";
                    reportUtil.OrderBy += ddl1stOrderBy.SelectedValue != "" ? ddl1stOrderBy.SelectedValue + " ASC," : "";
                    reportUtil.OrderBy += ddl2ndOrderBy.SelectedValue != "" ? ddl2ndOrderBy.SelectedValue + " ASC," : "";
                    reportUtil.OrderBy += ddl3rdOrderBy.SelectedValue != "" ? ddl3rdOrderBy.SelectedValue + " ASC," : "";
                    // Each chosen column adds "column ASC,", and the final comma is cut. For
                    // example, GLCode as the only choice gives "Company ASC,GLCode ASC".
                    reportUtil.OrderBy = reportUtil.OrderBy.Substring(0, reportUtil.OrderBy.Length - 1);
                }
            }
            else
            {
                // In single-company mode, or for the excluded GL ID, the default order has no
                // Company column and chosen columns are added without a Company prefix.
                if (ddl1stOrderBy.SelectedValue == "" && ddl2ndOrderBy.SelectedValue == "" && ddl3rdOrderBy.SelectedValue == "")
                    reportUtil.OrderBy = "Cost_Centre DESC,GLCode DESC,Paycode ASC";
                else
                {
                    reportUtil.OrderBy += ddl1stOrderBy.SelectedValue != "" ? ddl1stOrderBy.SelectedValue + " ASC," : "";
                    reportUtil.OrderBy += ddl2ndOrderBy.SelectedValue != "" ? ddl2ndOrderBy.SelectedValue + " ASC," : "";
                    reportUtil.OrderBy += ddl3rdOrderBy.SelectedValue != "" ? ddl3rdOrderBy.SelectedValue + " ASC," : "";
                    reportUtil.OrderBy = reportUtil.OrderBy.Substring(0, reportUtil.OrderBy.Length - 1);
                }
            }

            glObj.GLTYPE = "F";
            glObj.CODE = glBAL.GetCODE(accesstoken);
            // glObj.COMPANY holds the quoted list in multi-company mode but the unquoted single
            // code otherwise.
            if (companiesAreSelected)
            {
                glObj.COMPANY = companyQueryin;
            }
            else
            {
                glObj.COMPANY = ddlCompany.SelectedValue.Trim();
            }
            if (GetGLID() == "KAER" && ddlCompany.SelectedValue.Trim() == "ALL") glObj.COMPANY = companyQueryin;

            // Reads two GL parameters and picks the target database when the login company equals
            // either parameter value or the literal key name. Because && binds tighter than ||,
            // the literal match applies even when the parameter is empty.
            if (GetGLID() == "SEA")
            {
                glObj.KEY = "CALREREL";
                CALREREL = glBAL.GLPara_GetParameter(glObj,accesstoken);

                glObj.KEY = "CALREREL-E";
                CALREREL_E = glBAL.GLPara_GetParameter(glObj,accesstoken); 

                if (CALREREL != string.Empty && LoginSession.Company == CALREREL ||
                LoginSession.Company == "CALREREL")
                    glObj.DataBaseName = "CALREREL";

                else if (CALREREL_E != string.Empty && LoginSession.Company == CALREREL_E ||
                LoginSession.Company == "CALREREL-E")
                    glObj.DataBaseName = "CALREREL-E";
                // Convert.ToDateTime throws FormatException when the posting date box is empty or
                // unreadable; the branches below that use it behave the same way.
                glObj.DateofPosting = Convert.ToDateTime(txtPostingDate.Text.ToString());
            }
            if (GetGLID() == "AMORE") glObj.DateofPosting = Convert.ToDateTime(txtPostingDate.Text.ToString());

            // Builds the upper-case month abbreviation of the last day of the login period, an
            // apostrophe, and the two period characters at index 2 parsed as an integer, so "05"
            // gives 5 with no leading zero.
            if (GetGLID() == "RAKUTEN")
                glObj.PostingDate = GetLastDateOfLoginPeriod().ToString("MMM").ToUpper().Trim() + "'" + int.Parse(LoginSession.Period.Substring(2, 2)).ToString();

            if (GetGLID() == "APBS") glObj.DateofPosting = Convert.ToDateTime(txtPostingDate.Text.ToString());

            glObj.GLProcessReportType = GLtype;
            glObj.Country = EPayrollSession.Country;

            cycleObj.sCycle = GetSelectedCycle();
            // The GLFORMAT key is set last, so the parameter lookup uses the company and type
            // already stored in glObj.
            glObj.KEY = "GLFORMAT";

            string glOutputFormatStr = glBAL.GLPara_GetParameter(glObj,accesstoken);
            // The case-insensitive parse sets glOutputFormat, which btnExport_Click uses to choose
            // between Excel and text output; an unparseable value stops the request with an
            // exception.
            var isChkGLOutputFormat = Enum.TryParse(glOutputFormatStr, true, out glOutputFormat);
            if (!isChkGLOutputFormat) throw new Exception("GL Output File Format defined in the GL Param Setup is not supported by the system.");

            // Saves the current sort choices in the cookie that RenderDataFromCookie reads on the
            // next fresh page load.
            glCookie.Values["ddl1stOrderBy"] = ddl1stOrderBy.SelectedItem.Value.ToString().Trim();
            glCookie.Values["ddl2ndOrderBy"] = ddl2ndOrderBy.SelectedItem.Value.ToString().Trim();
            glCookie.Values["ddl3rdOrderBy"] = ddl3rdOrderBy.SelectedItem.Value.ToString().Trim();
            Response.AppendCookie(glCookie);
        }
        /// <summary>
        /// Rounds the variable and target bonus provision amounts to whole units, then sets each
        /// total bonus row to the sum of those rounded amounts for its cost centre. The rows are
        /// changed in place.
        /// </summary>
        private void RenderProvisionBonusRounding(ref DataTable dt)
        {
            var dr_VB = dt.Select("LineDesc = 'Variable Bonus Provision'");
            foreach (var dr in dr_VB)
            {
                // Rounding is away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
                dr["Amount1"] = Math.Round(Convert.ToDecimal(dr["Amount1"]), MidpointRounding.AwayFromZero);                
            }
            var dr_TB = dt.Select("LineDesc = 'Target Bonus Provision'");
            foreach (var dr in dr_TB)
            {
                dr["Amount1"] = Math.Round(Convert.ToDecimal(dr["Amount1"]), MidpointRounding.AwayFromZero);
            }
            var dr_TOTAL_BONUS = dt.Select("LineDesc = 'Total Bonus Provision'");
            foreach (var dr in dr_TOTAL_BONUS)
            {
                // The totals are computed after the rounding above, so they add rounded values:
                // variable 100.5 becomes 101, target 49.4 becomes 49, and the total becomes 150.
                var dr_VBCC = dt.Select("LineDesc = 'Variable Bonus Provision' and Cost_Centre = '" + dr["Cost_Centre"].ToString().Trim() + "'");
                var dr_TBCC = dt.Select("LineDesc = 'Target Bonus Provision'  and Cost_Centre = '" + dr["Cost_Centre"].ToString().Trim() + "'");

                // Only the first matching row for the cost centre is used; a missing component
                // counts as 0.
                int iVB = dr_VBCC.Count() > 0 ? Convert.ToInt32(dr_VBCC[0]["Amount1"]) : 0;
                int iTB = dr_TBCC.Count() > 0 ? Convert.ToInt32(dr_TBCC[0]["Amount1"]) : 0;

                dr["Amount1"] = iVB + iTB;
            }
        }
    }
}
