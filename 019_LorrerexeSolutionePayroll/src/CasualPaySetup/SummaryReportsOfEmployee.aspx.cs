/*
 * Produces a casual-pay summary per employee for a range of employees and periods and a set of pay
 * cycles, sent as a PDF or Excel download. First load binds the employee and period lists for the
 * login year and defaults both period lists to the session period. It also ticks the cycle boxes
 * that match the login cycle. Each export runs ExportReport, which calls CreateReport, which calls
 * LoadData. LoadData builds a Casual search, fetches the rows and sorts them. CreateReport then
 * fills one template with header values and column totals. LoadData must run before the Period and
 * Cycle header values are set, because it fills speriod and scycle.
 */
#region Global Import
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using FlexCel.Render;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data;
using System.Web;
using Lorrerex.eSolution.Adapter;
#endregion

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    /// <summary>
    /// Summary description for SummaryReportsofEmployee.
    /// </summary>
    public partial class SummaryReportsOfEmployee : EPayrollBasePage
    {
        #region [Fields]
        private BO.AccessToken accesstoken;
        /// <summary>
        /// Holds the period-range filter text that LoadData sends to the service, reused as the
        /// Period header. The page object is rebuilt on every request, so this is empty until
        /// LoadData runs in the same request.
        /// </summary>
        private string speriod = "";
        /// <summary>
        /// Set to the login cycle on first load and to GetCycle's joined list during a
        /// selected-cycle export. CreateReport prints it as the Cycle header. On a full-month
        /// export GetCycle is never called, so the field keeps its initial empty string.
        /// </summary>
        private string scycle = "";
        private EmployeeStatusCount empcount = new EmployeeStatusCount();
        #endregion

        #region [Constructors]

        #endregion

        #region [Properties]

        #endregion

        #region [Methods]
        /// <summary>
        /// Runs on every request. Binding and the default cycle ticks happen only on first load, so
        /// the user's employee, period and cycle choices survive the export postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            HtmlAnchor ha = (HtmlAnchor)Master.FindControl("menu_sum");
            ha.Attributes.Add("class", "nav-link active");
            if (!IsPostBack)
            {
                scycle = LoginSession.Cycle;
                BindData();
                CheckBoxList_AutoSelect();
            }
            JqueryConfirmDialog(43 + 42);
        }

        private void BindData()
        {
            this.EmployeeDataBind();
            PeriodDataBind();
        }

        /// <summary>
        /// Method to bind from and to employee dropdownlist
        /// </summary>
        protected void EmployeeDataBind()
        {
            try
            {
                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient empbal = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                BO.Query employeequery = new Lorrerex.eSolution.ePayroll.BO.Query();
                BO.Period period = new Lorrerex.eSolution.ePayroll.BO.Period();
                employeequery.XQuery = EPayrollSession.XQuery;
                employeequery.UQuery = EMSGlobal.UserQuery();
                period.Year = LoginSession.Year;
                // Employees for the login year, filtered by the session XQuery and the user query.
                DataTable dt = empbal.LoadEmployeeForDropdownDataSet(employeequery, period, accesstoken).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each display name gets the employee number appended in place, so name
                        // "A" with number "1001" becomes "A [1001]". The same edited table then
                        // feeds both lists.
                        dt.Rows[i]["EMP_NAME"] = dt.Rows[i]["EMP_NAME"].ToString() + " [" + dt.Rows[i]["EMP_NO"].ToString() + "]";
                    }
                }
                ddlFromEmployee.DataSource = dt;
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dt;
                ddlToEmployee.DataBind();
                // The From list keeps its first item and the To list moves to its last item, so
                // the default range spans the whole list in the order the service returned it.
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Method to bind from and to Period dropdownlist
        /// </summary>
        protected void PeriodDataBind()
        {
            try
            {
                DataSet ds = new DataSet();
                Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient periodbal = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
                Lorrerex.eSolution.ePayroll.BO.Period period = new Lorrerex.eSolution.ePayroll.BO.Period();
                period.Year = LoginSession.Year;
                // Both lists default to the session period, so the first range covers a single
                // period. Setting a SelectedValue that is not in the list throws, and the catch
                // shows that error.
                ds = periodbal.BindDDLPeriod(period, accesstoken);
                ddlPeriodFrom.DataSource = ds.Tables[0];
                ddlPeriodFrom.DataBind();

                ddlPeriodTo.DataSource = ds.Tables[0];
                ddlPeriodTo.DataBind();

                ddlPeriodFrom.SelectedValue = LoginSession.Period;
                ddlPeriodTo.SelectedValue = LoginSession.Period;
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Export the report as Excel and send it to user
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
            // After a successful download, Response.End in ExportReport stops the request, so this
            // loop runs only when ExportReport returns normally, that is after "Data not found.".
            // In that case full month ticks every box in both cycle lists.
            if (ckbFullMonth.Checked == true)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Export the report as PDF and send it to user
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
            if (ckbFullMonth.Checked == true)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Returns the company name
        /// </summary>
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companybal = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            BO.Company bocompany = new BO.Company();
            bocompany.Code = EPayrollSession.sCompanyCode;
            return companybal.LoadNamebyCode(bocompany, accesstoken);
        }


        /// <summary>
        /// Returns the selected cycles joined for the query
        /// </summary>
        /// <returns>The selected cycle values</returns>
        private string GetCycle()
        {
            // Joins the ticked values of both lists with "','". For example, ticked "E" and "1"
            // build "E','1','", and trimming the last three characters leaves "E','1". LoadData
            // adds the outer quotes to give "'E','1'". With nothing ticked the result is "", which
            // LoadData sends as "''".
            string result = string.Empty;
            #region "Get Cycle 1 To Get Date"
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    result = result + ckbCycle1.Items[i].Value.ToString() + "','";

                }
            }
            #endregion
            #region "Get Cycle 2 To Get Date"
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {

                    result = result + ckbCycle2.Items[i].Value.ToString() + "','";
                }

            }
            #endregion
            if (result.Length != 0)
            {
                result = result.Substring(0, result.Length - 3);
            }
            // Also stores the list in scycle, which CreateReport prints as the Cycle header.
            scycle = result;
            return result;
        }

        /// <summary>
        /// CheckBoxList Auto Select (Default)
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // Ticks any item in either list whose value equals the trimmed cycle of the session
            // LoginToken. Items that do not match are left as they are.
            string ss = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == ss) ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == ss) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Follows the same flow as the cost centre page: a null workbook gives "Data not found.",
        /// and either format is written whole to the response and then Response.End is called.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                excelFile.ActiveSheet = 1;
                                pdf.Workbook = excelFile;
                                // This report is always portrait A4, whatever the selections.
                                pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);

                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;

                                // Download the output, prompting a download window.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=SummaryReportEmployee.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            excelFile.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=SummaryReportEmployee.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data not found.");
            }

        }
        #endregion

        #region [Sub Routine]

        /// <summary>
        /// Call LoadData for Summary Report of Employee
        /// </summary>
        /// <returns></returns>
        protected DataSet LoadData()
        {
            DataTable dt = new DataTable();
            CasualAllowanceBALClient casualallowancebal = new CasualAllowanceBALClient();
            DataSet ds = new DataSet();
            Casual casualsearch = new Casual();

            casualsearch.EMPCODE = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            casualsearch.PERIOD = EMSGlobal.SetFromToQuery(ddlPeriodFrom, ddlPeriodTo);
            if (ckbFullMonth.Checked == true)
            {
                // Full month sends this fixed list of nine cycle codes and ignores the cycle
                // boxes.
                casualsearch.CYCLE = "'E','M','S','B','1','2','3','4','5'";  // for full Month
            }
            else
            {
                // Wraps GetCycle's output in the outer quotes the joined list still lacks.
                casualsearch.CYCLE = "'" + GetCycle() + "'";  // for selected cycle
            }
            speriod = casualsearch.PERIOD;
            ds = casualallowancebal.GetDataForSummaryReportOfEmployee(casualsearch, accesstoken);
            // The view is sorted by the chosen column, and ToTable copies its rows in that order.
            // The sorted copy then takes the place of the service's first table.
            var result = ds.Tables[0].DefaultView;
            if (ddlSortBy.SelectedValue == "EMPNAME")
                result.Sort = "EMPNAME ASC";
            else
                result.Sort = "EMPCODE ASC";
            dt = result.ToTable();
            // Renamed so the template can find it: FlexCelReport.AddTable registers tables by
            // TableName. When the service returns one table, the sorted copy becomes Tables[0],
            // which CreateReport reads.
            dt.TableName = "dt_Summary_Report";
            ds.Tables.RemoveAt(0);
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// This function will generate the employee summary document
        /// </summary>
        /// <returns>An Excel file with the employee summary format</returns>
        private ExcelFile CreateReport()
        {
            try
            {
                string filepath = "";
                XlsFile xls = new XlsFile(true);

                // A single fixed template is used for every selection on this page.
                filepath = "../Upload/Template/SummaryReportsOfEmployee.xls";

                if (!string.IsNullOrEmpty(filepath))
                {
                    xls.Open(MapPath(filepath));

                    using (FlexCelReport flxrpt = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        // Zero rows returns null, which ExportReport reports as "Data not found.".
                        if (ds != null && ds.Tables[0].Rows.Count > 0)
                        {
                            flxrpt.AddTable(ds);

                            flxrpt.SetValue("CompanyName", GetCompanyName());
                            flxrpt.SetValue("UserID", EPayrollSession.sUserId);
                            flxrpt.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));
                            flxrpt.SetValue("Period", speriod);
                            flxrpt.SetValue("Cycle", scycle);
                            // An empty session XQuery prints "ALL" as the Query header, and any
                            // other value prints the session QueryCode.
                            if (EPayrollSession.XQuery == "")
                            {
                                flxrpt.SetValue("Query", "ALL");
                            }
                            else
                            {
                                flxrpt.SetValue("Query", EPayrollSession.QueryCode);
                            }
                            flxrpt.SetValue("FromEmp", ddlFromEmployee.SelectedValue);
                            flxrpt.SetValue("ToEmp", ddlToEmployee.SelectedValue);
                            // The totals are summed over every row of the sorted table, so the
                            // HOUR, AMOUNT, CPF and SDF columns must exist in the service result
                            // or Compute throws.
                            flxrpt.SetValue("total_hour", ds.Tables[0].Compute("SUM(HOUR)", ""));
                            flxrpt.SetValue("total_amount", ds.Tables[0].Compute("SUM(AMOUNT)", ""));
                            flxrpt.SetValue("total_cpf", ds.Tables[0].Compute("SUM(CPF)", ""));
                            flxrpt.SetValue("total_sdf", ds.Tables[0].Compute("SUM(SDF)", ""));

                        }
                        else
                        {
                            return null;
                        }
                        flxrpt.Run(xls);

                        return xls;
                    }

                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data not found.");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Uses the same message-text check, GC.Collect and null return as the cost centre
                // page. ExportReport then also shows "Data not found.".
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }
        /// <summary>
        /// Only used to choose the branch in ExportReport.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 }
        #endregion
    }
}
