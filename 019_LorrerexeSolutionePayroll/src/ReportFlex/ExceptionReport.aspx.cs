/*
 * Code-behind for a payroll web page where the user picks a period, a cycle, multi-select filters
 * (department, cost centre, division, section, category, occupation, company) and an ordering,
 * then downloads an exception report. On every request Page_Load gets the access token and the
 * query strings the report service call uses; on the first load it also fills every list from the
 * service clients. The Excel button runs GetPageValue, which turns the selections into a
 * ReportUtility of quoted IN-list strings, and then ExportReport. ExportReport fetches the report
 * data, merges it into an Excel template with FlexCel, and streams the result as an attachment.
 * GetPageValue must run before ExportReport, because reportUtil is only assigned there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Data;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.UserControls;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;



namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;

    public class ExceptionReport : EPayrollBasePage
    {
        #region "Controls"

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
        protected MultiSelectDropDownList mtsddlDepartment;
        protected Label Label5;
        protected MultiSelectDropDownList mtsddlCostCentre;
        protected Label Label6;
        protected MultiSelectDropDownList mtsddlDivision;
        protected Label Label8;
        protected MultiSelectDropDownList mtsddlSection;
        protected Label Label9;
        protected MultiSelectDropDownList mtsddlCategory;
        protected Label Label10;
        protected MultiSelectDropDownList mtsddlOccupation;
        protected Label Label4;
        protected MultiSelectDropDownList mtsddlCompany;
        protected Label lblOrderby1;
        protected DropDownList ddlOrderBy;
        protected Button btnExcel;
        protected ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;

        #endregion

        #region "Declaration"

        private User user = new User();

        private Query query = new Query();

        /// <summary>
        /// Set at the start of every request in Page_Load and passed to each service call on the
        /// page.
        /// </summary>
        private AccessToken accesstoken;

        private Cycle cycle = new Cycle();

        /// <summary>
        /// Assigned only on the first load, just before BindDDL, because BindPeriod sends it to the
        /// period service.
        /// </summary>
        private Period periodObj;

        private Code code = new Code();

        /// <summary>
        /// Built by GetPageValue from the current selections and read by ExportReport, so it is
        /// null until GetPageValue has run in the same request.
        /// </summary>
        private ReportUtility reportUtil;

        private EmployeeBALClient employeeBAL = new EmployeeBALClient();

        private CodeBALClient codeBAL;

        private CompanyBALClient companyBAL = new CompanyBALClient();

        private PeriodBALClient periodBAL = new PeriodBALClient();

        private ReportBALClient ReportBAL = new ReportBALClient();

        private List<Period> periodlst = new List<Period>();

        private List<Employee> emplst = new List<Employee>();

        private List<Department> deplst = new List<Department>();


        /// <summary>
        /// Picks the branch in ExportReport: PDF goes to the PDF exporter and any other value to
        /// the xlsx path. btnExcel_Click passes Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }


        #endregion

        #region "Event"

        /// <summary>
        /// The token and both query strings are set on postbacks too, because the export runs on a
        /// postback and needs them. The lists are bound only on the first load, so selections
        /// survive postbacks through view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                // The cycle is selected from the login session before the lists are bound. The
                // cycle list is not rebound here, so its items must already exist.
                ddlCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
                BindDDL();
                
            }
        }


        /// <summary>
        /// GetPageValue has to run first because ExportReport reads reportUtil, which GetPageValue
        /// builds.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region "Method"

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

        /// <summary>
        /// Binds the periods returned for periodObj, using the PERIOD column as both text and
        /// value, then preselects the login period.
        /// </summary>
        protected void BindPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            // Setting SelectedValue to a value that is not among the bound items makes the
            // DropDownList throw, so the session period must be in the returned list.
            ddlPeriod.SelectedValue = LoginSession.Period;
        }

        /// <summary>
        /// Each code-based Bind method follows the same steps: a fresh Code with IsActive -1 and a
        /// category code (here DEP), a new CodeBALClient, and table 0 of the result bound with DESC
        /// as text and CODE as value.
        /// </summary>
        protected void BindDepartment()
        {
            code = new Code();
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

        /// <summary>
        /// Company rows are shown as name plus bracketed code, while the code stays the selected
        /// value.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient bal = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            DataTable dt = null;
            dt = bal.LoadCodeandName(accesstoken).Tables[0];
            DataColumn newColumn =dt.Columns.Add("Show");
            // Adds a computed column. The expression joins column 1, " [", column 0 and "]", so a
            // row holding code A01 in column 0 and name Alpha in column 1 shows as "Alpha [A01]".
            // It depends on that column order in the returned table.
            newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
            mtsddlCompany.DataBind(dt);
        }

        /// <summary>
        /// Fills the ordering list from table 0 of the service's GroupType result, with Desc as
        /// text and Value as value. GetPageValue later prefixes the chosen value.
        /// </summary>
        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
            
        }

        #region "Get SearchValue"

        /// <summary>
        /// Copies the page selections into a new ReportUtility, turning each multi-select value
        /// into a string ready to sit between quotes in an IN list.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;


            // An empty multi-select is treated as every item: ClickOnCheckAll(true) runs before
            // Value is read, so ToInList below gets the checked-all value instead of an empty
            // string.
            if (String.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // The login token is read from session state and cast with "as", so it is null if the
            // session has no LoginToken, and the next line would then throw.
            LoginToken token = Session["LoginToken"] as LoginToken;
            reportUtil.PeriodTo = token.Year;              
            // Cycle "F" becomes E','M, which inside surrounding quotes reads as the two items E
            // and M. Any other cycle code is passed as it is.
            reportUtil.Cycle = ddlCycle.SelectedValue == "F" ? "E','M" : ddlCycle.SelectedValue;
            // Each filter goes through ToInList, so a selection such as "HR,IT" is stored as
            // HR','IT.
            reportUtil.DEPFROMTO = ToInList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToInList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToInList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToInList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToInList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToInList(mtsddlOccupation.Value);
            reportUtil.Company = ToInList(mtsddlCompany.Value);
            
                 // The order value is qualified with "B.", so a selected value of X becomes "B.X".
                 reportUtil.OrderBy = "B." + ddlOrderBy.SelectedValue;
          
        }

        /// <summary>
        /// Doubles every single quote first and then turns each comma into ',' so the result can be
        /// placed inside quotes. For example "A01,O'N" becomes A01','O''N, and null becomes an
        /// empty string.
        /// </summary>
        private static string ToInList(string value)
        {
            return (value ?? String.Empty).Replace("'", "''").Replace(",", "','");
        }

        #endregion




        #region "ViewReport"
      
        /// <summary>
        /// Looks up the company name for the session's SCompanyCode, upper-cased, through the
        /// company service. The cast throws if the session has no EPayrollToken.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company companyObj = new Company();
            companyObj.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(companyObj, accesstoken);
        }

         /// <summary>
         /// A relative path to the report template. ExportReport maps it to a server path before
         /// opening it.
         /// </summary>
         private string GetFileName()
        {
                 return "../upload/reportflex/ExceptionReport.xls";
        }

         /// <summary>
         /// The first four characters of the period value are the year and the last two are the
         /// month number. A value of 202403 gives year "2024" and month 3, so the result is "MARCH
         /// 2024". A value shorter than four characters makes Substring throw, and a non-numeric
         /// month makes int.Parse throw.
         /// </summary>
         private string GetMonthAndYear()
         {
             string year = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
             string month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
             int numMonth = int.Parse(month);

             switch (numMonth)
             {
                 case 1:
                     month = "JANUARY";
                     break;
                 case 2:
                     month = "FEBRUARY";
                     break;
                 case 3:
                     month = "MARCH";
                     break;
                 case 4:
                     month = "APRIL";
                     break;
                 case 5:
                     month = "MAY";
                     break;
                 case 6:
                     month = "JUNE";
                     break;
                 case 7:
                     month = "JULY";
                     break;
                 case 8:
                     month = "AUGUST";
                       break;
                 case 9:
                     month = "SEPTEMBER";
                     break;
                 case 10:
                     month = "OCTOBER";
                     break;
                 case 11:
                     month = "NOVEMBER";
                     break;
                 case 12:
                     month = "DECEMBER";
                     break;
                 // A month outside 1 to 12 leaves only a leading space and the year, such as "
                 // 2024".
                 default:
                     month = "";
                     break;
             }
             return month + " " + year;
         }

       
         /// <summary>
         /// Runs the report and writes the file straight into the HTTP response, so nothing else
         /// should be written to the page after this call.
         /// </summary>
         private void ExportReport(ReportFormat reportFormat)
         {
             XlsFile xls = new XlsFile(true);
             string fileName = GetFileName();

             using (FlexCelReport fr = new FlexCelReport())
             {
                 // The data comes from the report service using reportUtil, the query strings set
                 // in Page_Load and the access token.
                 DataSet reportData = ReportBAL.ExceptionReport(reportUtil, query, accesstoken);

                 if (reportData != null)
                 {
                     // The template is opened and the data tables are added only when data came
                     // back. The named values below are set either way.
                     xls.Open(MapPath(fileName));
                     fr.AddTable(reportData);
                 }
                 // These named values fill the template's header fields. Month receives the
                 // cycle's display text, and QuerySelection falls back to "ALL" when the session
                 // has no query code.
                 fr.SetValue("CompanyName", GetCompanyName());
                 fr.SetValue("Title", "EXCEPTION REPORT AS AT " + GetMonthAndYear());
                 fr.SetValue("UserId", EPayrollSession.sUserId);
                 fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                 // Day, month, year and time are taken separately from the server's local clock at
                 // export time.
                 fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                 fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                 fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                 fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());                
                 fr.SetValue("QuerySelection", (!String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));
                 // Run merges the tables and values into the opened workbook in place, so xls
                 // holds the finished report afterwards.
                 fr.Run(xls);
                 using (MemoryStream ms = new MemoryStream())
                 {
                     // Only the PDF branch uses the landscape A4 page size. The spreadsheet path
                     // ignores it.
                     TPaperSize paperSize = TPaperSize.A4_Rotated;

                     switch (reportFormat)
                     {
                         // Exports sheet 1 to PDF, replacing all fonts, and sends it with the same
                         // headers and cookie as the spreadsheet path.
                         case ReportFormat.PDF:
                            
                             using (var pdfe = new FlexCelPdfExport())
                             {
                                 pdfe.PageSize = new TPaperDimensions(paperSize);
                                 pdfe.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                 xls.ActiveSheet = 1;
                                 pdfe.Workbook = xls;
                                 pdfe.BeginExport(ms);
                                 pdfe.ExportSheet();
                                 pdfe.EndExport();
                                 // The stream is rewound after writing, although ToArray copies
                                 // the whole buffer whatever the position.
                                 ms.Position = 0;
                                 Response.Clear();
                                 // The hidden TokenValue field is sent back as the
                                 // fileDownloadToken cookie together with the file.
                                 Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                 Response.AddHeader("Content-Disposition", "attachment; filename=ExceptionReport.pdf");
                                 Response.AddHeader("Content-Length", ms.Length.ToString());
                                 Response.ContentEncoding = System.Text.Encoding.UTF8;
                                 Response.ContentType = "application/pdf";
                                 Response.BinaryWrite(ms.ToArray());
                                 Response.Flush();
                                 // Response.End stops the rest of the page lifecycle after the
                                 // file is flushed, so no page markup is appended to the download.
                                 Response.End();
                             }
                             break;
                         default:
                             // Refits row heights across the whole workbook with an adjustment
                             // factor of 1, so merged text sizes its rows before saving.
                             xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                             // The template is read from an .xls path but the output is saved as
                             // xlsx, which matches the .xlsx attachment name below.
                             xls.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                             ms.Position = 0;
                             Response.Clear();
                             Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                             Response.AddHeader("Content-Disposition", "attachment; filename=ExceptionReport.xlsx");
                             Response.AddHeader("Content-Length", ms.Length.ToString());
                             Response.ContentEncoding = System.Text.Encoding.UTF8;
                             // Content-Length comes from the full stream length, so the browser
                             // receives exactly the saved workbook bytes.
                             Response.ContentType = "application/ms-excel";
                             Response.BinaryWrite(ms.ToArray());
                             Response.Flush();
                             Response.End();
                             break;
                     }

                 }
             }
         }

        #endregion


   
        #endregion

    }
}
