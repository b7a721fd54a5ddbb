/*
 * Builds an overtime report for one payroll period and sends it to the browser as an Excel or PDF
 * download. On first load the page fills the department, period and employee range lists from
 * session values and from code, company and payroll lookups, and changing the period refills the
 * employee lists. An export click runs ExportReport, which calls CreateReport. CreateReport loads
 * a DataSet through LoadData and fills a FlexCel template with it plus a few header values. The
 * workbook is then saved, or rendered to PDF, into a memory stream that is written to the
 * response. The detailed-report checkbox switches the template, the data queries, the extra
 * subtotal tables and the download file name together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
using Lorrerex.velteRia.briroFen.CodeService;
using Lorrerex.velteRia.briroFen.BO;
using Lorrerex.velteRia.briroFen.Core;
using Lorrerex.WebUtil;
using Lorrerex.Web.Misc;
using System.Text;
using System.Web.Configuration;
using Lorrerex.velteRia.briroFen.CompanyService;
using System.IO;
using System.Collections.Generic;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Core;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.velteRia.briroFen.Customization.SolraLor
{
    public partial class OTReport : BriroFenBasePage
    {
        /// <summary>
        /// These values only feed the switch in ExportReport, where PDF is matched and every other
        /// value goes to the Excel branch.
        /// </summary>
        public enum ReportFormat { 
            Excel = 1,
            PDF = 2,
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request, so a postback does not rebind the lists and
            // lose the user's selections.
            if (!this.IsPostBack)
            {
                menu_report.Attributes.Add("class", "nav-link active");
                LoadCodeAndBindDropDown();
                // The period list must be bound before the session period is selected and before
                // BindEmpNo runs, because BindEmpNo reads ddlPeriod.SelectedValue.
                BindOneYearPeriod(Convert.ToInt32(LoginSession.Year), ddlPeriod);
                ddlPeriod.SelectedValue = LoginSession.Period;
                BindEmpNo();
                // Both employee range lists start disabled after the first load.
                ddlFromEmpCode.Enabled = false;
                ddlToEmpCode.Enabled = false;
            }
        }

        /// <summary>
        /// Fills the given list with twelve entries whose value and text are the year digits
        /// followed by a two-digit month, so month 3 becomes "03" and month 12 stays "12". It is
        /// static and touches only the list passed in.
        /// </summary>
        public static void BindOneYearPeriod(int iyear, System.Web.UI.WebControls.DropDownList ddlPeriod)
        {
            ddlPeriod.Items.Clear();
            int i = 12;
            for (i = 1; i <= 12; i++)
            {
                ListItem listItem = new ListItem();
                listItem.Value = iyear.ToString() + i.ToString().PadLeft(2, '0');
                listItem.Text = iyear.ToString() + i.ToString().PadLeft(2, '0');
                ddlPeriod.Items.Add(listItem);
            }
            ddlPeriod.DataBind();
            // The blank entry is inserted after the loop at index 0, so it sits above the twelve
            // months.
            ddlPeriod.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Loads active department codes and binds the same table to both department range lists.
        /// It then selects the first item in the From list and the last item in the To list, so the
        /// default range covers every department.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            AccessToken token = GetAccessToken();
            Code code = new Code();
            code.Category.Code = "DEP";
            code.IsActive = 1;


            CodeService.CodeBALClient codeService = new CodeService.CodeBALClient();
            DataTable dt = codeService.LoadCodeandDescriptionbyCategoryandIsActive(code, token).Tables[0];

            if (dt.Rows.Count > 0)
            {

                DataColumn dc = dt.Columns.Add("DESC_CODE");
                // The computed column joins column 1, " [", column 0 and "]"; for example, a row
                // with column 0 "D01" and column 1 "Sales" yields "Sales [D01]".
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Sorting the default view matters because binding a DataTable goes through its
                // DefaultView, so both lists come out ordered by column 1.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlFromDept.DataSource = dt;
                ddlFromDept.DataBind();
                ddlToDept.DataSource = dt;
                ddlToDept.DataBind();
            }
            ddlFromDept.SelectedIndex = 0;
            ddlToDept.SelectedIndex = ddlToDept.Items.Count - 1;
        }

        /// <summary>
        /// Rebuilds both employee range lists for the selected period and the session cycle. The
        /// employee query is narrowed by GetAllQueryToLastPaymentDate, which combines the period,
        /// the session query and the user query.
        /// </summary>
        private void BindEmpNo()
        {
            string xQueryToLastPayrollDate = GetAllQueryToLastPaymentDate(ddlPeriod.SelectedValue, BriroFenSession.XQuery, EMSGlobal.UserQuery());
            OpenDB();

            PayrollAdapter paydetailAdapter = new PayrollAdapter();
            DataTable dt = paydetailAdapter.GetEmployeeNoAndNameSolraLor(DbConn,ddlPeriod.SelectedValue, LoginSession.Cycle, xQueryToLastPayrollDate);
          
            // The connection is closed before binding because only the returned table is used from
            // here on.
            CloseDB();
            //BindToDropDown
            ddlToEmpCode.Items.Clear();
            // Both lists are cleared before the null check, so a period with no employees leaves
            // them empty instead of still showing the previous period's staff.
            ddlFromEmpCode.Items.Clear();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = dr["EMP_NO"].ToString().Trim();
                    // The value is the trimmed EMP_NO and the text is the name followed by the
                    // number in brackets; for example, EMP_NO "0007 " becomes the value "0007"
                    // with text ending in "[0007]".
                    li.Text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    ddlFromEmpCode.Items.Add(li);
                    // The To list gets its own ListItem, so selecting an item in one list does not
                    // change the same object in the other.
                    ddlToEmpCode.Items.Add(new ListItem(li.Text, li.Value));
                }

                // Defaulting From to the first employee and To to the last selects the whole list
                // as the range.
                ddlFromEmpCode.SelectedIndex =0;
                ddlToEmpCode.SelectedIndex = ddlToEmpCode.Items.Count - 1;
            }
        }
        
        /// <summary>
        /// Gathers every table the report template reads into one DataSet. It uses the same period,
        /// session cycle and employee-query limit as BindEmpNo, plus a department range built from
        /// the two department lists. Only detailed mode applies the employee range and fills the
        /// employee, subtotal and grand-total tables. In summary mode those three tables stay empty
        /// but are still added.
        /// </summary>
        private DataSet LoadData()
        {
            string xQueryToLastPayrollDate = GetAllQueryToLastPaymentDate(ddlPeriod.SelectedValue, BriroFenSession.XQuery, EMSGlobal.UserQuery());
            OpenDB();
            PayrollAdapter payrollAdapter = new PayrollAdapter();

            
            DataTable dt = new DataTable();
            DataTable dtOT = new DataTable();
            DataTable dtEmpNo = new DataTable();
            DataTable dtSubTotal = new DataTable();
            DataTable dtGrandTotal = new DataTable();
            string deptQuery = EMSGlobal.SetFromToQuery(ddlFromDept, ddlToDept);
            
            if (chkDetailedReport.Checked)
            {
                string employeeID = EMSGlobal.SetFromToQuery(ddlFromEmpCode, ddlToEmpCode);
                dt = payrollAdapter.GetDetailDataZalnomexHolte(DbConn, ddlPeriod.SelectedValue, LoginSession.Cycle, deptQuery, employeeID, xQueryToLastPayrollDate);

                if (dt != null && dt.Rows.Count > 0)
                {
                    //get distinct employee number and dept code
                    DataView dv= new DataView(dt);
                    // Passing true makes ToTable keep only distinct EMP_NO and DEPARTMENT_CODE
                    // pairs, so an employee with many rows in one department appears once.
                    dtEmpNo =dv.ToTable(true, "EMP_NO", "DEPARTMENT_CODE");

                    //dtSubtotal
                    dtSubTotal = GetEmployeeSubtotals(dt);

                    //dtGrandTotal
                    dtGrandTotal = GetGrandTotal(dt);
                }
            }
            else
            {
                dt = payrollAdapter.GetSummaryDataZalnomexHolte(DbConn, ddlPeriod.SelectedValue, LoginSession.Cycle, deptQuery, xQueryToLastPayrollDate);
            }

            // The overtime setup is loaded for the session year in both modes. It uses the
            // still-open connection, which is why this call comes before CloseDB.
            dtOT = payrollAdapter.GetCurrentOTSetupDataTabe(DbConn, Convert.ToInt32(LoginSession.Year));


            CloseDB();

            // FlexCelReport.AddTable registers each table under its TableName, so renaming one of
            // these changes what the template can reference.
            dt.TableName = "dt";
            dtOT.TableName = "dtOT";

            dtEmpNo.TableName = "dtEmpNO";
            dtSubTotal.TableName = "dtEmpSubTotal";
            dtGrandTotal.TableName = "dtGrandTotal";

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            ds.Tables.Add(dtOT);
            ds.Tables.Add(dtEmpNo);
            ds.Tables.Add(dtSubTotal);
            ds.Tables.Add(dtGrandTotal);
            return ds;
        }

        /// <summary>
        /// Produces one row per department and employee pair, ordered by department code and then
        /// by employee number. Each row holds the sum of every frequency and overtime column over
        /// that pair's rows. Only EMP_NO is written, so an employee found under two departments
        /// yields two rows with the same number. For example, two source rows for one pair with
        /// FIX1_FREQ values of 2 and 3.5 give a FIX1_FREQ subtotal of 5.5.
        /// </summary>
        public DataTable GetEmployeeSubtotals(DataTable sourceData)
        {
            DataTable resultTable = new DataTable();
            resultTable.Columns.Add("EMP_NO", typeof(string));
            resultTable.Columns.Add("FIX1_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX2_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX3_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX4_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX5_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX6_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX7_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX8_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX9_FREQ", typeof(decimal));
            resultTable.Columns.Add("FIX10_FREQ", typeof(decimal));
            resultTable.Columns.Add("OT10_O_C", typeof(decimal));
            resultTable.Columns.Add("OT10_O_L", typeof(decimal));
            resultTable.Columns.Add("OT10_A_C", typeof(decimal));
            resultTable.Columns.Add("OT10_A_L", typeof(decimal));
            resultTable.Columns.Add("OT15_O_C", typeof(decimal));
            resultTable.Columns.Add("OT15_O_L", typeof(decimal));
            resultTable.Columns.Add("OT15_A_C", typeof(decimal));
            resultTable.Columns.Add("OT15_A_L", typeof(decimal));
            resultTable.Columns.Add("OT20_O_C", typeof(decimal));
            resultTable.Columns.Add("OT20_O_L", typeof(decimal));
            resultTable.Columns.Add("OT20_A_C", typeof(decimal));
            resultTable.Columns.Add("OT20_A_L", typeof(decimal));

            var grouped = sourceData.AsEnumerable()
                .GroupBy(row => new
                {
                    DeptCode = row.Field<string>("DEPARTMENT_CODE"),
                    EmpNo = row.Field<string>("EMP_NO")
                })
               .OrderBy(g => g.Key.DeptCode) // Order by department first
                .ThenBy(g => g.Key.EmpNo);   // Then by employee number

            foreach (var group in grouped)
            {
                DataRow newRow = resultTable.NewRow();
                newRow["EMP_NO"] = group.Key.EmpNo;

                // Sum each FIX{i}_FREQ and OT*_ *
                newRow["FIX1_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX1_FREQ"]));
                newRow["FIX2_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX2_FREQ"]));
                newRow["FIX3_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX3_FREQ"]));
                newRow["FIX4_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX4_FREQ"]));
                newRow["FIX5_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX5_FREQ"]));
                newRow["FIX6_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX6_FREQ"]));
                newRow["FIX7_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX7_FREQ"]));
                newRow["FIX8_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX8_FREQ"]));
                newRow["FIX9_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX9_FREQ"]));
                newRow["FIX10_FREQ"] = group.Sum(r => Convert.ToDecimal(r["FIX10_FREQ"]));
                newRow["OT10_O_C"] = group.Sum(r => Convert.ToDecimal(r["OT10_O_C"]));
                newRow["OT10_O_L"] = group.Sum(r => Convert.ToDecimal(r["OT10_O_L"]));
                newRow["OT10_A_C"] = group.Sum(r => Convert.ToDecimal(r["OT10_A_C"]));
                newRow["OT10_A_L"] = group.Sum(r => Convert.ToDecimal(r["OT10_A_L"]));
                newRow["OT15_O_C"] = group.Sum(r => Convert.ToDecimal(r["OT15_O_C"]));
                newRow["OT15_O_L"] = group.Sum(r => Convert.ToDecimal(r["OT15_O_L"]));
                newRow["OT15_A_C"] = group.Sum(r => Convert.ToDecimal(r["OT15_A_C"]));
                newRow["OT15_A_L"] = group.Sum(r => Convert.ToDecimal(r["OT15_A_L"]));
                newRow["OT20_O_C"] = group.Sum(r => Convert.ToDecimal(r["OT20_O_C"]));
                newRow["OT20_O_L"] = group.Sum(r => Convert.ToDecimal(r["OT20_O_L"]));
                newRow["OT20_A_C"] = group.Sum(r => Convert.ToDecimal(r["OT20_A_C"]));
                newRow["OT20_A_L"] = group.Sum(r => Convert.ToDecimal(r["OT20_A_L"]));

                resultTable.Rows.Add(newRow);
            }

            return resultTable;
        }

        /// <summary>
        /// Returns a table with the source's full schema and a single row. Each listed column that
        /// exists in the source gets the sum over all source rows, and every other column in that
        /// row is left empty. For example, FIX1_FREQ values of 5.5 and 4 across the source give
        /// 9.5.
        /// </summary>
        public DataTable GetGrandTotal(DataTable sourceData)
        {
            // clone structure
            DataTable resultTable = sourceData.Clone();

            // columns to sum
            var columnsToSum = new List<string>
{
    "FIX1_FREQ", "FIX2_FREQ", "FIX3_FREQ", "FIX4_FREQ", "FIX5_FREQ",
    "FIX6_FREQ", "FIX7_FREQ", "FIX8_FREQ", "FIX9_FREQ", "FIX10_FREQ",
    "OT10_O_C", "OT10_O_L", "OT10_A_C", "OT10_A_L",
    "OT15_O_C", "OT15_O_L", "OT15_A_C", "OT15_A_L",
    "OT20_O_C", "OT20_O_L", "OT20_A_C", "OT20_A_L"
};

            DataRow grandTotalRow = resultTable.NewRow();
            var sourceRows = sourceData.AsEnumerable();

            foreach (var column in columnsToSum)
            {
                // The Contains check skips listed columns the source lacks, because indexing the
                // row by such a name would fail.
                if (sourceData.Columns.Contains(column))
                {
                    grandTotalRow[column] = sourceRows.Sum(r => Convert.ToDecimal(r[column]));
                }
            }

            resultTable.Rows.Add(grandTotalRow);

            return resultTable;
        }


        /// <summary>
        /// Looks up the company name for the session company code through the company service, for
        /// the CompanyName header value.
        /// </summary>
        protected string GetCompanyName()
        {
            AccessToken token = GetAccessToken();
            CompanyBALClient companyBALClient = new CompanyBALClient();
            Company companyInfo = new Company();
            companyInfo.Code = BriroFenSession.sCompanyCode;
            return companyBALClient.LoadNamebyCode(companyInfo, token);
        }

        /// <summary>
        /// Opens the template chosen by the detailed checkbox, fills it from LoadData and returns
        /// the workbook. When there is no data or an exception occurs, it shows a message and
        /// returns null, and ExportReport treats null as nothing to send.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {

                XlsFile xls = new XlsFile(true);
                // The template path is relative and is resolved against the page's location by
                // Page.MapPath.
                string xlsTemplateFile = "../../Upload/Template/OverTimeExportDataSolraLor.xls";

                if (chkDetailedReport.Checked)
                {
                    xlsTemplateFile = "../../Upload/Template/OverTimeExportDataSolraLor_DetailedReport.xls";                    
                }
               
                if (!String.IsNullOrEmpty(xlsTemplateFile))
                {
                    xls.Open(Page.MapPath(xlsTemplateFile));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        ds = LoadData();
                        if (ds != null)
                        {
                            // An empty or missing main table stops the export here with an error
                            // message; the other tables are not checked.
                            if (ds.Tables["dt"] == null || ds.Tables["dt"].Rows.Count == 0)
                            {
                                MsgBoxPayroll(this.Page, BriroFenBasePage.MessageIcon.Error, "No data found for the selected criteria!", false, null);
                                return null;
                            }

                            // AddTable with a DataSet registers each of its tables by name. The
                            // SetValue entries supply the template's header values: the timestamp,
                            // user id, period and company name.
                            fr.AddTable(ds);
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + ": " + DateTime.Now.ToShortTimeString());
                            fr.SetValue("UserID", BriroFenSession.sUserId);
                            fr.SetValue("Period", ddlPeriod.SelectedValue);
                            fr.SetValue("CompanyName", GetCompanyName());
                        }
                        else
                        {
                            return null; 
                        }

                    
                        // Run writes the data into the opened template in place, so the same
                        // XlsFile is returned filled.
                        fr.Run(xls);
                        return xls;
                    }
                }
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are detected by text in the exception message; they
                // trigger a garbage collection and a prompt to narrow the range. Any other error
                // shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the report and streams it as a download named by mode, DetailOverTimeDataEntry or
        /// SummaryOverTimeDataEntry, with a .pdf or .xls extension. If CreateReport returns null,
        /// nothing is written and the page renders normally with the message CreateReport set.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            string fileName=string.Empty;

            if (chkDetailedReport.Checked)
                fileName = "DetailOverTimeDataEntry";
            else
                fileName = "SummaryOverTimeDataEntry";

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    ReportFormat format = reportFormat;
                    switch (format)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // ReplaceAllFonts makes the PDF use its standard fonts instead
                                    // of the workbook's fonts.
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                    // Sheet indexes are 1-based in FlexCel, so the first sheet is
                                    // the one that ExportSheet writes.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                    // Rows are autofitted with a 0.9 adjustment factor before
                                    // fit-to-page is set; the Excel branch uses 1 instead.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                    pdf.Workbook.PrintToFit = true;
                                    // Setting vertical pages to zero puts no limit on the number
                                    // of pages down the sheet while PrintToFit scales it.
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;
      
                                    pdf.BeginExport(stream);                                    
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request after the file is flushed, so
                                    // no page markup is appended to the download.
                                    Response.End();
                                }
                                break;
                            }
                        // Every format other than PDF, including Excel, saves the workbook as is
                        // and sends it with an .xls name and an Excel content type.
                        default:
                            {
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;

                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                            }
                    }
                }
            }
        }

        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// The employee list depends on the period, so a new period rebuilds both employee lists
        /// and resets their range to all employees.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindEmpNo();
        }
    }
}
