/*
 * Exports an FTE or headcount report for the login year as an .xlsx download built from a fixed
 * FlexCel template. Page_Load rebuilds the query filter on every request. On first load only, it
 * fills the employee range lists and the department and category multi-select lists. The export
 * button calls GetValue to copy the form choices into reportUtil, then ExportReport, which loads
 * data through the report service, sets header values and sends the workbook in the same request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Text;

using FlexCel.XlsAdapter;
using FlexCel.Report;

using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.AddOn;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.ReportService;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class FTEAndHeadCount_Report : EPayrollBasePage
    {

        #region Declare Variables

        /// <summary>
        /// These fields are rebuilt on every request. GetValue sets reportUtil before LoadData uses
        /// it.
        /// </summary>
        AccessToken accesstoken;
        Query query;
        Code code = new Code();
        Period period;
        ReportUtility reportUtil;
        CodeBALClient codeBAL;

        #endregion


        #region Page Load

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            query = new Query();

            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = EMSGlobal.UserQuery();
            // The wage filter here comes from ReportEngine.HideWage rather than from the session
            // token.
            query.WQuery = ReportEngine.HideWage();

            period = new Period();
            period.Value = LoginSession.Period;

            // Copies the login period into a hidden field so the value is sent to the client page.
            LoginPeriod.Value = LoginSession.Period;

            // The lists are bound once; postbacks keep the selections through view state.
            if (!Page.IsPostBack)
            {
                empddlDatabinding();
                BindDDLDepartment();
                BindCategory();
            }
        }
 
        #endregion

        #region DDL Binding

        /// <summary>
        /// The rows are sorted by employee number before the lists are filled; the first column
        /// is renamed so it can be read as "EMP_NO".
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal emsGlobal = new EMSGlobal();

            reportUtil = new ReportUtility();
            Query pub_query = new Query();

             // Builds a separate query that includes the login period, instead of using the query
             // field from Page_Load.
             pub_query.UQuery = ReportEngine.UQuery();
             pub_query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
             pub_query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
             pub_query.Period = LoginSession.Period;
            reportUtil.YEAR = LoginSession.Year;

            EmployeeBALClient empBAL = new EmployeeBALClient();
            AccessToken accesstoken = GetAccessToken();

            DataTable dtEmp = new DataTable();
            dtEmp = empBAL.LoadEmployeeByYear(pub_query, reportUtil, accesstoken).Tables[0];

            if (dtEmp.Rows.Count > 0)
            {
                // The first column is taken as the employee number whatever name the service gave
                // it.
                dtEmp.Columns[0].ColumnName = "EMP_NO";
                dtEmp.DefaultView.Sort = dtEmp.Columns[0].ColumnName + " ASC";
                // ToTable copies the rows in the view's sort order, so the loop reads them
                // ascending.
                dtEmp = dtEmp.DefaultView.ToTable();

                List<ListItem> colEmpFrom = new List<ListItem>();
                List<ListItem> ColEmpTo = new List<ListItem>();

                foreach (DataRow dr in dtEmp.Rows)
                {
                    // Each list gets its own ListItem objects, so a selection in one list does not
                    // mark the same item in the other.
                    colEmpFrom.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    ColEmpTo.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmp.Items.Clear();
                ddlToEmp.Items.Clear();

                ddlFromEmp.Items.AddRange(colEmpFrom.ToArray());
                ddlToEmp.Items.AddRange(ColEmpTo.ToArray());

                // The From list is also kept in session under "PayrollEmployeeList".
                if (colEmpFrom.Count > 0)
                    Session["PayrollEmployeeList"] = colEmpFrom;
            }

            // With items, the range defaults to the first through the last employee. Without
            // items, each list gets one blank entry.
            if (ddlFromEmp.Items.Count > 0)
            {
                ddlFromEmp.SelectedIndex = 0;
                ddlToEmp.SelectedIndex = ddlToEmp.Items.Count - 1;
            }
            else
            {
                ddlFromEmp.Items.Insert(0, new ListItem("", ""));
                ddlToEmp.Items.Insert(0, new ListItem("", ""));
            }
        }


        /// <summary>
        /// Binds department codes (category "DEP") to the multi-select list, showing DESC and using
        /// CODE as the value. OpenDB and CloseDB wrap the call, and IsActive is passed as -1.
        /// </summary>
        protected void BindDDLDepartment()
        {
            OpenDB();

            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeBALClient();

            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            CloseDB();
        }

 
        /// <summary>
        /// Binds category codes ("CAT") the same way as departments, but without opening a
        /// connection around the call.
        /// </summary>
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
 
        #endregion

        #region Event Handler

        /// <summary>
        /// Opens its own connection and reads COMPANY from the first profile row, trimmed. Returns
        /// "" if the table cannot be opened.
        /// </summary>
        private string GetCompanyName()
        {
            OpenDB();

            string strcomapnyname = string.Empty;
            CompanynameAdapter adapter = new CompanynameAdapter();
            bool b = adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!b) return "";

            DataRow r = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strcomapnyname = r["COMPANY"].ToString().Trim();

            CloseDB();

            return strcomapnyname;
        }
  
        /// <summary>
        /// Runs before every export and builds a new reportUtil from the form.
        /// </summary>
        private void GetValue()
        {
            reportUtil = new ReportUtility();

            // An empty multi-select counts as all items: every box is checked before Value is
            // read.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);

            reportUtil.EmpFrom = ddlFromEmp.SelectedValue;
            reportUtil.EmpTo = ddlToEmp.SelectedValue;
            // Doubles single quotes and turns each comma into "','". For example, "D1,D2" becomes
            // "D1','D2" and "O'K" becomes "O''K", ready to sit inside outer quotes as a list.
            reportUtil.DEPFROMTO = mtsddlDepartment.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.CATFROMTO = mtsddlCategory.Value.Replace("'", "''").Replace(",", "','");
            reportUtil.ReportType = rdoReportType.SelectedValue;
            reportUtil.OrderBy = rdoReportSort.SelectedValue;
            reportUtil.YEAR =  LoginSession.Year;
        }


        /// <summary>
        /// Opens the template, loads data, and fills and sends the workbook when the data set is
        /// not null. It shows a warning when the data set is null and an error when the template
        /// path is empty.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {

            XlsFile excelfile = new XlsFile(true);
            string xmlTemplatePath = "";

            #region Reference Template

            xmlTemplatePath = "../upload/reportflex/FTEAndHeadcountReport.xls";

            #endregion


            // The file name depends on the report type and the current date.
            string output_file_name = GetOutFile_Name(rdoReportType.SelectedValue);
            DataSet rptdata = new DataSet();
            rptdata = LoadData();

            if (!string.IsNullOrEmpty(xmlTemplatePath))
            {

                excelfile.Open(MapPath(xmlTemplatePath));

                using (FlexCelReport r = new FlexCelReport())
                {


                    if (rptdata != null)
                    {
                        // A missing or empty "Result" table only raises a message; the report is
                        // still run and sent.
                        if (rptdata.Tables["Result"] == null || rptdata.Tables["Result"].Rows.Count == 0)
                            MsgBoxPayroll(this, EPayrollBasePage.MessageIcon.Error, "No data generated.");

                        r.AddTable(rptdata);

                        r.SetValue("CompanyName", GetCompanyName());
                        r.SetValue("Year", LoginSession.Year);
                        r.SetValue("Days", DateTime.Now.Day.ToString());
                        r.SetValue("Months", DateTime.Now.Month.ToString());
                        r.SetValue("Years", DateTime.Now.Year.ToString());
                        r.SetValue("Time", DateTime.Now.ToLongTimeString());
                        r.SetValue("UserId", EPayrollSession.sUserId);

                        // QuerySelection falls back to "ALL" when the session holds no value.
                        r.SetValue("QuerySelection", Session["QuerySelection"] == null ? "ALL" : Session["QuerySelection"].ToString().Trim());
                        // Type "F" prints as FTE, and any other value prints as HEADCOUNT.
                        r.SetValue("ReportType", rdoReportType.SelectedValue == "F" ? "FTE" : "HEADCOUNT");
                        r.SetValue("FromEMP", ddlFromEmp.SelectedValue);
                        r.SetValue("ToEMP", ddlToEmp.SelectedValue);

   

                        r.Run(excelfile);

                        using (MemoryStream ms = new MemoryStream())
                        {
                            // Saved as xlsx whatever the template format, to match the .xlsx
                            // extension in the header.
                            excelfile.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + output_file_name + ".xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            // Sends a cookie named fileDownloadToken with the file, carrying the
                            // value of the hidden TokenValue field.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            HttpContext.Current.Response.Flush();
                            // SuppressContent and CompleteRequest end the response after the file
                            // without the thread abort that Response.End raises, so no page markup
                            // is added after the file.
                            HttpContext.Current.Response.SuppressContent = true;
                            HttpContext.Current.ApplicationInstance.CompleteRequest();
                        }


                    }//end null
                    else
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No data found.");
                }
            }
            else
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!");
            }
        }


        /// <summary>
        /// Builds "FTE_" for type "F" (or "HC_" for any other type), then the year, month and day.
        /// Month and day are padded to two digits, so month 3 becomes "03".
        /// </summary>
        private string GetOutFile_Name(string type)
        {
            string sname = string.Empty;

            string month = DateTime.Now.Month.ToString().Length > 1 ? DateTime.Now.Month.ToString() : "0" + DateTime.Now.Month.ToString();
            string day = DateTime.Now.Day.ToString().Length > 1 ? DateTime.Now.Day.ToString() : "0" + DateTime.Now.Day.ToString();

            if (type == "F")
                sname = "FTE_" + DateTime.Now.Year.ToString()
                        + month + day;
            else
                sname = "HC_" + DateTime.Now.Year.ToString()
                        + month + day;

            return sname;
        }
         

        /// <summary>
        /// Passes the reportUtil from GetValue and the query from Page_Load to the report service.
        /// </summary>
        private DataSet LoadData()
        {
            ReportBALClient balClient = new ReportBALClient();

            return balClient.LoadFTEAndHeadCount(reportUtil, query, accesstoken);

        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            ExportReport(ReportFormat.Excel);
        }
         
        #endregion


    }
}
