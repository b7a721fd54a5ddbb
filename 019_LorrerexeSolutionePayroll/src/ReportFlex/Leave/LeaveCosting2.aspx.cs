/*
 * Builds a leave costing report for a chosen range of department codes and shows it in an on-page
 * viewer or sends it as an Excel or PDF download. On the first request, Page_Load fills the From
 * and To department lists and opens the range dialog. Every preview or export click calls
 * CreateReport, which fills the LeaveCostingReport2.xls template through FlexCelReport. It uses
 * the data set from LoadData, the company name and values from the session and the clock. Each
 * database step wraps its adapter call in OpenDB and CloseDB. Results land in the page's shared
 * DbConn.dbDataSet under fixed table names.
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
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Leave
{
    public partial class LeaveCosting2 : EPayrollBasePage
    {
        /// <summary>
        /// The adapters are created with each page instance, so every request uses its own set.
        /// </summary>
        private EmployeeAdapter adpEmp = new EmployeeAdapter();
        private LeaveBalanceAdapter adpLeave = new LeaveBalanceAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        public LeaveCosting2()
        {
        }

        /// <summary>
        /// Chooses the output branch in ExportReport: PDF gets its own branch, and any other value
        /// is saved as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        };

        /// <summary>
        /// Both values are read from session tokens on every request, including postbacks, before
        /// any handler runs.
        /// </summary>
        protected string sUserId = String.Empty;
        protected string sYear = String.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Both session tokens must exist: a missing entry casts to null, and reading its
            // property throws a NullReferenceException.
            this.sUserId = ((EPayrollToken)Context.Session["EPayrollToken"]).SUserId;
            this.sYear = ((LoginToken)Context.Session["LoginToken"]).Year;

            if (!Page.IsPostBack)
            {
                // Each list is preselected with row 0 of the table that its own bind just loaded.
                // With "AZ" and "ZA" passed as types, the From and To defaults can differ.
                BindDepartmentCode(ddlDepFrom, "AZ");
                ddlDepFrom.SelectedValue = DbConn.dbDataSet.Tables["DepartmentCode"].Rows[0]["Code"].ToString().Trim();

                BindDepartmentCode(ddlDepTo, "ZA");
                ddlDepTo.SelectedValue = DbConn.dbDataSet.Tables["DepartmentCode"].Rows[0]["Code"].ToString().Trim();

                ModalPopupExtenderDialogue.Show();
            }
        }

        /// <summary>
        /// Loads leave codes into the given list, showing CodeDesc and posting Code. Nothing in
        /// this page calls it.
        /// </summary>
        protected void BindLeaveCode(DropDownList ddl, string sType)
        {
            OpenDB();
            bool t1 = this.adpLeave.OpenLeaveCodeTable(ref DbConn, false, "LeaveCode", sType);
            ddl.DataSource = DbConn.dbDataSet.Tables["LeaveCode"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();

            CloseDB();
        }

        protected void BindDepartmentCode(DropDownList ddl, string sType)
        {
            OpenDB();
            bool t1 = this.adpLeave.OpenDepartmentTable(ref DbConn, false, "DepartmentCode", sType);
            ddl.DataSource = DbConn.dbDataSet.Tables["DepartmentCode"];
            ddl.DataTextField = "CodeDesc";
            ddl.DataValueField = "Code";
            ddl.DataBind();

            CloseDB();
        }

        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderDialogue.Show();
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                xls.ActiveSheet = 1;
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        private string GetGenerateFilename()
        {
            return "../Template/LeaveCostingReport2.xls";
        }

        /// <summary>
        /// Returns the filled workbook, or null after a message has been shown. Callers only need
        /// to check for null. Every exception, including one from GetCompanyName or LoadData, is
        /// caught here and turned into a prompt.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string templatepath = GetGenerateFilename();

                if (!String.IsNullOrEmpty(templatepath))
                {
                    xls.Open(Page.MapPath(templatepath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet DS = new DataSet();
                        // LoadData returns the whole shared data set, so AddTable exposes every
                        // table loaded in it to the template, not only "LeavCost".
                        DS = LoadData();

                        if (DS != null)
                        {
                            fr.AddTable(DS);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Period", ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period);
                            // Dates are passed as unpadded strings, so 5 March gives Days "5" and
                            // Months "3".
                            fr.SetValue("Days", (System.DateTime.Now.Day.ToString()));
                            fr.SetValue("Months", (System.DateTime.Now.Month.ToString()));
                            fr.SetValue("Years", (System.DateTime.Now.Year.ToString()));
                            fr.SetValue("Time", (System.DateTime.Now.ToLongTimeString()));
                            fr.SetValue("UserId", sUserId);

                            // The template receives "P" when the checkbox is ticked and an empty
                            // string otherwise, and can branch on it.
                            if (chb4.Checked)
                                fr.SetValue("Paging", ("P"));
                            else
                                fr.SetValue("Paging", (""));

                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            return null;//Error occurs when loading the data to the table
                        }
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // An out-of-memory failure is recognised by searching the exception message text,
                // not by its type, and gets a specific message after a forced collection.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads COMPANY from row 0 of the company profile table. An empty table throws here, and
        /// that exception reaches CreateReport's handler.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            String sCompanyName = String.Empty;
            bool t1 = this.adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!t1) { return ""; }

            DataRow rowCompany = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            sCompanyName = rowCompany["COMPANY"].ToString().Trim();
            CloseDB();

            return sCompanyName;
        }

        /// <summary>
        /// The department range comes from the current dropdown selections, trimmed. On postback
        /// these are the values the user picked in the dialog.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();

            adpLeave.OpenLeaveCostingTablebyDep2(ref DbConn, false, "LeavCost",
                                                            ddlDepFrom.SelectedValue.Trim(),
                                                            ddlDepTo.SelectedValue.Trim());
            CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Builds the report again for each export rather than reusing the preview, so the output
        /// reflects the current dropdown and checkbox values.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string templatepath = GetGenerateFilename();

                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // The PDF uses rotated A4 (landscape) and exports only sheet 1, which
                            // is set active just before.
                            pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);

                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            // The stream is rewound before ToArray, though ToArray copies the
                            // whole buffer regardless of position. Content-Length uses the
                            // stream's full length.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCostingReport.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the request by throwing ThreadAbortException, so
                            // nothing after it in this request runs.
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are recalculated across the workbook with a factor of 1
                        // before saving to the stream.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms);
                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=LeaveCostingReport.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
    }
}
