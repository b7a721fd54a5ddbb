/*
 * Builds a leave costing report page. A dialog collects leave code and department ranges plus
 * option checkboxes, and FlexCel fills a fixed Excel template with costing data for the period
 * held in the login session. On first load both pairs of dropdowns are filled, and each takes its
 * default from the table its bind leaves in the connection's dataset. Preview, Excel and PDF
 * actions all call CreateReport, which loads data through LoadData, sets the header and footer
 * values and runs the report; the exports stream the result to the browser as a download.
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
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Leave
{
    public partial class LeaveCosting : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// The adapters all work through the base page's DbConn, whose dataset keeps each loaded
        /// table under the name passed to the adapter call.
        /// </summary>
        EmployeeAdapter adpEmp = new EmployeeAdapter();
        LeaveBalanceAdapter adpLeave = new LeaveBalanceAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected string sUserId = string.Empty;
        protected string sYear = string.Empty;

        #region " 1. Event Handling "

        protected void Page_Load(object sender, EventArgs e)
        {
            // The session tokens are read on every request; the Period used for data and for the
            // header comes from the same LoginToken.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

            // Defaults are set only on the first request, so postbacks do not overwrite the user's
            // choices.
            if (!Page.IsPostBack)
            {
                //LeaveCode
                BindLeaveCode(ddlLvCodeFrom, "AZ");
                // The default comes from row 0 of the table the bind just loaded, so it must be
                // read before the next bind reloads that table. An empty table has no row 0, and
                // this line then throws.
                ddlLvCodeFrom.SelectedValue = DbConn.dbDataSet.Tables["LeaveCode"].Rows[0]["Code"].ToString().Trim();
                // The To list reloads with ZA instead of AZ, so its default is row 0 of this
                // second load.
                BindLeaveCode(ddlLvCodeTo, "ZA");
                ddlLvCodeTo.SelectedValue = DbConn.dbDataSet.Tables["LeaveCode"].Rows[0]["Code"].ToString().Trim();

                //department from
                BindDepartmentCode(ddlDepFrom, "AZ");
                // Departments load under the table name DepartmentCode, so the default must read
                // that name.
                ddlDepFrom.SelectedValue = DbConn.dbDataSet.Tables["DepartmentCode"].Rows[0]["Code"].ToString().Trim();
                BindDepartmentCode(ddlDepTo, "ZA");
                ddlDepTo.SelectedValue = DbConn.dbDataSet.Tables["DepartmentCode"].Rows[0]["Code"].ToString().Trim();

                ModalPopupExtenderDialogue.Show();
            }
        }

        /// <summary>
        /// Binds leave codes in the order sType asks for, showing CodeDesc while keeping Code as
        /// the value that LoadData passes on.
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
        /// Follows the same pattern for departments, leaving the table in DbConn for Page_Load to
        /// read.
        /// </summary>
        protected void BindDepartmentCode(System.Web.UI.WebControls.DropDownList ddl, string sType)
        {
            base.OpenDB();

            bool blnRes = adpLeave.OpenDepartmentTable(ref DbConn, false, "DepartmentCode", sType);

            ddl.DataSource = DbConn.dbDataSet.Tables["DepartmentCode"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();

            base.CloseDB();
        }

        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderDialogue.Show();
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {

            // CreateReport shows its own message before it returns null, so a failed build leaves
            // the viewer unchanged.
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                // FlexCel counts sheets from 1, so the viewer renders the first sheet.
                xls.ActiveSheet = 1;
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #endregion

        #region " 2. Excel Report related functions "
        /// <summary>
        /// Returns one fixed template path, which Page.MapPath resolves relative to this page.
        /// </summary>
        private string GetGenerateFilename()
        {

            return @"../Template/LeaveCostingReport.xls";
        }

        /// <summary>
        /// Opens the template, loads the data and runs FlexCel over it, returning the filled
        /// workbook. Every failure path shows a prompt before it returns null.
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
                            // Each table in the dataset, LeavCost included, is registered under
                            // its own name for the template.
                            fr.AddTable(ds);


                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("LeaveCodeFrom", ddlLvCodeFrom.SelectedItem.Text.Trim());
                            fr.SetValue("LeaveCodeTo", ddlLvCodeTo.SelectedItem.Text.Trim());
                            // Period comes from the login session, the same value LoadData filters
                            // by.
                            fr.SetValue("Period", ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period);
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            // The chb4 checkbox reaches the template as the value Paging, which is
                            // P when checked and empty otherwise.
                            if (chb4.Checked)
                            {
                                fr.SetValue("Paging", "P");
                            }
                            else 
                            {
                                fr.SetValue("Paging", ""); 
                            }


                            // Run fills the opened template in place, so the same xls object is
                            // returned.
                            fr.Run(xls);

                            return xls;
                        }
                        else
                            return null;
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
                // collection is forced before the user is asked to narrow the range.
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
        /// Loads costing rows into table LeavCost for the session period and the selected code and
        /// department ranges, then returns the connection's whole dataset.
        /// </summary>
        private DataSet LoadData()
        {
            base.OpenDB();

            string strValue = "0";
            // A checked chb3 becomes the flag 1, otherwise 0, passed as the adapter's last
            // argument.
            if (chb3.Checked)
                strValue = "1";

            adpLeave.OpenLeaveCostingTablebyDep(ref DbConn, false, "LeavCost", ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period, ddlLvCodeFrom.SelectedValue.Trim(), ddlLvCodeTo.SelectedValue.Trim(), ddlDepFrom.SelectedValue.Trim(), ddlDepTo.SelectedValue.Trim(), strValue);
             
            base.CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Streams the report as a download in the chosen format. Response.End stops the page after
        /// the bytes are written, so no page markup follows the file.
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
                            // length.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCostingReport.xls");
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
                                // PDF pages are landscape A4, and only sheet 1, made active just
                                // before, is exported.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCostingReport.pdf");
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
