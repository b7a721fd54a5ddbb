/*
 * Builds the bonus-due report page. On first load it fills the period, code-filter, company and
 * grouping dropdowns from service clients. Each export button checks the two group choices, copies
 * the selections into a ReportUtility, and streams a FlexCel-filled template back as PDF or Excel.
 * Page_Load runs on every request, including export postbacks, and sets the access token and query
 * object that every service call needs. GetPageValue must run before ExportReport, because both
 * the template choice and the data load read the reportUtil it creates. The export writes the file
 * and ends the response itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lorrerex.WebUtil;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class BonusDueReport : EPayrollBasePage
    {
        #region Declaration
        User user = new User();
        /// <summary>
        /// Its XQuery and UQuery are refreshed in Page_Load on every request and passed to
        /// LoadBonusDueReport with the filters.
        /// </summary>
        Query query = new Query();

        Cycle cycle = new Cycle();
        Code code = new Code();

        EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
        CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();
        PeriodService.PeriodBALClient periodBAL = new PeriodService.PeriodBALClient();
        /// <summary>
        /// BindGroupby replaces this instance on the first load. On an export postback,
        /// ExportReport uses the instance created with the page.
        /// </summary>
        ReportService.ReportBALClient ReportBAL = new ReportService.ReportBALClient();

        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();

        /// <summary>
        /// Set in Page_Load on each request. Every service call in this page passes it.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        /// <summary>
        /// Created only on the first load, just before BindDDL, because BindPeriod sends it to the
        /// period service.
        /// </summary>
        Period periodObj;
        /// <summary>
        /// Null until GetPageValue creates it. GetFileName and ExportReport read it, so they must
        /// run after GetPageValue.
        /// </summary>
        ReportUtility reportUtil;
        CodeService.CodeBALClient codeBAL;
        #endregion

        #region Controls
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlGenericControl divMain;
        protected HtmlInputHidden TokenValue;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected Label lblPeriod;
        protected DropDownList ddlPeriod;
        protected Label Label7;
        protected DropDownList ddlCycle;
        protected Label Label1;
        protected UserControls.MultiSelectDropDownList mtsddlDepartment;
        protected Label Label5;
        protected UserControls.MultiSelectDropDownList mtsddlCostCentre;
        protected Label Label6;
        protected UserControls.MultiSelectDropDownList mtsddlDivision;
        protected Label Label8;
        protected UserControls.MultiSelectDropDownList mtsddlSection;
        protected Label Label9;
        protected UserControls.MultiSelectDropDownList mtsddlCategory;
        protected Label Label10;
        protected UserControls.MultiSelectDropDownList mtsddlOccupation;
        protected Label Label4;
        protected UserControls.MultiSelectDropDownList mtsddlCompany;
        protected Panel Panel1;
        protected Label lblGroupby1;
        protected DropDownList ddlFirstGroup;
        protected Label lblGroupby2;
        protected DropDownList ddlSecondGroup;
        protected Label lblOrderby1;
        protected DropDownList ddlOrderBy;
        protected Button btnPDF;
        protected Button btnExcel;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;
        #endregion

        /// <summary>
        /// Page fields don't survive between Web Forms requests, so the token and query filters are
        /// rebuilt here before any button handler uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = this.GetAccessToken();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Adapters.ReportEngine.UQuery();

            // The lists are filled only once. On postbacks, view state keeps their items and the
            // user's choices.
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                // BindDDL does not bind ddlCycle, so its selection is taken from the session here.
                ddlCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
                BindDDL();
            }

        }

        /// <summary>
        /// Bind back the dropdown list control
        /// </summary>
        protected void BindDDL()
        {
            // BindPeriod comes first and depends on periodObj, which Page_Load sets just before
            // calling BindDDL.
            BindPeriod();
            BindDepartment();
            BindCostCenter();
            BindDivision();
            BindSection();
            BindCategory();
            BindOccupation();
            BindCompany();
            BindGroupby();
        }

        /// <summary>
        /// Get all the Period
        /// </summary>
        protected void BindPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodService.PeriodBALClient();
            // The service gets the session period and the token. The PERIOD column of the returned
            // table serves as both the shown text and the value.
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken); ;
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            // The session period must be among the returned rows. ASP.NET throws when
            // SelectedValue names an item that is not in the list.
            ddlPeriod.SelectedValue = LoginSession.Period;
        }

        protected void BindDepartment()
        {
            code = new Code();
            // Passes -1 as the active filter together with category DEP. Each shown item is the
            // [DESC] column and its value is CODE.
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeService.CodeBALClient();
            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        /// <summary>
        /// Same pattern as BindDepartment, with category CST. The following Bind methods differ
        /// only in category code and target control.
        /// </summary>
        protected void BindCostCenter()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";
            codeBAL = new CodeService.CodeBALClient();
            mtsddlCostCentre.TextFieldName = "[DESC]";
            mtsddlCostCentre.ValueFieldName = "CODE";
            mtsddlCostCentre.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindDivision()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DIV";
            codeBAL = new CodeService.CodeBALClient();
            mtsddlDivision.TextFieldName = "[DESC]";
            mtsddlDivision.ValueFieldName = "CODE";
            mtsddlDivision.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindSection()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";
            codeBAL = new CodeService.CodeBALClient();

            mtsddlSection.TextFieldName = "[DESC]";
            mtsddlSection.ValueFieldName = "CODE";
            mtsddlSection.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindCategory()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            codeBAL = new CodeService.CodeBALClient();

            mtsddlCategory.TextFieldName = "[DESC]";
            mtsddlCategory.ValueFieldName = "CODE";
            mtsddlCategory.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindOccupation()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "OCU";
            codeBAL = new CodeService.CodeBALClient();
            mtsddlOccupation.TextFieldName = "[DESC]";
            mtsddlOccupation.ValueFieldName = "CODE";
            mtsddlOccupation.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCompany()
        {
            CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            // LoadCodeandName must return the code in column 0 and the name in column 1. The
            // computed column below is built from those positions, while the value field is read
            // by name.
            DataTable dt = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn dc = dt.Columns.Add("Show");
            // Adds a DataColumn expression that shows the name followed by the code in brackets.
            // For example, a row (C01, Alpha) is shown as "Alpha [C01]".
            dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
            mtsddlCompany.DataBind(dt);
        }

        /// <summary>
        /// Bind the Group By and Order By lists
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new ReportService.ReportBALClient();
            DataSet ds = new DataSet();
            // Table 0 of LoadGroupby feeds both group lists, so the two offer the same choices.
            ds = ReportBAL.LoadGroupby(accesstoken);

            //Group BY 1
            ddlFirstGroup.DataTextField = "Desc";
            ddlFirstGroup.DataValueField = "Value";
            ddlFirstGroup.DataSource = ds.Tables[0];
            // The default group choices are picked by position in the LoadGroupby rows: the fifth
            // row for the first group and the second row for the second.
            ddlFirstGroup.SelectedIndex = 4;
            ddlFirstGroup.DataBind();

            // Group BY 2
            ddlSecondGroup.DataTextField = "Desc";
            ddlSecondGroup.DataValueField = "Value";
            ddlSecondGroup.DataSource = ds.Tables[0];
            ddlSecondGroup.SelectedIndex = 1;
            ddlSecondGroup.DataBind();

            // Order By
            ReportBAL = new ReportService.ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            // Order By draws on a separate GroupType table and gets no blank item, so its first
            // bound row is selected by default.
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();

            // The blank item at position 0 stands for "no grouping". GetPageValue, GetFileName and
            // CheckPage all test for this empty value or text.
            ddlFirstGroup.Items.Insert(0, new ListItem("", ""));
            ddlSecondGroup.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// To Get the Value from the UI and Pass to Object
        /// </summary>
        private void GetPageValue()
        {
            // A fresh ReportUtility is built for every export, so nothing carries over from
            // earlier clicks.
            reportUtil = new ReportUtility();

            // Period
            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;
            // Any filter left empty is switched to check-all, so selecting nothing reports every
            // code instead of none.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            reportUtil.Cycle = ddlCycle.SelectedValue;

            // Each comma-separated selection becomes a quoted list body. For example, DEP1,DEP2
            // becomes DEP1','DEP2. The outer quotes are not added here.
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.YEAR = LoginSession.Year;

            string g1 = string.Empty;
            string g2 = string.Empty;

            g1 = ddlFirstGroup.SelectedValue;
            g2 = ddlSecondGroup.SelectedValue;

            // When only the second group is chosen, it is copied into g1 and g2 keeps it too. For
            // example, first "" and second DEP give GroupBy1 "V.DEP GB1" and GroupBy2 "V.DEP GB2".
            if (string.IsNullOrEmpty(ddlFirstGroup.SelectedValue) && !string.IsNullOrEmpty(ddlSecondGroup.SelectedValue))
                g1 = ddlSecondGroup.SelectedValue;

            // Each group becomes a select-list fragment aliased GB1 or GB2. A value X gives "V.X
            // GB1", and an empty value gives "NULL GB1", so the column always exists.
            reportUtil.GroupBy1 = (string.IsNullOrEmpty(g1) ? "NULL" : "V." + g1) + " GB1";
            reportUtil.GroupBy2 = (string.IsNullOrEmpty(g2) ? "NULL" : "V." + g2) + " GB2";
            reportUtil.OrderBy = ddlOrderBy.SelectedValue;

        }

        /// <summary>
        /// Turn a comma separated selection into a quoted SQL list body
        /// </summary>
        private static string ToQuotedList(string value)
        {
            // Single quotes are doubled before the comma replacement, so the quotes added around
            // commas are not doubled too. Null gives an empty string. For example, O'B,C becomes
            // O''B','C.
            return (value ?? string.Empty).Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Get Coy name base on the session company code
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();
            BO.Company companyobj = new BO.Company();
            // The company code comes from the EPayrollToken in session, upper-cased. The company
            // name in the report header is looked up from it.
            companyobj.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(companyobj, accesstoken);
        }

        /// <summary>
        /// Return the Filename based on groupby
        /// </summary>
        /// <returns></returns>
        private string GetFileName()
        {
            // Three templates are possible. Both group texts non-blank selects BY2. Otherwise, a
            // GroupBy1 that is not the NULL fragment selects BY1. Anything else selects the
            // ungrouped template. Since GetPageValue promotes a lone second group into GroupBy1,
            // choosing only the second group selects BY1.
            if (!string.IsNullOrEmpty(ddlFirstGroup.SelectedItem.Text) && !string.IsNullOrEmpty(ddlSecondGroup.SelectedItem.Text))
                return "../upload/reportflex/BonusDueReport_BY2.xls";

            else if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !reportUtil.GroupBy1.Contains("NULL"))
                return "../upload/reportflex/BonusDueReport_BY1.xls";

            else
                return "../upload/reportflex/BonusDueReport.xls";

        }

        /// <summary>
        /// get month name
        /// </summary>
        /// <returns></returns>
        private string GetMonthAndYear()
        {
            // The period value is read as the year in its first four characters and the month in
            // its last two. For example, 202403 gives "MARCH 2024". A month outside 1 to 12 leaves
            // only a space and the year, and a non-numeric month makes Int32.Parse throw.
            string Year = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string qURY = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int newmonth = Int32.Parse(qURY);
            switch (newmonth)
            {
                case 1:
                    qURY = "JANUARY";
                    break;
                case 2:
                    qURY = "FEBRUARY ";
                    break;
                case 3:
                    qURY = "MARCH";
                    break;
                case 4:
                    qURY = "APRIL";
                    break;
                case 5:
                    qURY = "MAY";
                    break;
                case 6:
                    qURY = "JUNE";
                    break;
                case 7:
                    qURY = "JULY";
                    break;
                case 8:
                    qURY = "AUGUST";
                    break;
                case 9:
                    qURY = "SEPTEMBER";
                    break;
                case 10:
                    qURY = "OCTOBER";
                    break;
                case 11:
                    qURY = "NOVEMBER";
                    break;
                case 12:
                    qURY = "DECEMBER";
                    break;
                default:
                    qURY = "";
                    break;
            }
            return qURY + " " + Year;
        }

        /// <summary>
        /// Export report to PDF or Excel
        /// </summary>
        /// <param name="reportFormat"></param>
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            // The template depends on the group choices and reportUtil, so GetPageValue must
            // already have run.
            string filename = GetFileName();

            using (FlexCelReport fr = new FlexCelReport())
            {
                // get data from db
                DataSet ds = ReportBAL.LoadBonusDueReport(reportUtil, query, accesstoken);
                if (ds != null)
                {
                    // open template
                    xls.Open(MapPath(filename));
                    // Add data to data source
                    fr.AddTable(ds);
                }
                #region "Report Header"


                // Each value fills a named tag in the template. ComboGB1 and Groupby1 fall back to
                // the second group's text when the first is blank, matching the promotion done in
                // GetPageValue.
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", "BONUS TRACKING REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                fr.SetValue("ComboGB1", !string.IsNullOrEmpty(ddlFirstGroup.SelectedItem.Text) ? ddlFirstGroup.SelectedItem.Text : ddlSecondGroup.SelectedItem.Text);
                fr.SetValue("ComboGB2", ddlSecondGroup.SelectedItem.Text);
                fr.SetValue("Groupby1", !string.IsNullOrEmpty(ddlFirstGroup.SelectedItem.Text) ? ddlFirstGroup.SelectedItem.Text : ddlSecondGroup.SelectedItem.Text);
                fr.SetValue("Groupby2", ddlSecondGroup.SelectedItem.Text);
                #endregion
                // Run
                fr.Run(xls);

                using (MemoryStream mem = new MemoryStream())
                {
                    // The A4 landscape size is applied only in the PDF branch. The Excel branch
                    // saves the workbook's own page setup.
                    TPaperSize paper = TPaperSize.A4_Rotated;

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            // to pdf
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(paper);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // Only sheet 1 goes into the PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(mem);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                mem.Position = 0;
                                Response.Clear();
                                // The fileDownloadToken cookie carries the hidden TokenValue back
                                // to the browser together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "BonusTrackingReport.pdf");
                                Response.AddHeader("Content-Length", mem.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(mem.ToArray());
                                Response.Flush();
                                // Response.End stops the request once the file is written, so no
                                // page HTML is appended to the download.
                                Response.End();
                            }
                            break;
                        default: // to execl 
                            // Rows are auto-fitted, then the workbook is saved in xlsx format
                            // regardless of the template's .xls extension, matching the .xlsx
                            // download name.
                            xls.AutofitRowsOnWorkbook(true, true, Int32.Parse("1"));
                            xls.Save(mem, TFileFormats.Xlsx);
                            mem.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "BonusTrackingReport.xlsx");
                            Response.AddHeader("Content-Length", mem.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(mem.ToArray());
                            Response.Flush();
                            Response.End();
                            break;

                    }
                }
            }
        }
        /// <summary>
        /// if both group by are the same = >show error msg
        /// </summary>
        /// <returns></returns>
        private bool CheckPage()
        {
            // Equal non-blank group choices register an alert and return false. The click handlers
            // then skip the export and the page re-renders showing the alert.
            if (!string.IsNullOrEmpty(ddlFirstGroup.SelectedItem.Text) && !string.IsNullOrEmpty(ddlSecondGroup.Text) && ddlFirstGroup.SelectedItem.Text == ddlSecondGroup.SelectedItem.Text)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return false;
            }
            return true;
        }

        public enum ReportFormat
        {
            /// <summary>
            /// ExportReport sends PDF on PDF. Every other value goes to the Excel branch.
            /// </summary>
            Excel = 1, PDF = 2
        }
        
        #region "Button"
        /// <summary>
        /// Export to Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // The order matters: validate, then fill reportUtil, then export. ExportReport reads
            // what GetPageValue sets.
            if (CheckPage())
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }

        }
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            if (CheckPage())
            {
                GetPageValue();
                ExportReport(ReportFormat.PDF);
            }
        }
        #endregion


    }
}
