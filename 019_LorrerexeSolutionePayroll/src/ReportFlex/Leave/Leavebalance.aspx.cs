/*
 * Builds a leave balance report from a FlexCel Excel template and lets the user preview it in the
 * page or download it as Excel or PDF. On first load the page fills the employee-number,
 * leave-code and department ranges with defaults and opens the filter dialog. The employee picker
 * grid writes its chosen number into the From or To box, depending on the text the From/To buttons
 * leave in btnHidden. Preview and both exports go through CreateReport, which loads filtered rows
 * through LoadData, sets header values and runs the template. Tables are loaded into the shared
 * DbConn.dbDataSet and read back by name after the adapter call that filled them.
 */
using FlexCel.Pdf;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
namespace Lorrerex.eSolution.ePayroll.ReportFlex.Leave
{
    public partial class LeaveBalance : EPayrollBasePage
    {
        public enum ReportFormat
        {
            Excel = 1,
            /// <summary>
            /// PDF takes the value 2, following Excel = 1.
            /// </summary>
            PDF
        }

        EmployeeAdapter adpEmp = new EmployeeAdapter();
        LeaveBalanceAdapter adpLeave = new LeaveBalanceAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Both fields are set on every request in Page_Load, before the postback check, so export
        /// and preview postbacks also have them for the report header.
        /// </summary>
        protected string sUserId = string.Empty;
        protected string sPeriod = string.Empty;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // If the session entry is missing, the cast yields null and reading SUserId throws.
            this.sUserId = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId;
            this.sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;
            if (!base.Page.IsPostBack)
            {
                base.OpenDB();
                // The default employee range runs from the first to the last employee number the
                // adapter returns.
                this.txtEmpCodeFrom.Text = this.adpEmp.GetFirstEmpNo(ref this.DbConn, false);
                this.txtEmpCodeTo.Text = this.adpEmp.GetLastEmpNo(ref this.DbConn, false);
                base.CloseDB();
                this.BindGridEmployee();
                this.BindLeaveCode(this.ddlLvCodeFrom, "AZ");
                // This reads row 0 of the LeaveCode table the previous call just loaded, so the
                // bind must come first; an empty table makes this line throw.
                this.ddlLvCodeFrom.SelectedValue = this.DbConn.dbDataSet.Tables["LeaveCode"].Rows[0]["Code"].ToString().Trim();
                // The sort argument is passed on to the adapter, and the To list again takes row 0
                // of the freshly loaded table as its default.
                this.BindLeaveCode(this.ddlLvCodeTo, "ZA");
                this.ddlLvCodeTo.SelectedValue = this.DbConn.dbDataSet.Tables["LeaveCode"].Rows[0]["Code"].ToString().Trim();
                this.BindDepartmentTable(this.ddlDepFrom, "AZ");
                this.ddlDepFrom.SelectedValue = this.DbConn.dbDataSet.Tables["Department"].Rows[0]["Code"].ToString().Trim();
                this.BindDepartmentTable(this.ddlDepTo, "ZA");
                this.ddlDepTo.SelectedValue = this.DbConn.dbDataSet.Tables["Department"].Rows[0]["Code"].ToString().Trim();
                this.ModalPopupExtenderDialogue.Show();
            }
        }
        /// <summary>
        /// Loads the named table into DbConn's dataset and binds the list, showing CodeDesc and
        /// submitting Code. The table stays in the dataset after CloseDB, which is what lets
        /// Page_Load read row 0 afterwards.
        /// </summary>
        protected void BindDepartmentTable(DropDownList ddl, string sType)
        {
            base.OpenDB();
            this.adpLeave.OpenDepartmentTable(ref this.DbConn, false, "Department", sType);
            ddl.DataSource = this.DbConn.dbDataSet.Tables["Department"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();
            base.CloseDB();
        }
        protected void BindLeaveCode(DropDownList ddl, string sType)
        {
            base.OpenDB();
            this.adpLeave.OpenLeaveCodeTable(ref this.DbConn, false, "LeaveCode", sType);
            ddl.DataSource = this.DbConn.dbDataSet.Tables["LeaveCode"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();
            base.CloseDB();
        }
        /// <summary>
        /// Fills the picker grid with every employee profile; if the adapter call fails the method
        /// returns and the grid stays unbound.
        /// </summary>
        protected void BindGridEmployee()
        {
            base.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter employeeAdapter = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
            if (!employeeAdapter.OpenTableEmployeeProfile(ref this.DbConn, false, "EMP"))
            {
                return;
            }
            this.GridEmployee.DataSource = this.DbConn.dbDataSet.Tables["EMP"];
            this.GridEmployee.DataBind();
            this.DbConn.dbDataSet.Tables["EMP"].Dispose();
            base.CloseDB();
        }
        protected void btnShowDialog_Click(object sender, System.EventArgs e)
        {
            this.ModalPopupExtenderDialogue.Show();
        }
        /// <summary>
        /// btnHidden holds "FROM" or "TO", set by btnEmpCodeFrom_Click or btnEmpCodeTo_Click; any
        /// other text, empty included, sends the chosen number to the To box.
        /// </summary>
        protected void GridEmployee_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            GridViewRow gridViewRow = this.GridEmployee.Rows[e.NewSelectedIndex];
            if (this.btnHidden.Text.ToString().Trim() == "FROM")
            {
                // Cell 1 of the grid row is the employee number column.
                this.txtEmpCodeFrom.Text = gridViewRow.Cells[1].Text.Trim().ToString();
            }
            else
            {
                this.txtEmpCodeTo.Text = gridViewRow.Cells[1].Text.Trim().ToString();
            }
            // Selecting a row posts back, so the filter dialog is shown again to stay open.
            this.ModalPopupExtenderDialogue.Show();
        }
        /// <summary>
        /// Narrows the picker grid to profiles matching the typed employee number and keeps the
        /// picker popup open.
        /// </summary>
        protected void btnEmpSearch_Click(object sender, System.EventArgs e)
        {
            this.ModalPopupExtenderEmployee.Show();
            base.OpenDB();
            string empNo = this.txtEmployee.Text.ToString().Trim();
            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter employeeAdapter = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
            if (!employeeAdapter.OpenTableEmployeeProfileByFilter(ref this.DbConn, false, empNo, "EMP_BY_NO"))
            {
                // A failed adapter call writes the literal text FALSE into the response and leaves
                // the grid as it was.
                base.Response.Write("FALSE");
                base.CloseDB();
                return;
            }
            // When the search finds nothing, the grid keeps its earlier rows.
            if (this.DbConn.dbDataSet.Tables["EMP_BY_NO"].Rows.Count <= 0)
            {
                base.CloseDB();
                return;
            }
            this.GridEmployee.DataSource = this.DbConn.dbDataSet.Tables["EMP_BY_NO"];
            this.GridEmployee.DataBind();
            this.DbConn.dbDataSet.Tables["EMP_BY_NO"].Dispose();
            base.CloseDB();
        }
        protected void btnEmpCodeFrom_Click(object sender, System.EventArgs e)
        {
            this.ModalPopupExtenderEmployee.Show();
            this.btnHidden.Text = "FROM";
        }
        protected void btnEmpCodeTo_Click(object sender, System.EventArgs e)
        {
            this.ModalPopupExtenderEmployee.Show();
            this.btnHidden.Text = "TO";
        }
        /// <summary>
        /// A null workbook means CreateReport has already shown its own message, so nothing is sent
        /// to the viewer.
        /// </summary>
        protected void btnPreview_Click(object sender, System.EventArgs e)
        {
            ExcelFile excelFile = this.CreateReport();
            if (excelFile != null)
            {
                // FlexCel sheet indexes start at 1, so this selects the first sheet.
                excelFile.ActiveSheet = 1;
                this.FlexCelAspViewer1.HtmlExport.Workbook = excelFile;
            }
        }
        private string GetGenerateFilename()
        {
            // Relative path that CreateReport resolves with Page.MapPath.
            return "../Template/LeaveBalanceReport.xls";
        }
        /// <summary>
        /// Opens the template, loads data, sets header values and runs the report into the
        /// workbook. Every failure returns null after showing a message box, so callers only need
        /// the null check.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xlsFile = new FlexCel.XlsAdapter.XlsFile(true);
                string generateFilename = this.GetGenerateFilename();
                if (!string.IsNullOrEmpty(generateFilename))
                {
                    xlsFile.Open(base.Page.MapPath(generateFilename));
                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();
                        // LoadData returns the whole DbConn dataset, so AddTable registers every
                        // table in it, including the Lv table, under its own name for the
                        // template.
                        dataSet = this.LoadData();
                        if (dataSet != null)
                        {
                            flexCelReport.AddTable(dataSet);
                            flexCelReport.SetValue("CompanyName", this.GetCompanyName());
                            flexCelReport.SetValue("SysYear", this.sPeriod);
                            flexCelReport.SetValue("LeaveCodeFrom",this.ddlLvCodeFrom.SelectedItem.Text.Trim());
                            flexCelReport.SetValue("LeaveCodeTo",this.ddlLvCodeTo.SelectedItem.Text.Trim());
                            // Joins the two selected grouping texts, e.g. "A" and "B" give "A &
                            // B".
                            flexCelReport.SetValue("GroupBy",this.ddlGroupby2.SelectedItem.Text.Trim()+" & "+this.ddlGroupby3.SelectedItem.Text.Trim());
                            flexCelReport.SetValue("EmpNoFrom",this.txtEmpCodeFrom.Text.Trim());
                            flexCelReport.SetValue("EmpNoTo",this.txtEmpCodeTo.Text.Trim());
                            // Day, month and year come from the server clock without zero padding,
                            // so the fifth day is written as 5.
                            flexCelReport.SetValue("Days",System.DateTime.Now.Day.ToString());
                            flexCelReport.SetValue("Months",System.DateTime.Now.Month.ToString());
                            flexCelReport.SetValue("Years",System.DateTime.Now.Year.ToString());
                            flexCelReport.SetValue("Time",System.DateTime.Now.ToLongTimeString());
                            flexCelReport.SetValue("UserId",this.sUserId);
                            // The template receives "P" when chb5 is ticked and an empty string
                            // otherwise.
                            if(chb5.Checked == true)
                                flexCelReport.SetValue("Paging","P");
                            else
                                flexCelReport.SetValue("Paging","");
                            flexCelReport.Run(xlsFile);
                            return xlsFile;
                        }
                        return null;
                    }
                }
                MsgBox.MsgPrompt(base.Page, "Invalid file path for template!");
                ExcelFile result = null;
                return result;
            }
            catch (System.Exception ex)
            {
                // The exception is matched by the text of its message, not by its type.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(base.Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(base.Page, ex.Message);
                }
            }
            return null;
        }
 /// <summary>
 /// Returns the COMPANY value of the first company profile row, or an empty string if the adapter
 /// call fails; an empty table makes the row read throw.
 /// </summary>
 protected string GetCompanyName()
        {
            base.OpenDB();
            string sCompanyname = string.Empty;
            if (!this.adpCompanyname.OpenTableCompanyProfile(ref this.DbConn, false, "CompanyTable"))
            {
                return "";
            }
            sCompanyname = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            base.CloseDB();
            return sCompanyname;
        }
        /// <summary>
        /// Copies the filter controls into a LeaveProfileItem and asks the adapter to load matching
        /// balances into the Lv table. The returned dataset is DbConn's own, not a copy, and stays
        /// readable after CloseDB.
        /// </summary>
        private DataSet LoadData()
        {
            base.OpenDB();
            LeaveProfileItem leaveProfileItem = new LeaveProfileItem();
            string text = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            leaveProfileItem.EmpNoFrom = this.txtEmpCodeFrom.Text.Trim();
            leaveProfileItem.EmpNoTo = this.txtEmpCodeTo.Text.Trim();
            leaveProfileItem.LeaveCodeFrom = this.ddlLvCodeFrom.SelectedValue.Trim();
            leaveProfileItem.LeaveCodeTo = this.ddlLvCodeTo.SelectedValue.Trim();
            leaveProfileItem.DepFrom = this.ddlDepFrom.SelectedValue.Trim();
            leaveProfileItem.DepTo = this.ddlDepTo.SelectedValue.Trim();
            // Dates typed as DD/MM/YYYY are turned into YYYY-MM-DD; an empty box gives an empty
            // string.
            leaveProfileItem.DayFrom = this.GetDateFormat(this.txtDateFrom.Text.Trim());
            leaveProfileItem.DayTo = this.GetDateFormat(this.txtDateTo.Text.Trim());
            // ddlGroupby2 and ddlGroupby3 feed Groupby1 and Groupby2; ddlGroupby1 is not read
            // here.
            leaveProfileItem.Groupby1 = this.ddlGroupby2.SelectedValue.Trim();
            leaveProfileItem.Groupby2 = this.ddlGroupby3.SelectedValue.Trim();
            this.adpLeave.OpenLeaveBalanceTable(ref this.DbConn, false, leaveProfileItem, "Lv");
            base.CloseDB();
            return this.DbConn.dbDataSet;
        }
        /// <summary>
        /// Builds the report and streams it as a file download; PDF renders sheet 1 on A4
        /// landscape, anything else saves the workbook as xls.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile excelFile = this.CreateReport();
            if (excelFile != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    string text = this.GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport flexCelPdfExport = new FlexCelPdfExport())
                        {
                            TPaperSize tPaperSize= TPaperSize.A4_Rotated;
                            flexCelPdfExport.PageSize = new TPaperDimensions(tPaperSize);
                            // Every font in the workbook is replaced by the PDF export's standard
                            // fonts.
                            flexCelPdfExport.FontMapping = TFontMapping.ReplaceAllFonts;
                            excelFile.ActiveSheet = 1;
                            flexCelPdfExport.Workbook = excelFile;
                            flexCelPdfExport.BeginExport(memoryStream);
                            flexCelPdfExport.ExportSheet();
                            flexCelPdfExport.EndExport();
                            // The stream is rewound after writing, and Content-Length uses the
                            // full stream length so it matches the bytes sent.
                            memoryStream.Position = 0L;
                            base.Response.Clear();
                            base.Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceReport.pdf");
                            base.Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            base.Response.ContentEncoding = System.Text.Encoding.UTF8;
                            base.Response.ContentType = "application/pdf";
                            base.Response.BinaryWrite(memoryStream.ToArray());
                            base.Response.Flush();
                            // Response.End stops the rest of the request, so nothing else is
                            // written after the file.
                            base.Response.End();
                            // Returning here keeps the Excel branch below from running after a PDF
                            // export.
                            return;
                        }
                    }
                    // Autofits row heights across the workbook before saving; the last argument is
                    // 1.0f.
                    excelFile.AutofitRowsOnWorkbook(true, true, (float)System.Convert.ToInt32("1"));
                    excelFile.Save(memoryStream);
                    memoryStream.Position = 0L;
                    base.Response.Clear();
                    base.Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceReport.xls");
                    base.Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                    base.Response.ContentEncoding = System.Text.Encoding.UTF8;
                    base.Response.ContentType = "application/ms-excel";
                    base.Response.BinaryWrite(memoryStream.ToArray());
                    base.Response.Flush();
                    base.Response.End();
                }
            }
        }

        protected void btnExcelExport_Click(object sender, System.EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }
        protected void btnPDFExport_Click(object sender, System.EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }
        /// <summary>
        /// Splits on '/' and writes the three parts in reverse order joined by '-'. Input with
        /// fewer than three parts throws IndexOutOfRangeException, and any parts after the third
        /// are dropped.
        /// </summary>
        protected string GetDateFormat(string sDate)
        {
            if (sDate == "")
            {
                return "";
            }
            string[] array = sDate.Split(new char[]
			{
				'/'
			});
            return array[2] + "-" + array[1] + "-" + array[0];
        }
    }
}
