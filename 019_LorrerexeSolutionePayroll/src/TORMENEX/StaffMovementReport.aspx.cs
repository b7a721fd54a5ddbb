/*
 * Lets the user pick a payroll period and downloads the staff movement report for it as an Excel
 * file built from a FlexCel template; ExportReport can also produce a PDF. On the first load, the
 * period list is filled from the period table and set to the login period. Each export click runs
 * CreateReport, which asks LoadData for the PT table of the selected period in DbConn's shared
 * dataset. CreateReport expands the template with that data and hands the workbook to
 * ExportReport, which streams it and ends the response.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Text;

using Infragistics.WebUI.UltraWebGrid;
using ICSharpCode.SharpZipLib.Zip;



using RestSharp;
using Newtonsoft.Json;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;

using EO.Web;
using Aspose.Cells;


using System.ServiceModel;

using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.AspNet;


namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class StaffMovementReport : EPayrollBasePage
    {
        EmployeeAdapter adpTrnEmployee = new EmployeeAdapter();
        /// <summary>
        /// Fills the PT table for one period.
        /// </summary>
        StaffMovementAdapter adpStaffMove = new StaffMovementAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Supplies the rows for the period list.
        /// </summary>
        PeriodAdapter adpPeriod = new PeriodAdapter();

        protected string sPeriod = string.Empty;
        protected string sUserId = string.Empty;

        #region enum
        public enum ReportFormat { Excel = 1, PDF }
        #endregion 

        #region Event

        /// <summary>
        /// The user id is read from the session token on every request. The session must hold
        /// EPayrollToken, and on the first request LoginToken as well, or the member access after
        /// the cast throws.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (!Page.IsPostBack)
            {
                string sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                BindDDLPeriod(ddlPeriod, sYear);
            }
        }

        /// <summary>
        /// Adds one item per PERIOD row with only Value set, and ASP.NET then shows that value as
        /// the item's text, which is why LoadData can read SelectedItem.Text. The requested period
        /// must be one of the added values, or setting SelectedValue throws.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();

            if (!adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0))
            {
                return;
            }
            else
            {
                foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = row["PERIOD"].ToString().Trim();
                    ddl.Items.Add(li);
                }
                DbConn.dbDataSet.Tables["Period"].Dispose();
            }
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }

        /// <summary>
        /// Preview produces the Excel download rather than an on-page view.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        #endregion

        /// <summary>
        /// Returns the trimmed COMPANY value of the first company-profile row, or an empty string
        /// when the adapter reports failure.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyName = string.Empty;

            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
            { return ""; }
            else
            {
                strCompanyName = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            }

            CloseDB();

            return strCompanyName;
        }

        /// <summary>
        /// Turns a numeric month string into its English name: "03" or "3" gives "March". Anything
        /// outside 1 to 12 gives an empty string, and non-digits make int.Parse throw.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            switch (int.Parse(sMonth))
            {
                case 1: sMonth = "January";
                    break;
                case 2: sMonth = "February";
                    break;
                case 3: sMonth = "March";
                    break;
                case 4: sMonth = "April";
                    break;
                case 5: sMonth = "May";
                    break;
                case 6: sMonth = "June";
                    break;
                case 7: sMonth = "July";
                    break;
                case 8: sMonth = "August";
                    break;
                case 9: sMonth = "September";
                    break;
                case 10: sMonth = "October";
                    break;
                case 11: sMonth = "November";
                    break;
                case 12: sMonth = "December";
                    break;
                default: sMonth = "";
                    break;
            }
            return sMonth;
        }

        private string GetGenerateFilename()
        {
            return "StaffMovementReport.xls";
        }

        /// <summary>
        /// The template is only run when LoadData returns a dataset; otherwise null comes back and
        /// ExportReport sends nothing. Exceptions are shown in a message box and also give null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string s_Filename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(s_Filename))
                {
                    xls.Open(MapPath(s_Filename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsData = new DataSet();
                        dsData = LoadData();
                        if (dsData != null)
                        {
                            fr.AddTable(dsData);
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        { return null; }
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
                // The out-of-memory case is found by searching the message text, and the user is
                // asked for a shorter range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the selected item's text, which equals its value because BindDDLPeriod sets only
        /// Value. Returns DbConn's own dataset, so the template sees every table it holds, PT
        /// included.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();
            adpStaffMove.OpenStaffMovementforTORMENEX(ref DbConn, false, "PT", ddlPeriod.SelectedItem.Text.Trim());
            CloseDB();

            return DbConn.dbDataSet;
        }


        /// <summary>
        /// Streams the workbook as StaffMovement.pdf or StaffMovement.xls and ends the response.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string s_Filename = GetGenerateFilename();
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // The PDF uses A4 pages, and only the first sheet is written, since
                            // FlexCel sheet indexes start at 1.
                            TPaperSize letter = TPaperSize.A4;
                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(letter);
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "StaffMovement.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";

                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are autofitted across the workbook with an adjustment factor
                        // of 1 before the file is saved.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(stream);
                        stream.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "StaffMovement.xls");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        // Response.End stops the page so that no HTML follows the file bytes.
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
