/*
 * Builds a leave balance summary spreadsheet from the employee, department and cost-centre ranges
 * chosen on the page, fills a FlexCel template with it and sends the result to the browser. On
 * first load the page fills the range drop-downs from services and DbConn. On export, LoadData
 * reads the form into shared fields and a parameter dictionary, and the adapter fills DbConn's
 * data set. CreateReport then picks a template by the number of grouping keys and runs the report.
 * A setup parameter chooses between a direct download and an asynchronous path, where the
 * progress-bar task writes the file to a per-company temp folder and leaves its path or an error
 * message in session under the user id, and a hidden button later streams and deletes that file.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class LeaveBalanceSummaryReport : EPayrollBasePage
    {
        /// <summary>
        /// Adapter that runs the report query and fills DbConn.dbDataSet, from which LoadData
        /// returns the data.
        /// </summary>
        LeaveBalanceSummaryAdapter adpLBSReport = new LeaveBalanceSummaryAdapter();

        /// <summary>
        /// Cache for the "rpt_status_polling" setup value; null means it has not been read yet for
        /// this page instance, so the lookup runs at most once per request.
        /// </summary>
        private bool? isRptStatusPooling = null;

        /// <summary>
        /// Progress task arguments, held only while ProgressBar1_RunTask runs so UpdateProgressBar
        /// can report progress; UpdateProgressBar relies on this being set whenever polling is on.
        /// </summary>
        protected EO.Web.ProgressTaskEventArgs eo;

        /// <summary>
        /// Used here only by GetRptStatusPooling to read the setup parameter.
        /// </summary>
        private Core.BaseAdapter Base_Obj = new Core.BaseAdapter(); //Base_Obj

        Company company;
        AccessToken accessToken;
        Query query;

        /// <summary>
        /// Grouping and ordering keys written by LoadData and read later by GetGenerateFilename, so
        /// LoadData must run before the template is chosen.
        /// </summary>
        private string orderBy = string.Empty;
        private string groupBy1 = string.Empty;
        private string groupBy2 = string.Empty;

        private string reportType = string.Empty;

        /// <summary>
        /// Option flags copied from the check boxes by LoadData; CreateReport passes the two print
        /// flags into the template.
        /// </summary>
        private bool isIncludedTerminatedStaff = false;
        private bool isPrintGrandTotal = false;
        private bool isPrintSubtotal = false;

        private User user = new User();

        /// <summary>
        /// Output format for GenerateReportToFolder; PDF takes the implicit value 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The token is fetched on every request, before any binding, because BindDepartment
            // and GetCompanyName pass this field to the services.
            accessToken = GetAccessToken();

            this.user = new User();
            this.user.UserID = EPayrollSession.sUserId;

            // With polling on, only the asynchronous export button is visible; otherwise only the
            // direct download button is.
            if (GetRptStatusPooling())
            {
                this.btnExportToExcel_Async.Visible = true;
                this.btnExportToExcel.Visible = false;
            }
            else
            {
                this.btnExportToExcel_Async.Visible = false;
                this.btnExportToExcel.Visible = true;
            }

            // The drop-downs are bound only on the first request and keep their items through view
            // state on postback; OpenDB and CloseDB bracket the calls because BindCostCentre reads
            // through DbConn.
            if (!Page.IsPostBack)
            {
                OpenDB();
                empddlDatabinding();
                BindDepartment();
                BindCostCentre();
                CloseDB();
            }
        }

        /// <summary>
        /// Fills the From and To employee lists with every employee returned by the service, sorted
        /// by employee number, and selects the full range by default.
        /// </summary>
        private void empddlDatabinding()
        {
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal EMS = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            //Additional
            Query query = new Query();
            // The query carries a column mapping, the session's extra filter and wage setting, and
            // the login period, which the service applies when listing employees.
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.Period = LoginSession.Period;
            // End Additional

            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeClient = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient empservClient = new Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessToken();

            DataTable dt = new DataTable();
            dt = empservClient.LoadEmployeeForDropdownList(query, token).ToTable();

            if (dt.Rows.Count > 0)
            {
                // The first two columns are renamed so the code can address them by name whatever
                // the service called them.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";
                // Sorting the default view and copying it back gives a table in ascending
                // employee-number order; the sort is on text, so "E10" comes before "E2".
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                dt = dt.DefaultView.ToTable();

                List<ListItem> itemsFrom = new List<ListItem>();
                List<ListItem> itemsTo = new List<ListItem>();
                List<ListItem> empNoList = new List<ListItem>();
                List<ListItem> empNoListTo = new List<ListItem>();

                foreach (DataRow row in dt.Rows)
                {
                    // Each entry shows number and name, e.g. a row ("E001 ", "Tan") becomes text
                    // "E001 [Tan]"; the trimmed number alone becomes the value in the loops below.
                    itemsFrom.Add(new ListItem(row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]"));
                    itemsTo.Add(new ListItem(row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]"));
                    empNoList.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    empNoListTo.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();

                for (int i = 0; i < itemsFrom.Count; i++)
                {
                    ListItem item = itemsFrom[i];
                    item.Value = empNoList[i].Text;
                    ddlFromEmployee.Items.Add(item);
                }

                for (int i = 0; i < itemsTo.Count; i++)
                {
                    ListItem item = itemsTo[i];
                    item.Value = empNoListTo[i].Text;
                    ddlToEmployee.Items.Add(item);
                }

                // The list of employee-number items is kept in session for use outside this
                // method.
                if (itemsFrom.Count > 0)
                    Session["PayrollEmployeeList"] = empNoList;
            }

            // From starts at the first item and To at the last, so an untouched form covers every
            // employee; with no employees each list gets one blank item instead.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            } 
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Loads department codes in category "DEP" with IsActive set to -1 and binds them to both
        /// department lists.
        /// </summary>
        protected void BindDepartment()
        {
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeClient;
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            codeClient = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dt = new DataTable();

            code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            dt = codeClient.LoadCodeandDescriptionbyCategoryandIsActive(code, accessToken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // A computed column builds the display text from the first two columns, e.g. code
                // "D01" and description "Finance" give "D01 [Finance]" in code mode and "Finance
                // [D01]" otherwise.
                DataColumn dc = dt.Columns.Add("DESC_CODE");

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    dc.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                    // The sort is set on the default view, which is what a bound DataTable
                    // supplies to the list, so the items appear in this order.
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                }

                ddlDepartmentFrom.DataSource = dt;
                ddlDepartmentFrom.DataTextField = "DESC_CODE";
                // The value comes from a column named CODE, so the service result must contain
                // one.
                ddlDepartmentFrom.DataValueField = "CODE";
                ddlDepartmentFrom.DataBind();

                ddlDepartmentTo.DataSource = dt;
                ddlDepartmentTo.DataTextField = "DESC_CODE";
                ddlDepartmentTo.DataValueField = "CODE";
                ddlDepartmentTo.DataBind();
                ddlDepartmentFrom.SelectedIndex = 0;
                // As with employees, the default selection spans the whole list from first to
                // last.
                ddlDepartmentTo.SelectedIndex = ddlDepartmentFrom.Items.Count - 1;
            }
            else
            {
                ddlDepartmentFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepartmentTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Fills both cost-centre lists from category "CST" through DbConn, then rewrites each
        /// item's text to combine code and description in the order the display setting asks for.
        /// </summary>
        protected void BindCostCentre()
        {
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
            {
                // The two branches differ only in the final argument passed to the fill helper.
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreFrom, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[Code]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreTo, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[Code]");
            }
            else
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreFrom, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[DESC]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreTo, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[DESC]");
            }

            if (ddlCostCentreFrom.Items.Count > 0)
            {
                // The loop indexes the To list by the From list's positions, so both lists must
                // hold the same items in the same order, which filling them with identical
                // arguments gives.
                for (int i = 0; i < ddlCostCentreFrom.Items.Count; i++)
                {
                    if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    {
                        // In code mode, value "C01" with text "Sales" becomes "C01 [Sales]";
                        // otherwise it becomes "Sales [C01]".
                        ddlCostCentreFrom.Items[i].Text = ddlCostCentreFrom.Items[i].Value + " [" + ddlCostCentreFrom.Items[i].Text + "]";
                        ddlCostCentreTo.Items[i].Text = ddlCostCentreTo.Items[i].Value + " [" + ddlCostCentreTo.Items[i].Text + "]";
                    }
                    else
                    {
                        ddlCostCentreFrom.Items[i].Text = ddlCostCentreFrom.Items[i].Text + " [" + ddlCostCentreFrom.Items[i].Value + "]";
                        ddlCostCentreTo.Items[i].Text = ddlCostCentreTo.Items[i].Text + " [" + ddlCostCentreTo.Items[i].Value + "]";
                    }
                }

                ddlCostCentreFrom.SelectedIndex = 0;
                ddlCostCentreTo.SelectedIndex = ddlCostCentreFrom.Items.Count - 1;
            }
            else
            {
                ddlCostCentreFrom.Items.Insert(0, new ListItem("", ""));
                ddlCostCentreTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Looks up the company name for the session's company code, upper-cased, through the
        /// company service; CreateReport prints it in the report.
        /// </summary>
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyClient = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company company = new Lorrerex.eSolution.ePayroll.BO.Company();
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyClient.LoadNamebyCode(company, accessToken);
        }

        /// <summary>
        /// Picks the template by how many grouping keys are set: both gives BY_2, exactly one gives
        /// BY_1, none gives BY_NONE; it reads the fields LoadData fills, so it must be called after
        /// LoadData.
        /// </summary>
        private string GetGenerateFilename()
        {
            string sFilename = string.Empty;

            if (!string.IsNullOrEmpty(groupBy1) && !string.IsNullOrEmpty(groupBy2))
                sFilename = "../Upload/ReportFlex/LeaveBalanceSummaryReport_BY_2.xls";
            else if (!string.IsNullOrEmpty(groupBy1) && string.IsNullOrEmpty(groupBy2))
                sFilename = "../Upload/ReportFlex/LeaveBalanceSummaryReport_BY_1.xls";
            else if (string.IsNullOrEmpty(groupBy1) && !string.IsNullOrEmpty(groupBy2))
                sFilename = "../Upload/ReportFlex/LeaveBalanceSummaryReport_BY_1.xls";
            else
                sFilename = "../Upload/ReportFlex/LeaveBalanceSummaryReport_BY_NONE.xls";

            return sFilename;
        }

        /// <summary>
        /// Reads the form into the shared fields and a parameter dictionary, runs the adapter and
        /// returns the data set it leaves on DbConn; the caller must open the connection first.
        /// </summary>
        private DataSet LoadData()
        {
            orderBy = rdoOrderBy.SelectedValue.ToString().Trim();

            groupBy1 = ddlGroupby1.SelectedValue.ToString().Trim();
            // The drop-down value "COSTCENTRE" is mapped to "COST_CENTRE" before it is passed on.
            if (groupBy1 == "COSTCENTRE")
                groupBy1 = "COST_CENTRE";

            groupBy2 = ddlGroupby2.SelectedValue.ToString().Trim();
            if (groupBy2 == "COSTCENTRE")
                groupBy2 = "COST_CENTRE";

            // A lone second key moves into the first slot, e.g. ("", "DEPARTMENT") becomes
            // ("DEPARTMENT", ""), so a single grouping is always held in groupBy1.
            if (string.IsNullOrEmpty(groupBy1) && !string.IsNullOrEmpty(groupBy2))
            {
                groupBy1 = groupBy2;
                groupBy2 = string.Empty;
            }

            isIncludedTerminatedStaff = this.chkIncludedTerminatedStaff.Checked;
            isPrintGrandTotal = this.chkPrintGrandTotal.Checked;
            isPrintSubtotal = this.chkPrintSubtotal.Checked;

            Dictionary<string, object> myDictionary = new Dictionary<string, object>();
            // Each range is built from the selected From and To items of its pair of drop-downs.
            myDictionary.Add("empList", EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee));
            myDictionary.Add("depList", EMSGlobal.SetFromToQuery(ddlDepartmentFrom, ddlDepartmentTo));
            myDictionary.Add("cstList", EMSGlobal.SetFromToQuery(ddlCostCentreFrom, ddlCostCentreTo));
            myDictionary.Add("sPeriod", LoginSession.Period);

            myDictionary.Add("sGroupBy1", groupBy1);
            myDictionary.Add("sGroupBy2", groupBy2);
            myDictionary.Add("sOrderBy", orderBy);

            myDictionary.Add("isIncludedTerminatedStaff", isIncludedTerminatedStaff);
            myDictionary.Add("isPrintGrandTotal", isPrintGrandTotal);
            myDictionary.Add("isPrintSubtotal", isPrintSubtotal);

            // The adapter receives DbConn by reference and the name "LeaveBalanceSummary", and the
            // result is read from DbConn.dbDataSet rather than from the return value.
            bool bResult = this.adpLBSReport.getData(ref DbConn, false, myDictionary, "LeaveBalanceSummary");

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Loads the data, fills the chosen template and returns the workbook, or shows a warning
        /// and returns null when no rows come back; every caller checks for null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile Result = new XlsFile(true);

            using (FlexCelReport fr = new FlexCelReport())
            {
                // The connection stays open only around LoadData; the template and report steps
                // need no database.
                OpenDB();
                DataSet dsPrint = LoadData();
                CloseDB();

                string reportTemplate = GetGenerateFilename();

                // The template is opened only when rows exist, so an empty result never touches
                // the template file.
                if (dsPrint.Tables["LeaveBalanceSUmmary"].Rows.Count > 0)
                {
                    Result.Open(MapPath(reportTemplate));
                    // Adding the whole data set exposes its tables to the template's named ranges,
                    // and the values below fill the template's tags.
                    fr.AddTable(dsPrint);

                    fr.SetValue("CompanyName", GetCompanyName());
                    fr.SetValue("MonthAndYear", LoginSession.Period);
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.SetValue("PrintGrandTotal", isPrintGrandTotal);
                    fr.SetValue("PrintSubTotal", isPrintSubtotal);
                    // This passes the raw drop-down value, before the COSTCENTRE mapping and the
                    // shift from the second key that LoadData applies.
                    fr.SetValue("GroupBy1", ddlGroupby1.SelectedValue.ToString().Trim());

                    // With no query code and employees "E001 [Tan]" to "E009 [Lee]" this gives
                    // "ALL by E001 [Tan] and E009 [Lee]"; the " and ..." part is left out when the
                    // To text is empty.
                    string sQuery = !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL";
                    sQuery = sQuery + " by " + ddlFromEmployee.SelectedItem.Text + (!string.IsNullOrEmpty(ddlToEmployee.SelectedItem.Text) ? " and " + ddlToEmployee.SelectedItem.Text : "");

                    fr.SetValue("query", sQuery);

                    fr.Run(Result);
                    
                    return Result;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No data generated.", false, null);
                    return null;
                }
            }
        }


        /// <summary>
        /// Direct download path: builds the workbook and streams it to the browser as an .xlsx
        /// attachment, or does nothing more when CreateReport returned null.
        /// </summary>
        public void ExportReport()
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream output = new MemoryStream())
                {
                    // Row heights are fitted to their contents across the whole workbook before
                    // saving.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                    xls.Save(output, TFileFormats.Xlsx);
                    output.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceSummaryReport.xlsx");
                    Response.AddHeader("Content-Length", output.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(output.ToArray());
                    // The cookie sends the hidden TokenValue back with the file, so the page
                    // script can match the download to its request.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the rest of the page from running, so nothing is appended
                    // after the file bytes.
                    Response.End();
                }
            }
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            // This calls the same Excel export as the direct download, so it produces an .xlsx
            // file.
            ExportReport();
        }

        /// <summary>
        /// Asynchronous path: builds the report and writes it to a per-company temp folder, then
        /// leaves either the file path or a message in session under the user id for
        /// btnHiddenLoadReport_Click to read.
        /// </summary>
        public void GenerateReportToFolder(ReportFormat reportFormat)
        {
            #region Generate Report to EXCEL
            try
            {
                ExcelFile xls = null;

                //update progress bar
                UpdateProgressBar(4);

                xls = CreateReport();

                if (xls != null)
                {
                    // Generate GUID
                    string id = System.Guid.NewGuid().ToString();
                    // A new GUID in the name gives each run its own file, so concurrent runs in
                    // one company folder do not overwrite each other; the name always ends in
                    // ".xlsx" whatever the format.
                    string filename = "LeaveBalanceSummaryReport_" + id;

                    string folderPath = Server.MapPath("~/ePayroll/Upload/ReportFlex/TempLeaveBalanceSummaryReport/" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToUpper().ToString().Trim() + "/");
                    filename = filename + ".xlsx";

                    var path = Path.Combine(folderPath, filename);
                    
                    // The company folder is created on first use; any file already at the path is
                    // removed before writing.
                    if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);

                    if (File.Exists(path)) File.Delete(path);

                    using (MemoryStream output = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                {
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        // PDF output uses rotated A4, replaces all fonts and
                                        // exports only the first sheet, since FlexCel numbers
                                        // sheets from 1.
                                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                        pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(output);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        output.Position = 0;
                                        File.WriteAllBytes(path, output.ToArray());
                                    }
                                }
                                break;

                            default:
                                {
                                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                    xls.Save(output, TFileFormats.Xlsx);

                                    output.Position = 0;
                                    File.WriteAllBytes(path, output.ToArray());
                                }
                                break;
                        }
                    }

                    // Only a successful write stores the path; the download handler reads this
                    // key.
                    Session["LeaveBalanceSummaryReport_" + user.UserID] = path;
                }
                else
                {
                    // A null workbook means no rows or a data error; the database error text is
                    // preferred when there is one, otherwise "No Data." is stored.
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                    {
                        Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] = DbConn.ErrMsg;
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    }
                    else
                    {
                        Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] = "No Data.";
                        MsgBoxPayroll(Page, MessageIcon.Info, "No Data.", false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are classified by message text: out-of-memory gives a range-size hint, a
                // path access denial gives a template-path message, and anything else stores the
                // database error if set, else the exception message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] = "The Data Size is too large, please shorten the employee(s) range!";
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the employee(s) range!", false, null);
                }
                else if (ex.Message.ToLower().Contains("access to the path"))
                {
                    Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] = "Invalid file path for template!";
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!", true, ex);
                }
                else
                {
                    Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] = string.IsNullOrEmpty(DbConn.ErrMsg) ? ex.Message : DbConn.ErrMsg;
                    MsgBoxPayroll(Page, MessageIcon.Error, string.IsNullOrEmpty(DbConn.ErrMsg) ? ex.Message : DbConn.ErrMsg, true, ex);
                }
            }
            #endregion
        }

        /// <summary>
        /// Progress task handler: clears the previous run's session entries so a stale path or
        /// message is never picked up, then reports 0, 2, 4 and finally 100 as the report is built.
        /// </summary>
        protected void ProgressBar1_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            // eo is set before any progress call and cleared afterwards, since UpdateProgressBar
            // depends on it.
            this.eo = e;

            Session["LeaveBalanceSummaryReport_" + user.UserID] = null;
            Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] = null;
            Session["LeaveBalanceSummaryReport_Msg_Log" + user.UserID] = "TRUE";

            e.UpdateProgress(0);

            this.GenerateAsyncReport();

            this.eo = null;

            e.UpdateProgress(100);
        }

        /// <summary>
        /// Asynchronous runs always produce the Excel format.
        /// </summary>
        protected void GenerateAsyncReport()
        {
            //update progress bar
            UpdateProgressBar(2);

            GenerateReportToFolder(ReportFormat.Excel);
        }

        /// <summary>
        /// Sends the file left by the asynchronous run; a stored message takes priority and is
        /// thrown as an exception, so no file is sent in that case.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            if (Session["LeaveBalanceSummaryReport_Msg_" + user.UserID] != null)
            {
                string message = Session["LeaveBalanceSummaryReport_Msg_" + user.UserID].ToString();
                throw new Exception(message);
            }

            string Filepath = "";

            // If no path was stored, Filepath stays empty and File.ReadAllBytes throws.
            if (Session["LeaveBalanceSummaryReport_" + user.UserID] != null)
                Filepath = Session["LeaveBalanceSummaryReport_" + user.UserID].ToString();

            // The bytes are read into memory first so the temp file can be deleted before the
            // response is written.
            var fileBytes = File.ReadAllBytes(Filepath);
            File.Delete(Filepath);

            // The response type follows the file extension; GenerateReportToFolder always writes
            // ".xlsx", so its files take the last branch.
            if (Filepath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceSummaryReport.pdf");
                Response.AddHeader("Content-Length", fileBytes.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/pdf";
                Response.BinaryWrite(fileBytes.ToArray());
                Response.Flush();
                Response.End();
            }
            else if (Filepath.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.ContentType = "application/zip";
                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceSummaryReport.zip");
                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                Response.BinaryWrite(fileBytes.ToArray());
                Response.Flush();
                Response.End();
            }
            else
            {
                Response.Clear();
                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceSummaryReport.xlsx");
                Response.AddHeader("Content-Length", fileBytes.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(fileBytes.ToArray());
                Response.Flush();
                Response.End();
            }
        }

        /// <summary>
        /// Reports progress only when polling is on, and then needs eo to be set by
        /// ProgressBar1_RunTask.
        /// </summary>
        protected void UpdateProgressBar(int progress)
        {
            if (GetRptStatusPooling())
                eo.UpdateProgress(progress);
        }

        /// <summary>
        /// Reads setup parameter "rpt_status_polling" once and caches it: "1" means true, any other
        /// value means false.
        /// </summary>
        protected bool GetRptStatusPooling()
        {
            if (isRptStatusPooling.HasValue)
            {
                return isRptStatusPooling.Value;
            }
            else
            {
                if (Base_Obj.LoadSetupParam("rpt_status_polling", "ePayroll") == "1")
                    isRptStatusPooling = true;
                else
                    isRptStatusPooling = false;

                return isRptStatusPooling.Value;
            }
        }
    }
}
