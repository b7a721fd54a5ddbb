/*
 * Builds a claimable-leave report for one leave type, a set of employees, a set of departments and
 * a date range, and sends it to the browser as a PDF or Excel download. On first load the page
 * fills the employee and department pick lists and sets the dates to the whole login year. Each
 * export click turns the selections into SQL fragments and a sort clause held in fields.
 * ExportReport then calls CreateReport, which rewrites a shared spreadsheet template under a
 * static lock, fetches data through LoadData and the report service, and fills the template with
 * FlexCel. The finished workbook is streamed as PDF or xlsx, and the response is then ended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;

using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Pdf;
using DataAccess;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class ClaimableLeaveReport : EPayrollBasePage
    {
        #region Local Variable

        Company company;
        Cycle cycle;
        Employee Employee;
        Department Department;
        Code Code;
        ReportUtility ReportUtil;

        private CodeService.CodeBALClient CodeBAL;
        private Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL;
        private AccessToken accessToken;
        /// <summary>
        /// Page count returned as an out value by the report service in LoadData and passed to the
        /// template as the Page variable.
        /// </summary>
        private int page;
        /// <summary>
        /// Filled by LoadData through the report service's out parameter, so it only has a value
        /// after LoadData has run.
        /// </summary>
        private string companyName;
        private int year;
        private DateTime FromDate;
        private DateTime ToDate;
      
        private string sPeriod = String.Empty;
        private string sCpfReference = String.Empty;
        private string sCountry = String.Empty;
        private string sCompany = String.Empty;
        /// <summary>
        /// Holds the leave-code subquery that LoadData picks for the selected leave type.
        /// </summary>
        private string LeaveCodeTypeParam = String.Empty;

        /// <summary>
        /// SQL fragments built from the pick lists by the export handlers and passed to the report
        /// service by key in LoadData.
        /// </summary>
        private string EmployeeParam = String.Empty;
        private string EmpLVTXParam = String.Empty;
        private string EmpLEAVTRXParam = String.Empty;
        private string DepartmentParam = String.Empty;

        /// <summary>
        /// ORDER BY clause built by the export handlers, for example "ORDER BY
        /// EMPLOYEE.DEPARTMENT_CODE ,EMPLOYEE.EMP_NAME ".
        /// </summary>
        private string SortParam = String.Empty;
        private string PeriodParam = String.Empty;

        /// <summary>
        /// Dates from the text boxes, reformatted as yyyy-MM-dd strings for the query parameters.
        /// </summary>
        private string FromDateParam = String.Empty;
        private string ToDateParam = String.Empty;

        private string empno = String.Empty;
        private string endperiod = String.Empty;
        private string userid = String.Empty;

        private string period = String.Empty;
        private string epayrollUserID = String.Empty;
        private string sSQL = String.Empty;

        private int month = 0;

        private string validMsg = string.Empty;

        /// <summary>
        /// Static, so a single lock object is shared by every request to this page; it serialises
        /// the rewrite and read of the one template file on disk.
        /// </summary>
        private static readonly object TemplateLock = new object();
        
        #endregion

        protected bool bResult = false;
        protected string sUserId = "";
        protected string sCycle = "";
        protected int empconcount = 0; //EmployessConstrain;
        protected int empcount = 0; 

        #region Adapter

        private CPFReturnReportAdapter adtCpfReturnRpt = new CPFReturnReportAdapter();
        private CompanyAdapter adtComp = new CompanyAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();

        #endregion

        /// <summary>
        /// Runs on every request, including postbacks, so the session values and the access token
        /// are always loaded before a button handler runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            EPayrollToken oEPayrollSession = Session["EPayrollToken"] as EPayrollToken;
            LoginToken oLoginToken = Session["LoginToken"] as LoginToken;

            // Country, company and user id are only taken when the EPayroll token is in session;
            // otherwise they keep their empty defaults.
            if (oEPayrollSession != null)
            {
                sCountry = oEPayrollSession.Country;

                sCompany = oEPayrollSession.SCompanyCode;
              
                epayrollUserID = oEPayrollSession.SUserId;
                sUserId = oEPayrollSession.SUserId;
            }          

            Period oPeriod = new Period();                     
                  
            // Reads the period straight from the session LoginToken, separately from the
            // null-checked oLoginToken below.
            oPeriod.Value = ((LoginToken)(System.Web.HttpContext.Current.Session["LoginToken"])).Period;

            if (oLoginToken != null)
            {
                sPeriod = oLoginToken.Period;
                period = oLoginToken.Period;
                year = oLoginToken.Year.ToInt();
                userid = oLoginToken.EmpNo;
                month = oLoginToken.Month.ToInt();
                sCycle = oLoginToken.Cycle;
            }

            if (userid != "admin")
            {
                empno = oLoginToken.EmpNo;
            }

            // If the EPayroll token gave no user id, the login employee number is used instead.
            if (string.IsNullOrEmpty(epayrollUserID))
            {
                epayrollUserID = userid;
            }

            // Convert.ToDateTime parses with the current culture, so "31/12/" plus the year only
            // parses under a day-first date format; for year 2024 the strings are "01/01/2024" and
            // "31/12/2024".
            FromDate = Convert.ToDateTime("01/01/"+year);
            ToDate = Convert.ToDateTime("31/12/"+year);

            // Fetched before the first-load binding because both list-binding calls pass this
            // token to the service clients.
            accessToken = GetAccessToken();

            if (!IsPostBack)
            {
               // Set only on first load, so any dates the user edits survive postbacks.
               txtStartDate.Text = "01/01/" + year;
               txtEndDate.Text = "31/12/" + year;

               empddlDatabinding(oPeriod);
               BindDepartment();

               // Shows the first view of the filter MultiView.
               mvFilter.ActiveViewIndex = 0;
               CompareValidator1.Text = "End date must not earlier than Start Date.";
            }
        }

        #region Employee Binding


        /// <summary>
        /// Loads the employees that match the combined global and session queries for the login
        /// period, then binds them to the multi-select employee list.
        /// </summary>
        private void empddlDatabinding(Period period)
        {
            EMSGlobal EMSGlobal = new EMSGlobal();

            Query query = new Query();
            query.UQuery = EMSGlobal.EmsGlobalQuery();
            // The session EPayroll token is cast directly here and supplies the extra query text.
            query.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            employeeBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();

            DataTable employeeTable = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(query, period, accessToken).Tables[0];
            DataColumn newColumn = employeeTable.Columns.Add("Show");
            // Adds a computed column that joins the first two result columns with " - "; for
            // example code E001 and name Tan show as "E001 - Tan".
            newColumn.Expression = employeeTable.Columns[0].ColumnName + " + ' - ' + " + employeeTable.Columns[1].ColumnName;

            mtsddlEmployee.DataBind(employeeTable);
        }

        #endregion

        #region Department

        /// <summary>
        /// Loads department codes and descriptions from the DEP code category and binds them to the
        /// department multi-select list, showing Desc and returning Code.
        /// </summary>
        private void BindDepartment()
        {
            CodeBAL = new CodeService.CodeBALClient();
            Code departmentCode = new Code();
            departmentCode.IsActive = -1;
            departmentCode.Category.Code = "DEP";

            mtsddlDepartment.TextFieldName = "Desc";
            mtsddlDepartment.ValueFieldName = "Code";

            mtsddlDepartment.ClickOnCheckAll(false);

            DataView departmentView = new DataView(CodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(departmentCode, accessToken).Tables[0]);
            // A bare "DESC" with no column before it is read as a column name, so the view is
            // ordered by the description column, ascending.
            departmentView.Sort = "DESC";

            mtsddlDepartment.DataBind(departmentView.ToTable());
        }

        #endregion

        #region Button Actions

        
        /// <summary>
        /// Turns the page selections into SQL fragments and a sort clause, checks the dates, then
        /// exports as PDF; btnExcel_Click repeats the same steps, so any change to the filters must
        /// be made in both handlers.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
           
            // When nothing is picked, the check-all call runs before Value is read again below.
            if (mtsddlEmployee.Value.Trim() == "") mtsddlEmployee.ClickOnCheckAll(true);

            // The employee filter is only set for an explicit list; for "ALL" it stays empty. With
            // a value of "E001,E002", quotes are doubled and commas become "','", giving "
            // EMPLOYEE.EMP_NO IN ('E001','E002')".
            if (mtsddlEmployee.Value != "" && mtsddlEmployee.Value != "ALL")
                EmployeeParam = " EMPLOYEE.EMP_NO IN ('" + EscapeSql(mtsddlEmployee.Value).Replace(",", "','") + "')";

            // These two fragments are built whatever the selection, so with "ALL" they read IN
            // ('ALL').
            EmpLVTXParam = " EMP_LVTX.EMPCODE IN ('" + EscapeSql(mtsddlEmployee.Value).Replace(",", "','") + "')"; 
            EmpLEAVTRXParam = " LEAV_TRX.EMPCODE IN ('" + EscapeSql(mtsddlEmployee.Value).Replace(",", "','") + "')";

            if (mtsddlDepartment.Value.Trim() == "") mtsddlDepartment.ClickOnCheckAll(true);

            // Unlike the employee fragment, this one carries its own leading AND.
            if (mtsddlDepartment.Value != "" && mtsddlDepartment.Value != "ALL")
                DepartmentParam = "AND EMPLOYEE.DEPARTMENT_CODE IN ('" + EscapeSql(mtsddlDepartment.Value).Replace(",", "','") + "')";

            // An empty date shows a prompt and stops the export.
            if (txtStartDate.Text == String.Empty || txtEndDate.Text == String.Empty)
            {
                MsgBox.ErrPrompt(Page, "Date must not be empty.");
                return;
            }
            else
            {
                // Parsed with the current culture and rewritten as ISO dates; under a day-first
                // culture "15/03/2024" becomes "2024-03-15".
                FromDateParam = Convert.ToDateTime(txtStartDate.Text).ToString("yyyy-MM-dd");
                ToDateParam = Convert.ToDateTime(txtEndDate.Text).ToString("yyyy-MM-dd");
            }

            // The first sort key picks an ORDER BY column; any other value leaves the clause
            // empty.
            if (ddlSortBy1.SelectedValue == "DEPARTMENT")
            {
                SortParam = "ORDER BY EMPLOYEE.DEPARTMENT_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "COST_CENTRE")
            {
                SortParam = "ORDER BY EMPLOYEE.COST_CENTRE_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "COMPANY")
            {
                SortParam = "ORDER BY EMPLOYEE.COMPANY_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "SECTION")
            {
                SortParam = "ORDER BY EMPLOYEE.SECTION_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "DIVISION")
            {
                SortParam = "ORDER BY EMPLOYEE.DIVISION_CODE ";
            }
            else
            {
                SortParam = "";
            }

            // With no first key the clause starts fresh; otherwise a comma is added so the second
            // key follows. For example, DEPARTMENT plus EMP_NO gives "ORDER BY
            // EMPLOYEE.DEPARTMENT_CODE ,EMPLOYEE.EMP_NO ", and no first key plus EMP_NAME gives
            // "Order By EMPLOYEE.EMP_NAME ".
            if (SortParam == "")
            {
                SortParam = "Order By ";
            }
            else
            {
                SortParam += ",";
            }

            if (ddlSortBy2.SelectedValue == "EMP_NAME")
            {
                SortParam += "EMPLOYEE.EMP_NAME ";
            }
            if (ddlSortBy2.SelectedValue == "EMP_NO")
            {
                SortParam += "EMPLOYEE.EMP_NO ";
            }
            ExportReport(ReportFormat.PDF);
        }


        /// <summary>
        /// Builds the same filters and sort clause as btnPDF_Click, then exports as an xlsx
        /// workbook.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
           
            if (mtsddlEmployee.Value.Trim() == "") mtsddlEmployee.ClickOnCheckAll(true);

            if (mtsddlEmployee.Value != "" && mtsddlEmployee.Value != "ALL")
                EmployeeParam = " EMPLOYEE.EMP_NO IN ('" + EscapeSql(mtsddlEmployee.Value).Replace(",", "','") + "')";

            EmpLVTXParam = " EMP_LVTX.EMPCODE IN ('" + EscapeSql(mtsddlEmployee.Value).Replace(",", "','") + "')";
            EmpLEAVTRXParam = " LEAV_TRX.EMPCODE IN ('" + EscapeSql(mtsddlEmployee.Value).Replace(",", "','") + "')";

            if (mtsddlDepartment.Value.Trim() == "") mtsddlDepartment.ClickOnCheckAll(true);

            if (mtsddlDepartment.Value != "" && mtsddlDepartment.Value != "ALL")
                DepartmentParam = "AND EMPLOYEE.DEPARTMENT_CODE IN ('" + EscapeSql(mtsddlDepartment.Value).Replace(",", "','") + "')";


            if (txtStartDate.Text == String.Empty || txtEndDate.Text == String.Empty)
            {
                MsgBox.ErrPrompt(Page, "Date must not be empty.");
                return;
            }
            else
            {
                FromDateParam = Convert.ToDateTime(txtStartDate.Text).ToString("yyyy-MM-dd");
                ToDateParam = Convert.ToDateTime(txtEndDate.Text).ToString("yyyy-MM-dd");
            }


            if (ddlSortBy1.SelectedValue == "DEPARTMENT")
            {
                SortParam = "ORDER BY EMPLOYEE.DEPARTMENT_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "COST_CENTRE")
            {
                SortParam = "ORDER BY EMPLOYEE.COST_CENTRE_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "COMPANY")
            {
                SortParam = "ORDER BY EMPLOYEE.COMPANY_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "SECTION")
            {
                SortParam = "ORDER BY EMPLOYEE.SECTION_CODE ";
            }
            else if (ddlSortBy1.SelectedValue == "DIVISION")
            {
                SortParam = "ORDER BY EMPLOYEE.DIVISION_CODE ";
            }
            else
            {
                SortParam = "";
            }

            if (SortParam == "")
            {
                SortParam = "Order By ";
            }
            else
            {
                SortParam += ",";
            }

            if (ddlSortBy2.SelectedValue == "EMP_NAME")
            {
                SortParam += "EMPLOYEE.EMP_NAME ";
            }
            if (ddlSortBy2.SelectedValue == "EMP_NO")
            {
                SortParam += "EMPLOYEE.EMP_NO ";
            }
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region Export

        /// <summary>
        /// Output format passed from the button handlers to ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Builds the filled workbook and streams it as the response in the requested format; when
        /// CreateReport returns null (no employee rows), nothing is written and the page renders
        /// normally.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Sets sheet index 1 as the active sheet before every visible
                                // sheet is rendered into the memory stream.
                                xls.ActiveSheet = 1;

                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportAllVisibleSheets(false, "REPORT");
                                pdf.EndExport();

                                // The stream is rewound after export, although only its length and
                                // ToArray are used below.
                                ms.Position = 0;
                                Response.Clear();
                                // The download name follows the leave code; any code not listed,
                                // including the shared parental one, falls through to the
                                // Shared_Parental name.
                                if (ddlLeave.SelectedValue == "CHILDLVE")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Childcare_LeaveReport.pdf");
                                }
                                else if (ddlLeave.SelectedValue == "ECHILD")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Extended_Childcare_LeaveReport.pdf");
                                }
                                else if (ddlLeave.SelectedValue == "EMATE")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Extended_Maternity_LeaveReport.pdf");
                                }
                                else if (ddlLeave.SelectedValue == "PATE")
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Government_Paid_Paternity_LeaveReport.pdf");
                                }
                                else
                                {
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Shared_Parental_LeaveReport.pdf");
                                }
                               
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.BinaryWrite(ms.ToArray());
                                // Sends the hidden TokenValue field's value back as the
                                // fileDownloadToken cookie with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                // Response.End stops page processing for this request, so the code
                                // after the download does not run.
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            // Autofits row heights across the whole workbook with an adjustment
                            // factor of 1, so rows filled by the report fit their text before
                            // saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            // Uses the same leave-code-to-name mapping as the PDF branch, with an
                            // .xlsx extension.
                            if (ddlLeave.SelectedValue == "CHILDLVE")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=Childcare_LeaveReport.xlsx");
                            }
                            else if (ddlLeave.SelectedValue == "ECHILD")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=Extended_Childcare_LeaveReport.xlsx");
                            }
                            else if (ddlLeave.SelectedValue == "EMATE")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=Extended_Maternity_LeaveReport.xlsx");
                            }
                            else if (ddlLeave.SelectedValue == "PATE")
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=Government_Paid_Paternity_LeaveReport.xlsx");
                            }
                            else
                            {
                                Response.AddHeader("Content-Disposition", "attachment; filename=Shared_Parental_LeaveReport.xlsx");
                            }
                       
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Prepares the template, loads the data, and runs FlexCel to fill the template; it returns
        /// null when the Employee table has no rows.
        /// </summary>
        private ExcelFile CreateReport()
        {
            // The workbook is filled in memory from the template bytes read below, not from the
            // file on disk.
            XlsFile xls = new XlsFile(true);
            string reportTempName = this.GetGenerateFilename();
            String mapPath = Page.MapPath(reportTempName);

            // This must run before xls.Open below, because that call uses the template content
            // read here right after WriteToExcel has saved it.
            byte[] templateBytes;
            // Both the rewrite and the read stay inside the lock, so a concurrent request cannot
            // rewrite the shared file between this request's write and read.
            lock (TemplateLock)
            {
                WriteToExcel(mapPath, ddlLeave.SelectedValue);
                templateBytes = System.IO.File.ReadAllBytes(mapPath);
            }

            using (FlexCelReport fr = new FlexCelReport())
            {
                // LoadData also sets companyName and page through out parameters, so it must run
                // before the SetValue calls below.
                DataSet ds = this.LoadData();

                // The dataset must contain a table named Employee; with zero rows a message is
                // shown and null tells ExportReport to send nothing.
                if(ds.Tables["Employee"].Rows.Count > 0)
                {

                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.", false, null);
                    return null;
                }


                xls.Open(new System.IO.MemoryStream(templateBytes));

                // Register the datasource
                fr.AddTable(ds);

                // Set Report Variables
                fr.SetValue("CompanyName", companyName);
                fr.SetValue("LeaveDesc", ddlLeave.SelectedItem.Text);
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("StartDate", txtStartDate.Text);
                fr.SetValue("EndDate", txtEndDate.Text);
                fr.SetValue("Page", page);

                // Run the report
                fr.Run(xls);

                // The report object is disposed when the using block ends, but the returned
                // workbook stays usable by the caller.
                return xls;
            }
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Collects every query fragment, date and session value into a keyed dictionary and passes
        /// it to the report service, which returns the dataset plus the company name and page
        /// count.
        /// </summary>
        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            // Month and year come from the end date only; an end date of 31/07/2024 gives
            // "July/2024", and every other month uses a three-letter name, such as "Dec/2024".
            int Year = Convert.ToDateTime(txtEndDate.Text).Year;
            int Month = Convert.ToDateTime(txtEndDate.Text).Month;
            
            if (Month == 1)
            {
                param.Add("MonthYearDESC", "Jan" + "/" + Year);
            }
            else if (Month == 2)
            {
                param.Add("MonthYearDESC", "Feb" + "/" + Year);
            }
            else if (Month == 3)
            {
                param.Add("MonthYearDESC", "Mar" + "/" + Year);
            }
            else if (Month == 4)
            {
                param.Add("MonthYearDESC", "Apr" + "/" + Year);
            }
            else if (Month == 5)
            {
                param.Add("MonthYearDESC", "May" + "/" + Year);
            }
            else if (Month == 6)
            {
                param.Add("MonthYearDESC", "Jun" + "/" + Year);
            }
            else if (Month == 7)
            {
                param.Add("MonthYearDESC", "July" + "/" + Year);
            }
            else if (Month == 8)
            {
                param.Add("MonthYearDESC", "Aug" + "/" + Year);
            }
            else if (Month == 9)
            {
                param.Add("MonthYearDESC", "Sep" + "/" + Year);
            }
            else if (Month == 10)
            {
                param.Add("MonthYearDESC", "Oct" + "/" + Year);
            }
            else if (Month == 11)
            {
                param.Add("MonthYearDESC", "Nov" + "/" + Year);
            }
            else if (Month == 12)
            {
                param.Add("MonthYearDESC", "Dec" + "/" + Year);
            }
            
            // Each key is added once; Dictionary.Add throws on a duplicate key, so adding any key
            // a second time would fail.
            param.Add("Employee", EmployeeParam);
            param.Add("EmpLVTX", EmpLVTXParam);
            param.Add("EmpLEAVTRX", EmpLEAVTRXParam);
            param.Add("Department", DepartmentParam);
            param.Add("LeaveType", ddlLeave.SelectedValue);

            // Picks a subquery of leave codes in category LEA that match the chosen type by code,
            // leave type or mapped code. The ECHILD subquery also matches LEAVE_TYPE CHILDLVE, so
            // those codes count for both childcare options. Any value not listed uses the shared
            // parental subquery.
            if (ddlLeave.SelectedValue == "CHILDLVE")
            {
                LeaveCodeTypeParam = " ( Select Code From Code where CATEGORY = 'LEA' and (Code='CHILDLVE' or LEAVE_TYPE='CHILDLVE' or MAPCODE='CHILDLVE')  ) ";
            }
            else if (ddlLeave.SelectedValue == "ECHILD")
            {
                LeaveCodeTypeParam = " ( Select Code From Code where CATEGORY = 'LEA' and (Code = 'ECHILD' or LEAVE_TYPE = 'CHILDLVE' or MAPCODE='ECHILD' ) ) ";
            }
            else if (ddlLeave.SelectedValue == "EMATE")
            {
                LeaveCodeTypeParam = " ( Select Code From Code where CATEGORY = 'LEA' and (Code='EMATE' or LEAVE_TYPE='MATE' or MAPCODE='EMATE' ) ) ";
            }
            else if (ddlLeave.SelectedValue == "PATE")
            {
                LeaveCodeTypeParam = " ( Select Code From Code where CATEGORY = 'LEA' and (Code='PATE' or LEAVE_TYPE='PATE' or MAPCODE='PATE'  ) ) ";
            }
            else
            {
                LeaveCodeTypeParam = " ( Select Code From Code where CATEGORY = 'LEA' and (Code='SPATE' or LEAVE_TYPE='SHAR' or MAPCODE='SPATE') ) ";
            }

            param.Add("LeaveCodeType", LeaveCodeTypeParam);
            // PeriodParam is never assigned in this class, so Period is always sent as an empty
            // string.
            param.Add("Period", PeriodParam);
            param.Add("LoginPeriod", LoginSession.Period);
            param.Add("Start", FromDateParam);
            param.Add("End", ToDateParam);
            param.Add("COMPANYCODE", sCompany);
            // The session query text, the global user query and the wage-hiding text are joined
            // into one string.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("SortBy", SortParam);

            IReportBAL reportBAL = new ReportBALClient();
            AccessTokenDB token = GetAccessTokenDB();

           // Reports the company name and page count through out parameters into the page fields
           // used by CreateReport.
           return reportBAL.GetForClaimableLeaveByDate(out companyName, out page, param, token, ddlLeave.SelectedValue);
            
        }

        /// <summary>
        /// Every leave type uses this single template path, relative to the page, which
        /// WriteToExcel rewrites in place.
        /// </summary>
        private string GetGenerateFilename()
        {
                return "../ReportFlex/Template/ChildcareLeaveReport.xls";
        }

        /// <summary>
        /// Uses Aspose.Cells to write FlexCel field tags into column D of the template's first
        /// sheet, blanks the fields that do not apply to the leave type, and saves the file back to
        /// the same path.
        /// </summary>
        private void WriteToExcel(string sFullPathName, string LeaveType)
        {
             
            string path = sFullPathName;

            //Open an Excel file
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            workbook.Open(path);

            //Worksheet collectio
            Aspose.Cells.Worksheets worksheets = workbook.Worksheets;

            //Get the first worksheet (You can also get any other worksheet by its number or name)
            Aspose.Cells.Worksheet worksheet = worksheets[0];

            //Access the cells of worksheet
            Aspose.Cells.Cells cells = worksheet.Cells;

            // All ten tag cells are written first on every call, so blanks saved by an earlier
            // request for another leave type do not carry over. Indexes are zero-based, so
            // cells[7, 3] is cell D8.
            cells[7, 3].PutValue("<#EMPLOYEE.Designation>", true);
            cells[8, 3].PutValue("<#EMPLOYEE.HIRED_DATE>", true);
            cells[10, 3].PutValue("<#EMPLOYEE.SPOUSENAME>", true);
            cells[11, 3].PutValue("<#EMPLOYEE.SPOUSENRIC>", true);
            cells[13, 3].PutValue("<#EMPLOYEE.CHILDNAME>", true);
            cells[14, 3].PutValue("<#EMPLOYEE.CHILDBIRTHCERT>", true);
            cells[15, 3].PutValue("<#EMPLOYEE.CHILDDOB>", true);
            cells[16, 3].PutValue("<#EMPLOYEE.CHILDAGE>", true);
            cells[17, 3].PutValue("<#EMPLOYEE.CHILDNAT>", true);
            cells[18, 3].PutValue("<#EMPLOYEE.CHILDADODATE>", true);

            // Childcare types drop the spouse name, the spouse NRIC and the adoption date.
            if (LeaveType == "CHILDLVE" || LeaveType == "ECHILD")
            {
                cells[10, 3].PutValue("");
                cells[11, 3].PutValue("");
                cells[18, 3].PutValue("");
            } 
            else if (LeaveType == "EMATE")
            {
                cells[7, 3].PutValue("");
                cells[8, 3].PutValue("");

                cells[10, 3].PutValue("");
                cells[11, 3].PutValue("");
                cells[13, 3].PutValue("");
                cells[14, 3].PutValue("");
                cells[15, 3].PutValue("");
                cells[16, 3].PutValue("");
                cells[18, 3].PutValue("");
            }
            else
            {
                cells[7, 3].PutValue("");
                cells[8, 3].PutValue("");
            }
                
            //Save the excel file
            workbook.Save(path);
        }

        #endregion
    }
}
