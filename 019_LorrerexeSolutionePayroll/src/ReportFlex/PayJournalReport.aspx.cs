/*
 * Builds a pay journal report download. On the first request, Page_Load fills the period, cycle,
 * order-by and seven multi-select code filters. On every request it sets the access tokens and the
 * query filter. When the Excel button is clicked, GetPageValue turns the selections into a
 * ReportUtility held in reportUtil. ExportReport then loads the journal data and a header table,
 * runs them through a FlexCel template, and writes the resulting file straight into the HTTP
 * response. GetPageValue must therefore run before ExportReport. The export path ends the request
 * with Response.End, so nothing placed after it in a handler runs.
 */
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BLL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.WebUtil;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayJournalReport : Core.EPayrollBasePage
    {
        #region " Variable "

        User user = new User();
        Query query = new Query();
        Cycle cycle = new Cycle();
        Code code = new Code();
        EmployeeBALClient employeeBAL = new EmployeeBALClient();
        CompanyBALClient companyBAL = new CompanyBALClient();
        PeriodBALClient periodBAL = new PeriodBALClient();
        /// <summary>
        /// On postbacks BindOrderBy does not run, so this initializer's instance is the one
        /// ExportReport calls for both the header and the journal data.
        /// </summary>
        ReportBALClient ReportBAL = new ReportBALClient();

        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();

        AccessTokenDB accesstokenDB;
        AccessToken accesstoken;

        /// <summary>
        /// Assigned only on the first, non-postback request and read only by BindPeriod; on
        /// postbacks it stays null.
        /// </summary>
        Period periodObj;
        /// <summary>
        /// Written by GetPageValue and read by ExportReport; it is null until GetPageValue has run
        /// in the same request.
        /// </summary>
        ReportUtility reportUtil;
        #endregion

        #region " Objects and Variable"
        CodeBALClient codeBAL;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Fetched on every request, including the export postback, because both the binders
            // and ExportReport pass these tokens to the service clients.
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();

            // This query object is passed unchanged to LoadPayJournalReport, so both parts must be
            // set before any export.
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();

            // Lists are bound only once; on postbacks they are not rebound, so the user's
            // selections survive until the click handler reads them.
            if (!IsPostBack)
            {
                //** Initialising objects
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;

                ddlCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();

                // Must follow the periodObj assignment above, because BindPeriod passes periodObj
                // to the period service.
                BindDDL();
            }
        }

        protected void BindDDL()
        {
            BindPeriod();
            BindDepartment();
            BindCostCenter();
            BindDivision();
            BindSection();
            BindCategory();
            BindOccupation();
            BindCompany();
            BindOrderBy();
        }

        protected void BindPeriod()
        {
            DataSet ds = new DataSet();

            periodBAL = new PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            // Text and value are both the PERIOD column. If the session period is not among the
            // returned rows, the SelectedValue setter throws ArgumentOutOfRangeException.
            ddlPeriod.SelectedValue = LoginSession.Period;
        }

        protected void BindDepartment()
        {
            code = new Code();
            // The six code binders that follow differ only in the category code and the target
            // control; each creates a fresh Code and CodeBALClient and binds Tables[0] of the
            // result.
            code.IsActive = -1;
            code.Category.Code = "DEP";

            codeBAL = new CodeBALClient();

            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);        
        }

        protected void BindCostCenter()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";

            codeBAL = new CodeBALClient();

            mtsddlCostCentre.TextFieldName = "[DESC]";
            mtsddlCostCentre.ValueFieldName = "CODE";
            mtsddlCostCentre.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindDivision()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DIV"; 

            codeBAL = new CodeBALClient();

            mtsddlDivision.TextFieldName = "[DESC]";
            mtsddlDivision.ValueFieldName = "CODE";
            mtsddlDivision.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindSection()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";

            codeBAL = new CodeBALClient();

            mtsddlSection.TextFieldName = "[DESC]";
            mtsddlSection.ValueFieldName = "CODE";
            mtsddlSection.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCategory()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";

            codeBAL = new CodeBALClient();

            mtsddlCategory.TextFieldName = "[DESC]";
            mtsddlCategory.ValueFieldName = "CODE";
            mtsddlCategory.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindOccupation()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "OCU";

            codeBAL = new CodeBALClient();

            mtsddlOccupation.TextFieldName = "[DESC]";
            mtsddlOccupation.ValueFieldName = "CODE";
            mtsddlOccupation.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCompany()
        {
            CompanyBALClient BAL = new CompanyBALClient();

            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";

            DataTable dt = BAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn name = dt.Columns.Add("Show");
            // Adds a computed display column: column 1 followed by column 0 in brackets, so a row
            // with column 0 "A01" and column 1 "ALPHA" shows "ALPHA [A01]". The column names are
            // pasted into the expression unquoted, so the result depends on the service's column
            // order and naming.
            name.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);
        }

        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();

            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }

        private string getPeriodFrom(string word)
        {
            string periodFrom = string.Empty;
            // Expects a yyyyMM string and returns the period six months earlier, e.g. "202403"
            // gives "202309" and "202412" gives "202406". A month outside 1..12 leaves the result
            // empty, and input shorter than six characters throws from Substring.
            int year = word.Substring(0, 4).ToInt();
            int months = word.Substring(4, 2).ToInt();

            if (months <= 6) 
            {
                if (months == 6)
                    periodFrom = (year - 1).ToString().Trim() + "12";
                else if (months == 5)
                    periodFrom = (year - 1).ToString().Trim() + "11";
                else if (months == 4)
                    periodFrom = (year - 1).ToString().Trim() + "10";
                else if (months == 3)
                    periodFrom = (year - 1).ToString().Trim() + "09";
                else if (months == 2)
                    periodFrom = (year - 1).ToString().Trim() + "08";
                else if (months == 1)
                    periodFrom = (year - 1).ToString().Trim() + "07";
            }
            else
            {
                if (months == 12)
                    periodFrom = year.ToString() + "06";
                else if (months == 11)
                    periodFrom = year.ToString() + "05";
                else if (months == 10)
                    periodFrom = year.ToString() + "04";
                else if (months == 9)
                    periodFrom = year.ToString() + "03";
                else if (months == 8)
                    periodFrom = year.ToString() + "02";
                else if (months == 7)
                    periodFrom = year.ToString() + "01";
            }

            return periodFrom;
        }

        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            //** Getting Report Parameters

            reportUtil.PeriodTo = ddlPeriod.SelectedValue;
            reportUtil.PeriodFrom = getPeriodFrom(ddlPeriod.SelectedValue);

            // Each empty multi-select is passed to ClickOnCheckAll(true) before its Value is read
            // by the ToQuotedList calls below, so these blocks must stay ahead of those
            // assignments.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value))
                mtsddlDepartment.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCostCentre.Value))
                mtsddlCostCentre.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlDivision.Value))
                mtsddlDivision.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlSection.Value))
                mtsddlSection.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCategory.Value))
                mtsddlCategory.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlOccupation.Value))
                mtsddlOccupation.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCompany.Value))
                mtsddlCompany.ClickOnCheckAll(true);

            // When the end-cycle checkbox is ticked, the hidden field's value replaces the
            // dropdown selection. A value not present in ddlCycle makes the setter throw. The
            // replaced selection also feeds the "Month" template value through SelectedItem.Text.
            ddlCycle.SelectedValue = chkShowEndCycleOnly.Checked == true ? hidSelectedCycle.Value : ddlCycle.SelectedValue;
            reportUtil.Cycle = ddlCycle.SelectedValue;

            // Each comma-separated selection becomes a quoted inner list, e.g. "A,B" becomes
            // "A','B"; the outermost quotes are not added here.
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);

            reportUtil.OrderBy = ddlOrderBy.SelectedValue;

            reportUtil.ShowEndCycleOnly = chkShowEndCycleOnly.Checked;
        }

        private static string ToQuotedList(string value)
        {
            // Quotes are doubled before commas are replaced; reversing the order would double the
            // quotes that the comma step inserts. Null becomes an empty string, and "O'N" becomes
            // "O''N".
            return (value ?? string.Empty).Replace("'", "''").Replace(",", "','");
        }

        protected string GetCompanyName()
        {
            CompanyBALClient BAL = new CompanyBALClient();
            Company ObjEnt = new Company();
            // Reads the company code from the session token and upper-cases it; a missing
            // "EPayrollToken" entry in the session causes a NullReferenceException here.
            ObjEnt.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return BAL.LoadNamebyCode(ObjEnt, accesstoken);
        }

        #region " Generate Report "

        private string GetFileName()
        {
            // A path relative to this page, which ExportReport resolves with MapPath before
            // opening the template.
            return ("../upload/reportflex/PayJournalReport.xls");
        }

        private string GetMonthAndYear()
        {
            // Takes the first four characters as the year and the last two as the month, e.g.
            // "202407" gives "JULY 2024". A month outside 1..12 yields " 2024", and non-digit
            // month characters make int.Parse throw.
            string Year = ddlPeriod.SelectedItem.Value.ToString().Substring(0 , 4);

            string Month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int intMonth = int.Parse(Month);

            switch (intMonth)
            {
                case 1:
                    Month = "JANUARY";
                    break;
                case 2:
                    Month = "FEBRUARY";
                    break;
                case 3:
                    Month = "MARCH";
                    break;
                case 4:
                    Month = "APRIL";
                    break;
                case 5:
                    Month = "MAY";
                    break;
                case 6:
                    Month = "JUNE";
                    break;
                case 7:
                    Month = "JULY";
                    break;
                case 8:
                    Month = "AUGUST";
                    break;
                case 9:
                    Month = "SEPTEMBER";
                    break;
                case 10:
                    Month = "OCTOBER";
                    break;
                case 11:
                    Month = "NOVEMBER";
                    break;
                case 12:
                    Month = "DECEMBER";
                    break;
                default :
                    Month = "";
                    break;
            }

            return Month + " " + Year;
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);

            string FileName = GetFileName();
            using (FlexCelReport fr = new FlexCelReport())
            {
                // Loaded with accesstokenDB rather than accesstoken, unlike the other service
                // calls in this page.
                DataSet dsHeader = ReportBAL.ETSTemplateHeader("S", accesstokenDB);

                DataSet ds = ReportBAL.LoadPayJournalReport(reportUtil, query, accesstoken);

                // When the journal query returns null, the template is never opened and no tables
                // are added. fr.Run then runs against a new blank workbook.
                if (ds != null)
                {
                    // A DataTable can belong to only one DataSet, so adding the header's own table
                    // to ds would throw. The copy is renamed "Header" so the template can refer to
                    // it by that name. If dsHeader has no "Header" table, this line throws.
                    DataTable dtHearder = dsHeader.Tables["Header"].Copy();
                    dtHearder.TableName = "Header";
                    ds.Tables.Add(dtHearder);

                    xls.Open(MapPath(FileName));
                    // Registers every table in ds, including the added header copy, as a data
                    // source for the template.
                    fr.AddTable(ds);
                }
                else
                {
                    xls.NewFile(1);
                }

                // These names must match the tags in the template; a value the template does not
                // reference is ignored by the output.
                fr.SetValue("CompanyName", GetCompanyName());

                fr.SetValue("Title", "PAY JOURNAL REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                // Day, month and year come from the server clock and are not zero-padded, e.g. 5
                // rather than 05.
                fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());

                // An empty query code is printed as "ALL".
                fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));

                // Fills xls in place; from here on xls holds the rendered report that both export
                // branches serialize.
                fr.Run(xls);
                using (MemoryStream fileStream = new MemoryStream())
                {
                    // Landscape A4 is used only by the PDF branch below; the Excel branch keeps
                    // the template's own page setup.
                    TPaperSize paperType = TPaperSize.A4_Rotated;
       
                    switch (reportFormat)                    
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(paperType);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                // Only sheet 1 of the workbook is exported to PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(fileStream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                fileStream.Position = 0;

                                Response.Clear();
                                // Sends the hidden TokenValue field's value back as a cookie named
                                // fileDownloadToken along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=PayJournalReport.pdf");
                                Response.AddHeader("Content-Length", fileStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";

                                Response.BinaryWrite(fileStream.ToArray());
                                Response.Flush();
                                // In ASP.NET Response.End raises ThreadAbortException to stop the
                                // request. The enclosing using blocks still dispose the exporter,
                                // stream and report, and no page markup follows the file bytes.
                                Response.End();
                            }
                           
                            break;

                        default: //ReportFormat.Excel

                            // Row heights are autofitted across all sheets before saving. The
                            // output is always saved as xlsx, whatever format the template was
                            // opened from.
                            xls.AutofitRowsOnWorkbook(true, true, 1f);
                            xls.Save(fileStream, TFileFormats.Xlsx);

                            fileStream.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=PayJournalReport.xlsx");
                            Response.AddHeader("Content-Length", fileStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(fileStream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the branch in ExportReport's switch; any value other than PDF takes the Excel
        /// path.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Reads the filter selections into reportUtil first, because ExportReport depends on it.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }

        #endregion
    }
}
