/*
 * Builds a leave attendance report page. A dialog collects employee, leave code and department
 * ranges plus a print option, and FlexCel fills an Excel template with the matching data. On first
 * load the range controls are filled from the database, and the employee range defaults to the
 * first and last employee numbers. An employee picker popup, steered by a hidden button's text,
 * copies a chosen grid row into either the From box or the To box. Preview, Excel and PDF actions
 * all go through CreateReport, which picks the template, loads data through LoadData and runs the
 * report; the exports then stream the workbook to the browser as a download.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Leave
{
    public partial class LeaveAttendance : EPayrollBasePage
    {
        /// <summary>
        /// The adapters all work through the base page's DbConn, whose dataset keeps each loaded
        /// table under the name passed to the adapter call.
        /// </summary>
        EmployeeAdapter adpEmp = new EmployeeAdapter();
        LeaveBalanceAdapter adpLeave = new LeaveBalanceAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Both values are read again from session on every request in Page_Load, so postback
        /// handlers see the current user and year.
        /// </summary>
        protected string sUserId = string.Empty;
        protected string sYear = string.Empty;

        #region " 1. Event Handling "

        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

            // Defaults are set only on the first request, so postbacks do not overwrite the user's
            // choices.
            if (!Page.IsPostBack)
            {
                //Employee
                base.OpenDB();
                // One open connection serves both lookups; the range starts at the first and last
                // employee numbers the adapter returns.
                txtEmpCodeFrom.Text = adpEmp.GetFirstEmpNo(ref DbConn, false);
                txtEmpCodeTo.Text = adpEmp.GetLastEmpNo(ref DbConn, false);
                base.CloseDB();
                BindGridEmployee();

                //LeaveCode
                BindLeaveCode(ddlLvCodeFrom, "AZ");
                // The default comes from row 0 of the table the bind just loaded, which is still
                // in DbConn's dataset after CloseDB. The next bind reloads the same table name, so
                // this read must come before it. An empty table has no row 0, and this line then
                // throws.
                ddlLvCodeFrom.SelectedValue = DbConn.dbDataSet.Tables["LeaveCode"].Rows[0]["Code"].ToString().Trim();
                // The To list reloads the table with ZA instead of AZ, so its default is row 0 of
                // this second load, not of the From list's load.
                BindLeaveCode(ddlLvCodeTo, "ZA");
                ddlLvCodeTo.SelectedValue = DbConn.dbDataSet.Tables["LeaveCode"].Rows[0]["Code"].ToString().Trim();

                //department from
                BindDepartmentTable(ddlDepFrom, "AZ");
                ddlDepFrom.SelectedValue = DbConn.dbDataSet.Tables["Department"].Rows[0]["Code"].ToString().Trim();
                BindDepartmentTable(ddlDepTo, "ZA");
                ddlDepTo.SelectedValue = DbConn.dbDataSet.Tables["Department"].Rows[0]["Code"].ToString().Trim();

                // The options dialog opens on first load so the user picks ranges before any
                // report is built.
                ModalPopupExtenderDialogue.Show();
            }
        }

        /// <summary>
        /// Loads leave codes in the order sType asks for and binds them, showing CodeDesc while
        /// keeping Code as the value that LoadData later passes to the adapter.
        /// </summary>
        protected void BindLeaveCode(System.Web.UI.WebControls.DropDownList ddl, string sType)
        {
            base.OpenDB();

            bool blnRes = adpLeave.OpenLeaveCodeTable(ref DbConn, false, "LeaveCode", sType);

            ddl.DataSource = DbConn.dbDataSet.Tables["LeaveCode"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();
           
            base.CloseDB();
        }

        /// <summary>
        /// Follows the same pattern as BindLeaveCode; the table stays in DbConn under the name
        /// Department so Page_Load can read its first row.
        /// </summary>
        protected void BindDepartmentTable(System.Web.UI.WebControls.DropDownList ddl,string sType)
        {
            base.OpenDB();

            bool blnRes = adpLeave.OpenDepartmentTable(ref DbConn, false, "Department", sType);

            ddl.DataSource = DbConn.dbDataSet.Tables["Department"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();
        
            base.CloseDB();
        }

        /// <summary>
        /// Fills the picker grid with every employee profile the adapter returns, under table EMP.
        /// </summary>
        protected void BindGridEmployee()
        {
            base.OpenDB();

            EmployeeAdapter adpEmp = new EmployeeAdapter();
            bool blnRes = adpEmp.OpenTableEmployeeProfile(ref DbConn, false, "EMP");
            if (!blnRes)
            {
                return;
            }

            GridEmployee.DataSource = DbConn.dbDataSet.Tables["EMP"];
            GridEmployee.DataBind();
            // The grid builds its rows during DataBind, so disposing the table afterwards does not
            // empty the grid.
            DbConn.dbDataSet.Tables["EMP"].Dispose();
            base.CloseDB();
        }

        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderDialogue.Show();
        }

        protected void GridEmployee_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
        {
            // Column 1 of the chosen row holds the employee number. btnHidden's text, set by
            // btnEmpCodeFrom_Click or btnEmpCodeTo_Click, picks the target: FROM fills the From
            // box, and any other text fills the To box.
            GridViewRow row = GridEmployee.Rows[e.NewSelectedIndex];
            if (btnHidden.Text.ToString().Trim() == "FROM")
            {
                txtEmpCodeFrom.Text = row.Cells[1].Text.Trim().ToString();
            }
            else
            {
                txtEmpCodeTo.Text = row.Cells[1].Text.Trim().ToString();
            }
            // After the pick only the options dialog is shown again, so the user returns to the
            // range form.
            ModalPopupExtenderDialogue.Show();
        }

        protected void btnEmpSearch_Click(object sender, EventArgs e)
        {
            // The popup is shown first so it stays open after this postback, whichever branch
            // follows.
            ModalPopupExtenderEmployee.Show();
            base.OpenDB();

            //Get Employee Data
            string txtEmpNo = txtEmployee.Text.ToString().Trim();

            EmployeeAdapter adpEmp = new EmployeeAdapter();
            // The typed text is passed to the adapter as the filter, and the results land in table
            // EMP_BY_NO.
            bool blnRes = adpEmp.OpenTableEmployeeProfileByFilter(ref DbConn, false, txtEmpNo, "EMP_BY_NO");

            if (!blnRes)
            {
                // On failure this writes raw text to the response and closes the connection.
                Response.Write("FALSE");
                base.CloseDB();
            }
            else
            {
                int nRecCount = DbConn.dbDataSet.Tables["EMP_BY_NO"].Rows.Count;
                if (nRecCount == 0)
                {
                    // When nothing matches, the grid keeps its previous rows and the connection
                    // is closed.
                    base.CloseDB();
                    return;
                }
                GridEmployee.DataSource = DbConn.dbDataSet.Tables["EMP_BY_NO"];
                GridEmployee.DataBind();

                DbConn.dbDataSet.Tables["EMP_BY_NO"].Dispose();

                base.CloseDB();
            }
        }

        protected void btnEmpCodeFrom_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderEmployee.Show();
            // Records which box the picker should fill; GridEmployee_SelectedIndexChanging reads
            // this marker.
            btnHidden.Text = "FROM";
        }

        protected void btnEmpCodeTo_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderEmployee.Show();
            btnHidden.Text = "TO";
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {

            // CreateReport shows its own message before it returns null, so a failed build just
            // leaves the viewer unchanged.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                // FlexCel counts sheets from 1, so the viewer renders the first sheet.
                xls.ActiveSheet = 1;
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        /// <summary>
        /// Selects the output branch in ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #endregion

        #region " 2. Excel Report related functions "
        private string GetGenerateFilename()
        {
            // Option D and option S each map to their own template path, which Page.MapPath
            // resolves relative to this page; any other value gives an empty string, which
            // CreateReport reports as an invalid path.
            if (rblPrintOption.SelectedValue.Trim() == "D")
           return @"../Template/LeaveAttendanceReport_D.xls";
            else if (rblPrintOption.SelectedValue.Trim() == "S")
                return @"Template/LeaveAttendanceReport_S.xls";
            else
                return "";
        }

        /// <summary>
        /// Opens the chosen template, loads the data and runs FlexCel over it, returning the filled
        /// workbook. Every failure path shows a prompt and then returns null, so callers only need
        /// to check for null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string strPath = GetGenerateFilename();

                if (!string.IsNullOrEmpty(strPath))
                {
                    xls.Open(Page.MapPath(strPath));// default view is sheet 1
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            // AddTable registers each table in the dataset under its own name, so
                            // the template can refer to tables such as EmployeeTable and LT.
                            fr.AddTable(ds);
                        

                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("SysYear", sYear);
                            // Leave codes are passed as their displayed text, while departments
                            // are passed as their code value; both come from the dialog's current
                            // selection.
                            fr.SetValue("LeaveCodeFrom", ddlLvCodeFrom.SelectedItem.Text.Trim());
                            fr.SetValue("LeaveCodeTo", ddlLvCodeTo.SelectedItem.Text.Trim());
                            fr.SetValue("EmpNoFrom", txtEmpCodeFrom.Text.Trim());
                            fr.SetValue("EmpNoTo", txtEmpCodeTo.Text.Trim());
                            fr.SetValue("DepFrom", ddlDepFrom.SelectedValue.Trim());
                            fr.SetValue("DepTo", ddlDepTo.SelectedValue.Trim());
                      
                            //varible for footer details
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                          

                            // Run fills the opened template in place, so the same xls object is
                            // returned filled.
                            fr.Run(xls);

                            

                            return xls;
                        }
                        else
                        { 
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the exception's message text; a
                // collection is then forced before the user is asked to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed COMPANY field of the first company profile row, or an empty string
        /// if the adapter call fails.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();

            string strResult = String.Empty;

            bool blnRes = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!blnRes)
            {
                return "";
            }

            DataRow dtr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strResult = dtr["COMPANY"].ToString().Trim();

            base.CloseDB();

            return strResult;
        }

        /// <summary>
        /// Loads report data for the current dialog choices and returns the connection's whole
        /// dataset, holding every table the adapters filled.
        /// </summary>
        private DataSet LoadData()
        {
            base.OpenDB();
            string sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

            string strEmpNoFrom = txtEmpCodeFrom.Text.Trim();
            string strEmpNoTo = txtEmpCodeTo.Text.Trim();
            string strLeaveCodeFrom = ddlLvCodeFrom.SelectedValue.Trim();
            string strLeaveCodeTo = ddlLvCodeTo.SelectedValue.Trim();
            string strDepFrom = ddlDepFrom.SelectedValue.Trim();
            string strDepTo = ddlDepTo.SelectedValue.Trim();

         
            // Only option D loads tables here; for any other option the dataset is returned as it
            // stands.
            if (rblPrintOption.SelectedValue.Trim() == "D")
            {
                bool blnRes = adpLeave.OpenEmployeeTablebyFilter(ref DbConn, false, strEmpNoFrom, strEmpNoTo, strDepFrom, strDepTo, "EmployeeTable");
                // The leave balance call receives both LT and LevTable as names, and the loop
                // below reads table LT.
                bool blnRes2 = adpLeave.OpenLeaveBalanceTablebyEmployee(ref DbConn, false, strEmpNoFrom, strEmpNoTo, strLeaveCodeFrom, strLeaveCodeTo, strDepFrom, strDepTo, sYear, "LT", "LevTable");

                //Filtering employee who does not have Leave Application
                for (int i = 0; i < DbConn.dbDataSet.Tables["EmployeeTable"].Rows.Count; i++)
                {
                    DataRow dtr2 = DbConn.dbDataSet.Tables["EmployeeTable"].Rows[i];
                    // Single quotes are doubled so the employee number forms a valid literal in
                    // the Select filter: A'B becomes 'A''B'.
                    DataRow[] rowArr = DbConn.dbDataSet.Tables["LT"].Select("EMP_NO='" + dtr2["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    // For rows in the Unchanged state, as filled rows normally are, Delete only
                    // marks the row, so Rows.Count and the indexes stay stable during the loop.
                    // AcceptChanges after the loop then removes the marked rows.
                    if (rowArr.Length == 0)
                        dtr2.Delete();
                }

                DbConn.dbDataSet.Tables["EmployeeTable"].AcceptChanges();
            }
          
            base.CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Builds the report and streams it as a file download in the chosen format. Response.End
        /// stops the page after the bytes are written, so no page markup follows the file.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string strPath = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(ms);
                                // The stream is rewound after saving; Content-Length uses its full
                                // length, and ToArray copies all bytes whatever the position.
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceReport.xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // PDF pages are landscape A4, and only the active sheet, set to
                                // sheet 1, is exported.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveBalanceReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the first three slash-separated parts and joins them with dashes, so a/b/c
        /// becomes c-b-a. Empty input returns an empty string, and input with fewer than three
        /// parts throws.
        /// </summary>
        protected string GetDateFormat(string sDate)
        {
            if (sDate == "") return "";

            string[] strSplit = sDate.Split('/');
            return strSplit[2] + "-" + strSplit[1] + "-" + strSplit[0];
	    }

        #endregion

        #region " 3. Events "

        /// <summary>
        /// The Excel and PDF buttons share ExportReport and differ only in the format they pass.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
        #endregion
    }
}
