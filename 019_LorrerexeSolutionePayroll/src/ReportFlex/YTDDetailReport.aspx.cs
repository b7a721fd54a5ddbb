/*
 * Builds a year-to-date payroll detail report from filter values held in session, fills a FlexCel
 * template with it and shows the result in an in-page viewer. Page_Load reads the filters on every
 * request. On the first request, CreateReport picks a template through GetGenerateFilename, pulls
 * tables through LoadData, binds them with header values, and stores the finished workbook in
 * session. ExportReport later reads that session workbook back and streams it as PDF or Excel, so
 * an export can only work after a first load has succeeded. btnSave_Click builds the report again
 * and passes it to the report-saving adapter with the user's name, description and format.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using System.IO;
using Lorrerex.DataUtil;
using FlexCel.Pdf;
using System.Text;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class YTDDetailReport : EPayrollBasePage
    {
        /// <summary>
        /// Payroll adapter that fills the report tables into the DbConn dataset; its ErrMsg is what
        /// the page shows when CreateReport returns null.
        /// </summary>
        YTDDtlAdapterNew adpPayRoll = new YTDDtlAdapterNew();
        /// <summary>
        /// Used only by btnSave_Click, to get a new report ID and to store the built workbook.
        /// </summary>
        FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        /// <summary>
        /// Filter values are copied from session on every request, postbacks included, so button
        /// handlers see the same values that CreateReport used.
        /// </summary>
        protected string strCycle = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strMonth = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        /// <summary>
        /// Which of the two grouping keys are empty decides both the template chosen in
        /// GetGenerateFilename and the branch taken in LoadData.
        /// </summary>
        protected string strGroupby1 = string.Empty;
        protected string strGroupby2 = string.Empty;
        protected string strOrderby = string.Empty;
        protected string strHeads = string.Empty;
        protected string strDepartments = string.Empty;
        /// <summary>
        /// "0" means the template gets an empty Paging value; any other value sends "P".
        /// </summary>
        protected string sPageFlag = string.Empty;

        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Selects which branch ExportReport runs.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };


        protected void Page_Load(object sender, EventArgs e)
        {
            // Each Session entry is read with ToString, so every one of these keys must already be
            // set before this page loads; a missing key throws before any report work starts.
            strCycle = Session["strCycle"].ToString().Trim();
            strPeriodFrom = Session["PeriodFrom"].ToString().Trim();
            strPeriodTo = Session["PeriodTo"].ToString().Trim();
            strMonth = Session["strMonth"].ToString();
            strEmpNoFrom = Session["strEmpNoFrom"].ToString().Trim();
            strEmpNoTo = Session["strEmpNoTo"].ToString().Trim();
            strGroupby1 = Session["strGroupby1"].ToString().Trim();
            strGroupby2 = Session["strGroupby2"].ToString().Trim();
            strOrderby = Session["strOrderby"].ToString().Trim();
            sPageFlag = Session["PageFlag"].ToString().Trim();

            // The report is built only on the first request; the export postbacks reuse the
            // workbook kept in session instead of querying again.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    Session["YTDDetail_Report"] = null;
                    // Kept in session so the export handlers can stream this same workbook on a
                    // later postback.
                    Session["YTDDetail_Report"] = xls;
                    // FlexCel sheet indexes start at 1, so this selects the first sheet for the
                    // viewer.
                    xls.ActiveSheet = 1;//Set to frist sheet
                    // The viewer writes images into the solution's images/Flexcel folder, mapped
                    // to a physical path on the server.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
                else
                {
                    // A null workbook comes from a failed adapter call, a missing template or a
                    // caught exception; the adapter's error text is shown in place of the viewer.
                    FlexCelAspViewer1.Visible = false;
                    labMessage.Visible = true;
                    labMessage.Text = adpPayRoll.ErrMsg;
                }
            }
            GC.Collect();
        }



        /// <summary>
        /// Opens the database, loads the company profile into CompanyTable and returns the trimmed
        /// COMPANY value from its first row; returns an empty string when the adapter reports
        /// failure.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string CompanyName = string.Empty;

            bool result = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!result)
            {
                return "";
            }
            else
            {
                // Expects at least one profile row; with an empty table, Rows[0] throws.
                System.Data.DataRow Crow = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                CompanyName = Crow["COMPANY"].ToString().Trim();

            }

            this.CloseDB();
            return CompanyName;
        }

        /// <summary>
        /// Chooses the template from which grouping keys are set and from the FlexCel.AspNet DLL
        /// version read as an integer. For example, version 55 with only Groupby2 set gives
        /// Template/YTDReport_BY1_5_5_0.xls, while an empty version string counts as 0 and selects
        /// the _5_1_0 variant. Both one-key cases share the BY1 template because LoadData moves a
        /// lone Groupby2 into GB1.
        /// </summary>
        private string GetGenerateFilename()
        {
            string fileSuffix = "_5_5_0";
            string fileTwoSuffix = "_5_1_0";

            // A version string that is not a whole number makes Convert.ToInt32 throw here.
            int intFileVersion = !string.IsNullOrEmpty(UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;

            if (strGroupby1 == "" && strGroupby2 == "")
            {
                return "Template/YTDReport" + (intFileVersion >= 55 ? fileSuffix : fileTwoSuffix) + ".xls";
            }
            else if (strGroupby1 != "" && strGroupby2 == "")
                return "Template/YTDReport_BY1" + (intFileVersion >= 55 ? fileSuffix : fileTwoSuffix) + ".xls";
            else if (strGroupby1 == "" && strGroupby2 != "")
                return "Template/YTDReport_BY1" + (intFileVersion >= 55 ? fileSuffix : fileTwoSuffix) + ".xls";
            else
                return "Template/YTDReport_BY2" + (intFileVersion >= 55 ? fileSuffix : fileTwoSuffix) + ".xls";
        }

        /// <summary>
        /// Create the report,fill data 
        /// </summary>
        /// <returns>ExcelFile</returns>
        private ExcelFile CreateReport()
        {
            // Any exception from opening the template, loading data or running the report is
            // caught below and turned into a prompt and a null result.
            try
            {
                //create a new Excel file
                XlsFile xls = new XlsFile(true);

                // The relative template path is resolved against the page with MapPath before
                // opening.
                string strGenerateFile = GetGenerateFilename();
                if (!string.IsNullOrEmpty(strGenerateFile))
                {
                    //open the template file in Excel
                    xls.Open(MapPath(strGenerateFile));

                    //  Load the data and send to FlexCelReport
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // LoadData returns null when any adapter call fails; the report is then
                        // abandoned and null is returned.
                        ds = LoadData();

                        if (ds != null)
                        {
                            // Adding the whole dataset exposes each of its tables (EMPTABLE,
                            // TRXTABLE, SUMTABLE, CASHTYPE and the rest) to the template under its
                            // own table name.
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            // For example, periods 01 and 12 give "FROM PERIOD 01 TO 12".
                            fr.SetValue("MonthAndYear", "FROM PERIOD " + strPeriodFrom + " TO " + strPeriodTo);
                            fr.SetValue("Month", strMonth);
                            // Print date and time come from the server clock at build time, with
                            // day, month, year and time passed as separate template values.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("Groupby1", strGroupby1);
                            fr.SetValue("Groupby2", strGroupby2);

                            // These two session keys are also read with ToString and must be
                            // present.
                            fr.SetValue("QueryString", Session["QueryString"].ToString().Trim());
                            fr.SetValue("UserId", Session["sUserId"].ToString());
                            // Header text depends on the customised-company setting: "STE" gets
                            // "TALMS" and every other value gets "MSO".
                            if (EPayrollSession.Customize_Company == "STE")
                            {
                                fr.SetValue("HeaderMSO", "TALMS");
                            }
                            else
                                fr.SetValue("HeaderMSO", "MSO");

                            // Paging flag if "P" for print
                            if (sPageFlag == "0")
                                fr.SetValue("Paging", "");
                            else
                                fr.SetValue("Paging", "P");
                            // Run expands the template in place, so the workbook returned is the
                            // same XlsFile that was opened above.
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
                // The out-of-memory case is detected from text in the exception message and gets a
                // prompt to shorten the date range; other errors show their own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;

            }

        }


        /// <summary>
        /// Opens the database and fills the DbConn dataset with employee, transaction, summary,
        /// bank and count tables through the branch that matches the grouping keys. It then marks
        /// employees that have no matching transaction rows for deletion. Returns null as soon as
        /// any adapter call reports failure, otherwise the whole dataset.
        /// </summary>
        private DataSet LoadData()
        {
            //Open DB connection
            base.OpenDB();

            PayrollProfileItem objPayrollProfile = new PayrollProfileItem();
            objPayrollProfile.EmpNoFrom = strEmpNoFrom;
            objPayrollProfile.EmpNoTo = strEmpNoTo;
            // The cast expects a List<ListItem> under YTDEmployeeList; if the entry is absent,
            // null is assigned.
            objPayrollProfile.EmployeeList = (System.Collections.Generic.List<ListItem>)Session["YTDEmployeeList"];
            objPayrollProfile.Period = strPeriodFrom;
            objPayrollProfile.Period2 = strPeriodTo;
            // The current period comes from the login token kept in session, not from the page
            // filters.
            objPayrollProfile.CurrentPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.Trim();
            objPayrollProfile.Cycle = strCycle;
            objPayrollProfile.GB1 = strGroupby1;
            objPayrollProfile.GB2 = strGroupby2;

            // With only Groupby2 chosen, the keys are swapped so the adapter sees the single key
            // as GB1, which is why both one-key branches below call the same GB1 adapter methods.
            if (strGroupby1 == "" && strGroupby2 != "")
            {
                objPayrollProfile.GB1 = strGroupby2;
                objPayrollProfile.GB2 = strGroupby1;
            }

            // Exactly one of the four branches runs, because each tests a different
            // empty/non-empty pair of the original page fields, which the swap above does not
            // change.
            if (strGroupby1 == "" && strGroupby2 == "")
            {
                if (!adpPayRoll.OpenEmployeeTableByFilter(ref this.DbConn, false, objPayrollProfile, "EMPTABLE"))
                    return null;

                if (!adpPayRoll.OpenTrxTableByFilter(ref this.DbConn, false, objPayrollProfile, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                    return null;

                // CASHTYPE and CASHTYPE1 are filled by the same call with the same profile, under
                // two table names.
                if (!adpPayRoll.OpenBankTrxTable(ref this.DbConn, false, objPayrollProfile, "CASHTYPE"))
                    return null;

                if (!adpPayRoll.OpenBankTrxTable(ref this.DbConn, false, objPayrollProfile, "CASHTYPE1"))
                    return null;

                if (!adpPayRoll.OpenEmpCountbyPeriod(ref this.DbConn, false, objPayrollProfile, "EMPCOUNT"))
                    return null;

                // Employee rows with no transaction row for their EMP_NO are passed to Delete;
                // AcceptChanges after the branches then drops them from EMPTABLE.
                foreach (DataRow drow in this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] selectedRows;
                    // Single quotes in the key are doubled so the value stays one literal in the
                    // Select filter, e.g. AB'C becomes 'AB''C'.
                    selectedRows = this.DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + drow["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (selectedRows.Length == 0)
                    {
                        drow.Delete();
                    }
                }
            }


            if (strGroupby1 != "" && strGroupby2 == "")
            {
                if (!adpPayRoll.OpenEmpTableByGB1(ref this.DbConn, false, objPayrollProfile, "EMPTABLE"))
                    return null;

                if (!adpPayRoll.OpenTrxTableByGB1(ref this.DbConn, false, objPayrollProfile, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                    return null;

                if (!adpPayRoll.OpenBankTrxTable(ref this.DbConn, false, objPayrollProfile, "CASHTYPE"))
                    return null;

                // The grouped branches load PAYTABLE through the GB1 bank call instead of a second
                // CASHTYPE1 table.
                if (!adpPayRoll.OpenBankTrxTablebyGB1(ref this.DbConn, false, objPayrollProfile, "PAYTABLE"))
                    return null;

                if (!adpPayRoll.OpenEmpCountbyPeriod(ref this.DbConn, false, objPayrollProfile, "EMPCOUNT"))
                    return null;

                foreach (DataRow drow in this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] selectedRows;
                    // An employee row is kept only when some transaction has both the same EMPCODE
                    // and the same GB1 value as that row.
                    selectedRows = this.DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + drow["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and GB1='" + drow["GB1"].ToString().Trim().Replace("'", "''") + "'");
                    if (selectedRows.Length == 0)
                    {
                        drow.Delete();
                    }
                }
            }

            if (strGroupby1 == "" && strGroupby2 != "")
            {
                // Same calls as the Groupby1 branch; the swap above has already put the chosen key
                // into GB1.
                if (!adpPayRoll.OpenEmpTableByGB1(ref this.DbConn, false, objPayrollProfile, "EMPTABLE"))
                    return null;

                if (!adpPayRoll.OpenTrxTableByGB1(ref this.DbConn, false, objPayrollProfile, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                    return null;

                if (!adpPayRoll.OpenBankTrxTable(ref this.DbConn, false, objPayrollProfile, "CASHTYPE"))
                    return null;

                if (!adpPayRoll.OpenBankTrxTablebyGB1(ref this.DbConn, false, objPayrollProfile, "PAYTABLE"))
                    return null;

                if (!adpPayRoll.OpenEmpCountbyPeriod(ref this.DbConn, false, objPayrollProfile, "EMPCOUNT"))
                    return null;

                foreach (DataRow drow in this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] selectedRows;
                    selectedRows = this.DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + drow["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and GB1='" + drow["GB1"].ToString().Trim().Replace("'", "''") + "'");
                    if (selectedRows.Length == 0)
                    {
                        drow.Delete();
                    }
                }
            }

            if (strGroupby1 != "" && strGroupby2 != "")
            {
                if (!adpPayRoll.OpenEmpTableByGB2(ref this.DbConn, false, objPayrollProfile, "EMPTABLE"))
                    return null;

                if (!adpPayRoll.OpenTrxTableByGB2(ref this.DbConn, false, objPayrollProfile, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                    return null;

                if (!adpPayRoll.OpenBankTrxTable(ref this.DbConn, false, objPayrollProfile, "CASHTYPE"))
                    return null;

                // PAYTABLE is still loaded with the GB1 call even when both keys are set.
                if (!adpPayRoll.OpenBankTrxTablebyGB1(ref this.DbConn, false, objPayrollProfile, "PAYTABLE"))
                    return null;

                if (!adpPayRoll.OpenEmpCountbyPeriod(ref this.DbConn, false, objPayrollProfile, "EMPCOUNT"))
                    return null;

                foreach (DataRow drow in this.DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] selectedRows;
                    // Here EMPCODE, GB1 and GB2 must all match for an employee row to be kept.
                    selectedRows = this.DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + drow["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and GB1='" + drow["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2='" + drow["GB2"].ToString().Trim().Replace("'", "''") + "'");
                    if (selectedRows.Length == 0)
                    {
                        drow.Delete();
                    }
                }
            }
            base.CloseDB();
            // Commits the deletions so the template only sees employees that have transactions.
            this.DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
            base.CloseDB();

            // Returns the connection's own DataSet object, including every table loaded above.
            return this.DbConn.dbDataSet;
        }

        /// <summary>
        /// Streams the workbook kept in session by Page_Load as a download named Payroll.pdf or
        /// Payroll.xls; nothing is sent when the session holds no workbook.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["YTDDetail_Report"] as ExcelFile;

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string strGenerateFile = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {

                                    // PDF pages are A4 landscape, the same paper size that
                                    // btnSave_Click records.
                                    TPaperSize sizeOfPaper = TPaperSize.A4Rotated;

                                    pdf.PageSize = new TPaperDimensions(sizeOfPaper);
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    // BeginExport, ExportSheet and EndExport must run in this
                                    // order; only the active sheet, the first one, is written.
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();

                                    pdf.EndExport();
                                    // The stream is rewound after writing; Content-Length uses its
                                    // full length.
                                    stream.Position = 0;

                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";

                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    // Response.End stops the rest of the page from rendering into
                                    // the download and ends the request.
                                    Response.End();
                                }
                                break;
                            }
                        case ReportFormat.Excel:
                            {
                                // Row heights are autofitted before saving; float.Parse("1")
                                // simply yields 1.0 for the last argument.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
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

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, System.EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("YTDDetailReportIndex.aspx");
        }

        /// <summary>
        /// Shows the save dialog and pre-fills the report name from the period filters read in
        /// Page_Load.
        /// </summary>
        protected void btnSaveReport_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderRptList.Show();
            txtName.Text = "YTD Detail Report From Period " + strPeriodFrom + " to " + strPeriodTo;
        }

        /// <summary>
        /// Rebuilds the workbook from the current session filters instead of using the session
        /// copy, then stores it under a newly fetched report ID.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ExcelFile xls = CreateReport();
            FlexReportProfileItem objFlexReportProfile = new FlexReportProfileItem();

            base.OpenDB();
            // The ID is fetched on its own short connection before the profile fields are filled.
            objFlexReportProfile.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            base.CloseDB();

            // Single quotes are doubled in the free-text fields before they reach the adapter.
            objFlexReportProfile.ReportName = txtName.Text.ToString().Trim().Replace("'", "''");
            objFlexReportProfile.ReportDescr = txtDescr.Text.ToString().Trim().Replace("'", "''");
            objFlexReportProfile.ReportFormat = ddlFormat.SelectedValue.ToString().Trim();
            // Paper size is fixed to A4Rotated, the same as the PDF export.
            objFlexReportProfile.PaperSizes = "A4Rotated";
            objFlexReportProfile.Remarks = txtRemark.Text.ToString().Trim().Replace("'", "''");
            // The saving user is taken from the EPayrollToken session entry and upper-cased.
            objFlexReportProfile.AddUser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            objFlexReportProfile.AddDate = DateTime.Now.ToString();
            objFlexReportProfile.IsShare = "0";

            base.OpenDB();
            bool result = adpFlexReport.SaveReportToFile(ref DbConn, false, xls, objFlexReportProfile);
            base.CloseDB();
        }
    }
}
