/*
 * Shows a total paid-out report, built from a FlexCel template, in an on-page HTML viewer, and
 * lets the user download it as Excel or PDF. The selection criteria (group-by keys, employee
 * range, periods, cycle, department and order) are session values that must be set before this
 * page is requested. On first load, CreateReport picks a template by which group-by keys are
 * filled. LoadData runs the matching adapter query into TRXTABLE and adds a one-row GTotal table
 * of column sums, and the filled workbook is handed to the viewer. Each export button rebuilds the
 * report the same way and streams the result.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.AspNet;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public class TotalPaidOutReport : EPayrollBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Panel pancelRpt;
        protected Button btnExportExcel;
        protected Button btnExportPDF;
        protected Button btnBack;
        protected FlexCelAspViewer FlexCelAspViewer1;

        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private TotalPaidOutAdapter adpTotalPaidOut = new TotalPaidOutAdapter();

        protected string sEmpNoFrom = string.Empty;
        protected string sEmpNoTo = string.Empty;
        /// <summary>
        /// These fields are copied from session in every Page_Load. An empty group-by key means
        /// that grouping level is not used.
        /// </summary>
        protected string sGroupby1 = string.Empty;
        protected string sGroupby2 = string.Empty;

        /// <summary>
        /// Excel is also the default branch in ExportReport, so any value other than PDF produces
        /// an .xls file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing session key makes ToString throw here, so all four keys must be set before
            // this page is opened.
            sGroupby1 = Session["Groupby1"].ToString().Trim();
            sGroupby2 = Session["Groupby2"].ToString().Trim();
            sEmpNoFrom = (Session["EmpNoFrom"].ToString());
            sEmpNoTo = (Session["EmpNoTo"].ToString());

            // The viewer is filled only on first load. The export buttons regenerate the workbook
            // instead of reusing this one.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so the viewer shows the first sheet.
                    // Images it renders go to the images/Flexcel folder under the solution path.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        #endregion

        #region GetCompanyName
        //Step 1 - Get Company Name
        protected string GetCompanyName()
        {
            base.OpenDB();

            string CompanyName = string.Empty;
            // Returns the first row's COMPANY value, trimmed. When the adapter returns false the
            // header name is empty, and when the table has no rows Rows[0] throws.
            bool blnReturn = adpCompanyname.OpenTableCompanyProfile(ref base.DbConn, false, "CompanyTable");

            if (blnReturn == false)
            {
                return "";
            }

            DataRow rowtable = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            CompanyName = rowtable["COMPANY"].ToString().Trim();
            base.CloseDB();
            return CompanyName;
        }
        #endregion

        #region GetGenerateFilename
        /// <summary>
        /// Chooses the template by which group-by keys are set. Neither key gives the employee
        /// layout, only the first gives BY1, and both give BY2. When only the second key is set,
        /// the final else also picks the employee layout.
        /// </summary>
        private string GetGenerateFilename()
        {
            if ((sGroupby1 == "") && (sGroupby2 == ""))
            {
                return "Template/TotalPaidOutReport_EMP.xls";
            }
            else if ((sGroupby1 != "") && (sGroupby2 == ""))
            {
                return "Template/TotalPaidOutReport_BY1.xls"; 
            }
            else if ((sGroupby1 != "") && (sGroupby2 != ""))
            {
                return "Template/TotalPaidOutReport_BY2.xls"; 
            }
            else
                return "Template/TotalPaidOutReport_EMP.xls";
            
        }
        #endregion
        #region CreateReport
        /// <summary>
        /// Create FlexCel Report with data
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile Result = new XlsFile(true);
                string generateFilename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(generateFilename))
                {
                    Result.Open(MapPath(generateFilename));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet oTREmployeeList = new DataSet();
                        oTREmployeeList = LoadData();

                        // LoadData returns null only when the chosen adapter call returns false,
                        // and then the no-transaction message is shown instead of a report.
                        if (oTREmployeeList != null)
                        {
                            fr.AddTable(oTREmployeeList);

                            fr.SetValue("CompanyName", GetCompanyName());
                            // Day, month and year are plain unpadded numbers, e.g. 5 March gives 5
                            // and 3. The long time string follows the server's culture.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("PeriodFrom", Session["PeriodFrom"].ToString());
                            fr.SetValue("PeriodTo", Session["PeriodTo"].ToString());
                            fr.SetValue("UserId", Session["UserId"].ToString());

                            // Sets the EmpNo label to the range when both bounds are filled,
                            // otherwise to ALL, as the data is only filtered by a full range.
                            if ((sGroupby1 == "") && (sGroupby2 == ""))
                            {
                                if ((Session["EmpNoFrom"].ToString().Trim() == "" ) || (Session["EmpNoTo"].ToString().Trim() == ""))
                                {
                                   fr.SetValue("EmpNo", "ALL");
                                }

                                if ((Session["EmpNoFrom"].ToString().Trim() != "") && (Session["EmpNoTo"].ToString().Trim() != ""))
                                {
                                    fr.SetValue("EmpNo", "From " + Session["EmpNoFrom"].ToString().Trim() + " To " + Session["EmpNoTo"].ToString().Trim());
                                }

                            }

                            if ((sGroupby1 != "") && (sGroupby2 == ""))
                            {
                                // The group-by labels are the keys reformatted by GetString, e.g.
                                // DEPT_CODE is shown as Dept code.
                                fr.SetValue("GB1", GetString(sGroupby1));
                            }
                            
                            if ((sGroupby1 != "") && (sGroupby2 != ""))
                            {
                                fr.SetValue("GB1", GetString(sGroupby1));
                                fr.SetValue("GB2", GetString(sGroupby2));
                            }

                            fr.Run(Result);

                            return Result;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "No Payroll transaction for the period selected.");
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
                // Only messages containing OutOfMemoryException get the size message, after a
                // forced collection. Any other error shows its own text. Both paths return null,
                // so nothing is displayed or exported.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();

                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Load the  Data
        /// </summary>
        /// 
        private DataSet LoadData()
        {
            // Every criterion is read from session, so Cycle, PeriodFrom, PeriodTo, FROMTODEP and
            // Orderby must all be present, or ToString throws.
            TotalPaidOutProfileItem myTotalPaidOutProfileItem = new TotalPaidOutProfileItem();
            myTotalPaidOutProfileItem.Cycle = Session["Cycle"].ToString().Trim();
            myTotalPaidOutProfileItem.PeriodFrom = Session["PeriodFrom"].ToString();
            myTotalPaidOutProfileItem.PeriodTo = Session["PeriodTo"].ToString();
            myTotalPaidOutProfileItem.EmpNoFrom = sEmpNoFrom;
            myTotalPaidOutProfileItem.EmpNoTo = sEmpNoTo;
            myTotalPaidOutProfileItem.DepFrom = Session["FROMTODEP"].ToString().Trim();
            myTotalPaidOutProfileItem.Orderby = Session["Orderby"].ToString().Trim();

            // Each branch matches one template layout and fills TRXTABLE in the shared
            // connection's dataset. A false return from the adapter makes the whole method return
            // null.
            if ((sGroupby1 == "") && (sGroupby2 == ""))
            {
                base.OpenDB();
                if (adpTotalPaidOut.OpenPaidOutbyEmployee(ref base.DbConn, false, myTotalPaidOutProfileItem, "TRXTABLE", EPayrollSession.Country) == false)
                {
                    return null;
                }
            }

            if ((sGroupby1 != "") && (sGroupby2 == ""))
            {
                base.OpenDB();
                myTotalPaidOutProfileItem.Groupby1 = sGroupby1;
                if (adpTotalPaidOut.OpenPaidOutBySummary1(ref base.DbConn, false, myTotalPaidOutProfileItem, "TRXTABLE", EPayrollSession.Country) == false)
                {
                    return null;
                }
            }

            if ((sGroupby1 != "") && (sGroupby2 != ""))
            {
                base.OpenDB();
                myTotalPaidOutProfileItem.Groupby1 = sGroupby1;
                myTotalPaidOutProfileItem.Groupby2 = sGroupby2;
                if (adpTotalPaidOut.OpenPaidOutBySummary2(ref base.DbConn, false, myTotalPaidOutProfileItem, "TRXTABLE", EPayrollSession.Country) == false)
                {
                    return null;
                }
            }

            #region Get Grand Total
            // Clone copies only the columns and constraints of TRXTABLE, not its rows, giving an
            // empty table shaped like the detail data.
            DataTable dt = DbConn.dbDataSet.Tables["TRXTABLE"].Clone();
            dt.TableName = "GTotal";

            List<string> keys = new List<string>() { "EMPCODE", "EMPNAME", "GB1", "GB2" };
            DataColumnCollection cols = dt.Columns;
            // The primary key is cleared first, because a column that belongs to a primary key
            // cannot be removed.
            dt.PrimaryKey = null;
            // Identity and group columns are dropped where present, so GTotal keeps only amount
            // columns. Those not set below stay null in the total row.
            foreach (string key in keys) { if (cols.Contains(key)) cols.Remove(key); }            
            
            DataRow drGrandTotal = dt.NewRow();
            // Each total is the column sum over all TRXTABLE rows, e.g. GRSWAGE values 1000 and
            // 2500 give 3500. With no rows Compute returns DBNull, so that cell is empty.
            drGrandTotal["GRSWAGE"] = DbConn.dbDataSet.Tables["TRXTABLE"].Compute("SUM(GRSWAGE)", "");
            drGrandTotal["ERCPF"] = DbConn.dbDataSet.Tables["TRXTABLE"].Compute("SUM(ERCPF)", "");
            drGrandTotal["FWL"] = DbConn.dbDataSet.Tables["TRXTABLE"].Compute("SUM(FWL)", "");
            drGrandTotal["SDF"] = DbConn.dbDataSet.Tables["TRXTABLE"].Compute("SUM(SDF)", "");           
            drGrandTotal["TPAIDOUT"] = DbConn.dbDataSet.Tables["TRXTABLE"].Compute("SUM(TPAIDOUT)", "");
            dt.Rows.Add(drGrandTotal);

            // Adding GTotal to the same dataset lets the template reach it by name beside
            // TRXTABLE. The whole dataset is returned, so every table it holds goes to
            // FlexCelReport.
            DbConn.dbDataSet.Tables.Add(dt);
            #endregion

            base.CloseDB();

            return DbConn.dbDataSet;
           
        }
        #endregion

        #region Export Report
        /// <summary>
        /// Rebuilds the workbook from the current session criteria and streams it as PDF or Excel.
        /// Nothing is sent when CreateReport returned null.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)                            
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string generateFilename = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport Pdf = new FlexCelPdfExport())
                            {
                                // The PDF uses A4 pages and replaces all fonts through the font
                                // mapping. Only sheet 1, made active here, is exported between
                                // BeginExport and EndExport.
                                Pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                Pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                Pdf.Workbook = xls;
                                Pdf.BeginExport(ms);
                                Pdf.ExportSheet();
                                Pdf.EndExport();
                                ms.Position = 0;
                                // Clears buffered page output, and Response.End below stops the
                                // page lifecycle, so the response holds only the file bytes.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=TotalPaidOut.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are autofit across the workbook before the .xls is saved
                            // into memory and sent.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=TotalPaidOut.xls");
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
        #endregion
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // The target path is relative to this page's folder.
            Response.Redirect("TotalPaidOutIndex.aspx");
        }

        /// <summary>
        /// Turns a group-by key into a label: underscores become spaces, the first character is
        /// kept as is, and the rest is lower-cased, e.g. EMP_GRADE gives Emp grade. The key must
        /// not be empty, since Substring(0, 1) needs at least one character; callers only pass
        /// non-empty keys.
        /// </summary>
        protected string GetString(string sGroupby)
        {
            string sbyCount = string.Empty;

            sGroupby = sGroupby.Replace("_", " ");

            sbyCount = sGroupby.Substring(0, 1);

            return sbyCount + sGroupby.Substring(1, sGroupby.Length - 1).ToLower();
        }
    }
}
