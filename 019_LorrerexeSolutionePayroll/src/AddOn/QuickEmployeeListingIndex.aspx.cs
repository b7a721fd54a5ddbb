/*
 * Serves a page that exports a listing of selected employees as an Excel or PDF download. On first
 * load it fills an employee multi-select and an order-by list from the employee services. On
 * export, the button handler first turns away users whose session marks wages as hidden. Otherwise
 * GetValue captures the selection and sort label, LoadData fetches the employees' rows by number,
 * CreateReport fills a FlexCel template, and ExportReport streams the result. These steps pass
 * state through instance fields, so within one request they must run in that order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpServService;

using Lorrerex.eSolution.Class;

using System.IO;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;

using Lorrerex.eSolution.ePayroll.CompanyService;


namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class QuickEmployeeListingIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Report Format

        /// <summary>
        /// Chooses the output branch in ExportReport: PDF has its own branch, while Excel and any
        /// other value fall to the .xlsx branch.
        /// </summary>
        public enum ReportFormat : int
        {
            Excel = 1,
            PDF = 2
        }

        #endregion

        /// <summary>
        /// Display text of the chosen sort option, set by GetValue and printed in the report's
        /// SortBy value; it stays empty unless GetValue ran earlier in the same request.
        /// </summary>
        protected string sOrderItem = string.Empty;
        
        /// <summary>
        /// Set by empddlDatabinding on first load and read right after in Page_Load to enable or
        /// disable both export buttons. A new page object is made for each request, so this is
        /// false again on postback.
        /// </summary>
        private Boolean IsRecord = false;
        private EmpServService.EmpServBALClient empServBAL;
        private Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmsGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
        /// <summary>
        /// Service clients are created inside the methods that use them rather than here;
        /// employeeBAL is null until empddlDatabinding or LoadData assigns it.
        /// </summary>
        private EmployeeService.EmployeeBALClient employeeBAL;
        private CompanyService.CompanyBALClient companyBAL;

        protected void Page_Load(object sender, EventArgs e)
        {
            
            // The lists are bound only on the first request, so they are not rebound, and not
            // reset, on postback.
            if (!Page.IsPostBack)
            {
                empddlDatabinding();

                if (!IsRecord)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No employee record.", false, null);
                    btnExportPDF.Enabled = false;
                    btnExportExcel.Enabled = false;
                }
                else
                {
                    btnExportPDF.Enabled = true;
                    btnExportExcel.Enabled = true;
                }
                // Must follow empddlDatabinding, which creates the employeeBAL client this call
                // uses.
                ddlorderbybinding();
                
            }
        }

        private void ddlorderbybinding()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessToken ac = GetAccessToken();
            ddlOrderBy.DataSource = employeeBAL.LoadQuickEmpOrderType(ac);
            ddlOrderBy.DataBind();
        }

        private void empddlDatabinding()
        {

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal emsglobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            Query qry = new Query();

            // Maps the company filter to the EMPSERV.COMPANY column for this employee query;
            // LoadData maps the same filter to E.COMPANY instead.
            qry.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            
            qry.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            qry.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            qry.Period = LoginSession.Period.ToString().Trim();
            employeeBAL = new EmployeeService.EmployeeBALClient();
            empServBAL = new EmpServService.EmpServBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessToken ac = GetAccessToken();

            DataTable dt = new DataTable();

            dt = empServBAL.LoadEmployeeForDropdownList(qry, ac).ToTable();

            if (dt.Rows.Count > 0)
            {
                // Renames the first two returned columns to EMP_NO and EMP_NAME so the code below
                // and the bound control can use those names, whatever names the service returned.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                // Adds a computed Show column that joins number and name; for example, EMP_NO A001
                // and EMP_NAME B give A001-B.
                var result = dt.Columns.Add();
                result.ColumnName = "Show";
                result.Expression = dt.Columns[0].ColumnName + " + '-' + " + dt.Columns[1].ColumnName;

                mtsddlEmployee.DataBind(dt);
                // Only a non-empty result enables the export buttons.
                IsRecord = true;
            }
            else IsRecord = false;
        }

        protected void GetValue()
        {
            
            // With nothing chosen, the control's check-all routine runs before LoadData reads
            // mtsddlEmployee.Value.
            if (mtsddlEmployee.Value.Trim() == "") {
                mtsddlEmployee.ClickOnCheckAll(true);
            }

            // Keeps the visible text of the sort option for the report header; CreateReport sorts
            // by the SelectedValue instead.
            sOrderItem = ddlOrderBy.SelectedItem.Text;
        }

        private FlexCel.Core.ExcelFile CreateReport(DataSet dataSet)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                // A relative path, resolved against this page's folder by Page.MapPath.
                string sTemplatePath = "../upload/reportflex/QuickEmployeeList.template.xls";
                if (!String.IsNullOrEmpty(sTemplatePath))
                {
                    xls.Open(Page.MapPath(sTemplatePath));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // The company name for the CompanyName value is looked up from the
                            // session's company code.
                            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                            Lorrerex.eSolution.ePayroll.BO.Company companyBO = new Lorrerex.eSolution.ePayroll.BO.Company();
                            companyBO.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
                            Lorrerex.eSolution.ePayroll.BO.AccessToken ac = GetAccessToken();

                            // Department and company sorts add EMP_NO as a tiebreaker, so
                            // SelectedValue DEPARTMENT yields the sort DEPARTMENT,EMP_NO  ASC, and
                            // any other value sorts on that column alone. The value must name a
                            // column of the returned table or setting Sort throws, and the catch
                            // below reports that.
                            if(ddlOrderBy.SelectedValue == "DEPARTMENT" || ddlOrderBy.SelectedValue == "COMPANY")
                                dataSet.Tables[0].DefaultView.Sort = ddlOrderBy.SelectedValue + ",EMP_NO  ASC";
                            else
                                dataSet.Tables[0].DefaultView.Sort = ddlOrderBy.SelectedValue + " ASC";
                            // The table is renamed TBLEMPLIST and passed as its sorted
                            // DefaultView, so the report rows follow the order just set.
                            dataSet.Tables[0].TableName = "TBLEMPLIST";
                            fr.AddTable(dataSet.Tables[0].TableName, dataSet.Tables[0].DefaultView);
                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(companyBO, ac));
                            // The date and time parts come from the server clock at the moment of
                            // export.
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString());
                            fr.SetValue("SortBy", sOrderItem);
                            // Run fills the opened template in place, so the same XlsFile object
                            // is returned.
                            fr.Run(xls);
                            return xls;

                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "No data.", false, null);
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!", false, null);
                    return null;
                }

            }
            catch (Exception e)
            {
                // Out-of-memory is detected by searching the message text for the type name. In
                // both branches the error is shown to the user and null is returned, which
                // ExportReport treats as nothing to send.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, e.Message, false, null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Fetches one row set for the employees picked in mtsddlEmployee, with query filters taken
        /// from the session and the login period.
        /// </summary>
        private DataSet LoadData()
        {
            DataSet dataSet = new DataSet();           
            employeeBAL = new EmployeeService.EmployeeBALClient();
            
            Query Qry = new Query();
            // Here the company filter maps to E.COMPANY, unlike the EMPSERV.COMPANY mapping used
            // for the drop-down list.
            Qry.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANYCODE", "E.COMPANY" } });
            Qry.WageQuery = ((EPayrollToken)Page.Session["EPayrollToken"]).SIsWageHIde;
            Qry.WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            Qry.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            Lorrerex.eSolution.ePayroll.BO.Period p = new Period();
            p.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            Lorrerex.eSolution.ePayroll.BO.AccessToken ac = GetAccessToken();
            string Empno = mtsddlEmployee.Value; 
            // The control's value is a comma-separated list of employee numbers; each piece is
            // trimmed and wrapped in a Category, so 'A001, A002' gives codes A001 and A002. An
            // empty value still yields one Category with an empty code.
            string[] sEmpno = Empno.Split(new Char[] { ',' });
            List<Category> Employees = new List<Category>();
            
            for (int i = 0; i < sEmpno.Length; i++)
            {
                Employees.Add(new Category());
                Employees[Employees.Count - 1].Code = sEmpno[i].ToString().Trim();
            }
            
            dataSet = employeeBAL.LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(Employees, Qry, p, ac);

            return dataSet;
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // Users whose token has SIsWageHIde set to Y get a warning and no export; the PDF
            // handler repeats this check.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have Access to view.\\nDue to Hide Wage=YES", false, null);
            }
            else
            {
                // GetValue must run first, since it sets the selection and sOrderItem that the
                // export reads.
                GetValue();
                ExportReport(ReportFormat.Excel);
            }
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have Access to view.\\nDue to Hide Wage=YES", false, null);
            }
            else
            {
                GetValue();
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Builds the report and, if CreateReport returned a workbook, writes it to the response as
        /// a file download. On null nothing is written, and the page renders with whatever message
        /// was queued.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            DataSet dataSet = new DataSet();
            FlexCel.Core.ExcelFile xls = null;

            
            dataSet = LoadData();
            xls = CreateReport(dataSet);

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Standard PDF fonts are replaced, and only sheet 1 is exported,
                                // since FlexCel numbers sheets from 1.
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                // Clears anything already buffered so only the file bytes go out;
                                // the cookie below carries the hidden TokenValue field's value
                                // back with the file.
                                Response.Clear();

                                //user token
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                // Marks the body as an attachment with a fixed file name and an
                                // exact Content-Length taken from the stream.
                                Response.AddHeader("Content-Disposition", "attachment; filename=QuickEmployeeListing.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End ends the request here, so the page does not render
                                // after the file.
                                Response.End();
                            }
                            break;

                        default:
                            // This default branch serves Excel: rows are autofitted with a factor
                            // of 1 before the workbook is saved in .xlsx format.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();

                            //user token 
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.AddHeader("Content-Disposition", "attachment; filename=QuickEmployeeListing.xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }

            }
        }

    }
}
