/*
 * Builds a payroll query report as an Excel workbook from a template and shows it in a FlexCel
 * HTML viewer. Page_Load copies the report options from session into fields on every request, and
 * on the first load only it calls CreateReport. CreateReport asks GetGenerateFilename for a
 * template path, loads the data and masks NEW_IC values when required. It then lets an uploaded
 * copy replace the local template, has WriteToExcel rewrite the template layout, opens it, and
 * fills it with FlexCelReport using the data and header values. The finished workbook (or null) is
 * stored in Session["ReportWriter_xls"] and bound to the viewer. Failures are shown as prompts and
 * produce null rather than an exception.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Shared;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterReport : EPayrollBasePage
    {
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Static, so one lock object is shared by every request in the application; CreateReport
        /// holds it while a template file on disk is rewritten and then opened.
        /// </summary>
        private static readonly object TemplateFileLock = new object();

        protected ScriptManager ScriptManager;

        protected System.Web.UI.WebControls.Button btnExcel;
        protected System.Web.UI.WebControls.Button btnPDF;
        protected System.Web.UI.WebControls.Button btnSaveText;
        protected System.Web.UI.WebControls.Button btnBack;
        protected System.Web.UI.WebControls.Button btnHidden;
        protected AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderRptList;
        protected System.Web.UI.WebControls.Panel PanelReportList;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox txtDescr;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.DropDownList ddlFormat;
        protected System.Web.UI.WebControls.Label lblMsg;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnRptCancel;

        /// <summary>
        /// Options are re-read from session on every request, postbacks included, but the report
        /// itself is only built when the page is first loaded.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Each optional key becomes a trimmed string, or "" when it is missing or empty,
                // so later code can compare against "" without null checks.
                sCycle = (Session["sCycleText"] != null && !string.IsNullOrEmpty(Session["sCycleText"].ToString())) ? Session["sCycleText"].ToString().Trim() : "";
                sOrigCycle = (Session["sCycle"] != null && !string.IsNullOrEmpty(Session["sCycle"].ToString())) ? Session["sCycle"].ToString().Trim() : "";
                // Unlike the optional keys, the token is cast without a null check, so a missing
                // token throws and is reported by the catch at the end of this method.
                sUserId = ((EPayrollToken)Session["EpayrollToken"]).SUserId.ToUpper();
                sReportId = (Session["sReportId"] != null && !string.IsNullOrEmpty(Session["sReportId"].ToString())) ? Session["sReportId"].ToString().Trim() : "";
                sReportType = (Session["sReportType"] != null && !string.IsNullOrEmpty(Session["sReportType"].ToString())) ? Session["sReportType"].ToString().Trim() : "";
                sGroupby1 = (Session["sGroupby1"] != null && !string.IsNullOrEmpty(Session["sGroupby1"].ToString())) ? Session["sGroupby1"].ToString().Trim() : "";
                sGroupby2 = (Session["sGroupby2"] != null && !string.IsNullOrEmpty(Session["sGroupby2"].ToString())) ? Session["sGroupby2"].ToString().Trim() : "";
                sGroupby3 = (Session["sGroupby3"] != null && !string.IsNullOrEmpty(Session["sGroupby3"].ToString())) ? Session["sGroupby3"].ToString().Trim() : "";
                sGroupby4 = (Session["sGroupby4"] != null && !string.IsNullOrEmpty(Session["sGroupby4"].ToString())) ? Session["sGroupby4"].ToString().Trim() : "";
                sGroupby1Desc = (Session["sGroupDesc1"] != null && !string.IsNullOrEmpty(Session["sGroupDesc1"].ToString())) ? Session["sGroupDesc1"].ToString().Trim() : "";
                sGroupby2Desc = (Session["sGroupDesc2"] != null && !string.IsNullOrEmpty(Session["sGroupDesc2"].ToString())) ? Session["sGroupDesc2"].ToString().Trim() : "";
                sGroupby3Desc = (Session["sGroupDesc3"] != null && !string.IsNullOrEmpty(Session["sGroupDesc3"].ToString())) ? Session["sGroupDesc3"].ToString().Trim() : "";
                sGroupby4Desc = (Session["sGroupDesc4"] != null && !string.IsNullOrEmpty(Session["sGroupDesc4"].ToString())) ? Session["sGroupDesc4"].ToString().Trim() : "";
                sOrderbySeq = (Session["sOrderbySeq"] != null && !string.IsNullOrEmpty(Session["sOrderbySeq"].ToString())) ? Session["sOrderbySeq"].ToString().Trim() : "";
                sGrandTotal = (Session["sGrandTotal"] != null && !string.IsNullOrEmpty(Session["sGrandTotal"].ToString())) ? Session["sGrandTotal"].ToString().Trim() : "";
                sIncludeResign = (Session["sIncludeResign"] != null && !string.IsNullOrEmpty(Session["sIncludeResign"].ToString())) ? Session["sIncludeResign"].ToString().Trim() : "";
                sPeriodFrom = (Session["sPeriodFrom"] != null && !string.IsNullOrEmpty(Session["sPeriodFrom"].ToString())) ? Session["sPeriodFrom"].ToString().Trim() : "";
                sPeriodTo = (Session["sPeriodTo"] != null && !string.IsNullOrEmpty(Session["sPeriodTo"].ToString())) ? Session["sPeriodTo"].ToString().Trim() : "";
                sExcludeExportHeader = (Session["ReportWriterExcludeHeaderTextExport"] != null && !string.IsNullOrEmpty(Session["ReportWriterExcludeHeaderTextExport"].ToString())) ? Session["ReportWriterExcludeHeaderTextExport"].ToString().Trim() : "";
                sRetrieveLatestRecord = (Session["ReportWriterRetrieveLatestRecord"] != null && !string.IsNullOrEmpty(Session["ReportWriterRetrieveLatestRecord"].ToString())) ? Session["ReportWriterRetrieveLatestRecord"].ToString().Trim() : "";

                // These keys are read with ToString directly, so each must be present in session
                // or the load stops in the catch below.
                IncludeZero = Session["IncludeZero"].ToString();
                ExcludeZeroValue = Session["ExcludeZeroValue"].ToString();
                IncludeDataBeforeHired = Session["IncludeDataBeforeHired"].ToString();
                PrintAllEmployees = Session["PrintAllEmployees"].ToString();
                // PrintRemark is only read for one customised company setting; otherwise the field
                // keeps whatever value it already had.
                if (EPayrollSession.Customize_Company == "TORRIVAN") PrintRemark = Session["PrintRemark"].ToString();
                SubTotal = Session["SubTotal"].ToString();

                // The period label is derived from the start of the range only; sPeriodTo is used
                // just for the "F" report type in CreateReport.
                sPeriod = "FOR PERIOD " + adpReportWriter.GetMonthAndYear(sPeriodFrom);
                // Any non-empty NewPage value counts as set; CreateReport then passes "P" as the
                // matching PagingGB value.
                sPageFlag = Session["NewPage1"] != null && !string.IsNullOrEmpty(Session["NewPage1"].ToString()) ? Session["NewPage1"].ToString() : "";
                sPageFlag2 = Session["NewPage2"] != null && !string.IsNullOrEmpty(Session["NewPage2"].ToString()) ? Session["NewPage2"].ToString() : "";
                sPageFlag3 = Session["NewPage3"] != null && !string.IsNullOrEmpty(Session["NewPage3"].ToString()) ? Session["NewPage3"].ToString() : "";
                sPageFlag4 = Session["NewPage4"] != null && !string.IsNullOrEmpty(Session["NewPage4"].ToString()) ? Session["NewPage4"].ToString() : "";

                if (!Page.IsPostBack)
                {

                    ExcelFile xls = CreateReport();

                    Session["ReportWriter_xls"] = null;

                    // The result is stored even when it is null, so a workbook left from an
                    // earlier report does not stay under this key after a failed build.
                    Session["ReportWriter_xls"] = xls;

                    if (xls != null)
                    {
                        // FlexCel sheet indexes start at 1, so the first sheet is shown.
                        xls.ActiveSheet = 1;

                        // The viewer writes the images for its HTML export into the solution's
                        // images/Flexcel folder.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                    else
                        MsgBox.ErrPrompt(this, adpReportWriter.ErrMsg);

                }
            }
            catch (Exception ex)
            {
                // The error is shown as a prompt and the page still renders, with the viewer left
                // without a workbook.
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }


        /// <summary>
        /// Opens the database, loads the company profile into the "CompanyTable" table of DbConn's
        /// dataset and returns the trimmed COMPANY value of its first row. It returns "" when the
        /// table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string strReturn = string.Empty;

            bool bCompanyTable = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bCompanyTable)
            {
                return "";
            }
            else
            {
                DataRow dtCompanyTable = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                strReturn = dtCompanyTable["COMPANY"].ToString().Trim();

                base.CloseDB();

                return strReturn;
            }
        }
        /// <summary>
        /// Chooses a template path under "Template/" from how many grouping levels are set,
        /// sReportType, the session RPTTYPE ("T" when missing) and the header-export flag. Example:
        /// groups "DEPT", "", "", "" with sReportType "D", RPTTYPE missing and flag "0" give
        /// "Template/EmployeeTransaction_D_1.xls"; flag "1" gives "..._D_1_WOH.xls". It returns ""
        /// when no case matches.
        /// </summary>
        private string GetGenerateFilename(string sGroupby1, string sGroupby2, string sGroupby3, string sGroupby4)
        {
            string strFilename = "";
            // Only one shift is made: an empty first level takes the second level's value. The
            // parameters are local copies, so the page fields are left unchanged.
            if (string.IsNullOrEmpty(sGroupby1) && !string.IsNullOrEmpty(sGroupby2)) { sGroupby1 = sGroupby2; sGroupby2 = ""; }

            string sRptType = (Session["RPTTYPE"] != null && !string.IsNullOrEmpty(Session["RPTTYPE"].ToString())) ? Session["RPTTYPE"].ToString().Trim() : "T";

            if (sGroupby1 == "" && sGroupby2 == "")
            {
                if (sRptType == "F")
                {
                    // The header template is used only when the flag is non-empty and not "1".
                    // With RPTTYPE "F" there is no without-header template, so the name stays ""
                    // and CreateReport shows the not-supported message.
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_F.xls";                    
                }
                else
                {
                    // An empty flag is treated like "1", so it falls through to the _WOH template.
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction.xls";
                    else strFilename = "Template/EmployeeTransaction_WOH.xls";
                }
            }
            // The one-level case only applies to sReportType "D".
            if (sGroupby1 != "" && sGroupby2 == "" && sReportType == "D")
            {
                if (sRptType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_1_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_1.xls";
                    else strFilename = "Template/EmployeeTransaction_D_1_WOH.xls";
                }
            }
            // The else-if chain tests four levels, then three, then two. Example: levels 1 to 3
            // set and level 4 empty skip this branch and take _D_3.
            if (sGroupby1 != "" && sGroupby2 != "" && sGroupby3 != "" && sGroupby4 != "" && sReportType == "D")
            {
                if (sRptType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_4_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_4.xls";
                    else strFilename = "Template/EmployeeTransaction_D_4_WOH.xls";
                }
            }
            else if (sGroupby1 != "" && sGroupby2 != "" && sGroupby3 != "" && sReportType == "D")
            {
                if (sRptType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_3_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_3.xls";
                    else strFilename = "Template/EmployeeTransaction_D_3_WOH.xls";
                }
            }
            else if (sGroupby1 != "" && sGroupby2 != "" && sReportType == "D")
            {
                if (sRptType == "F")
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_2_F.xls";
                }
                else
                {
                    if (!string.IsNullOrEmpty(sExcludeExportHeader) && sExcludeExportHeader != "1") strFilename = "Template/EmployeeTransaction_D_2.xls";
                    else strFilename = "Template/EmployeeTransaction_D_2_WOH.xls";
                }
            }

            // For sReportType "S", the header flag, RPTTYPE and levels 3 and 4 are ignored, and
            // these assignments overwrite any earlier choice.
            if (sGroupby1 != "" && sGroupby2 == "" && sReportType == "S") strFilename = "Template/EmployeeTransaction_S_1.xls";
            if (sGroupby1 != "" && sGroupby2 != "" && sReportType == "S") strFilename = "Template/EmployeeTransaction_S_2.xls";
            // "" results, for example, when grouping is set and sReportType is neither "D" nor
            // "S".
            return strFilename;
        }

        /// <summary>
        /// Returns the filled workbook, or null after a message has been shown. A null from
        /// LoadData ends in null with no prompt from this method.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string strReport = GetGenerateFilename(sGroupby1, sGroupby2, sGroupby3, sGroupby4);

                // An empty template name means no template matched the options, and the else
                // branch explains why.
                if (!string.IsNullOrEmpty(strReport))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        ds = LoadData();
                        if (ds != null)
                        {
                            // WriteToExcel rewrites the shared template, so writing and opening it are done by one
                            // request at a time.
                            lock (TemplateFileLock)
                            {
                            #region --> Data Tables Get From Empserv <--
                            try
                            {
                                // When masking applies to this user, every table that has a NEW_IC
                                // column has the value in each row replaced before the data
                                // reaches the report.
                                if (EPayrollSession.IsMaskNricByUserId)
                                {
                                    if (ds != null && ds.Tables.Count > 0)
                                    {
                                        for (int i = 0; i < ds.Tables.Count; i++)
                                        {
                                            if (ds.Tables[i].Columns.Contains("NEW_IC"))
                                            {
                                                foreach (DataRow drEmpserv in ds.Tables[i].Rows)
                                                {
                                                    drEmpserv["NEW_IC"] = MaskNRIC(drEmpserv["NEW_IC"].ToString().Trim());
                                                }
                                            }
                                        }
                                    }
                                }

                                // The template name is the part after "Template/". For example,
                                // "Template/EmployeeTransaction_D_2.xls" is looked for as
                                // "../Upload/Query/EmployeeTransaction_D_2.xls". The local file is
                                // deleted first because File.Copy without overwrite throws when
                                // the destination exists.
                                string path = Server.MapPath("../Upload/Query/" + strReport.Split('/')[1]);
                                string copyto = Server.MapPath("Template");
                                if (File.Exists(path))
                                {
                                    if (File.Exists(Server.MapPath(strReport))) File.Delete(Server.MapPath(strReport));
                                    copyto = Path.Combine(copyto, Path.GetFileName(path));
                                    File.Copy(path, copyto);
                                }

                                // This must run before xls.Open so that the opened file already
                                // has the layout written from DbConn's dataset.
                                WriteToExcel(ref DbConn, sGroupby1, sGroupby2, sReportType);
                            }
                            catch (Exception ex)
                            {
                                // Returning from inside the lock block releases the lock.
                                MsgBox.ErrPrompt(Page, ex.Message.ToString());
                                return null;
                            }
                            #endregion

                            // The file is opened inside the lock so that another request cannot
                            // rewrite it between WriteToExcel and Open. After this the workbook is
                            // in memory, so filling it needs no lock.
                            xls.Open(MapPath(strReport));
                            }
                            // Each table in the dataset is registered under its own name for the
                            // template's data ranges.
                            fr.AddTable(ds);

                            // GetCompanyName opens its own database connection for this value.
                            fr.SetValue("CompanyName", GetCompanyName());
                            // "ALL" is shown when no query code is selected.
                            fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode.ToString().Trim() : "ALL"));
                            // The date parts are unpadded strings; for example, day 5 gives "5",
                            // not "05".
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            // The "F" type shows the raw from-to range. Other types get the title
                            // and the month-and-year label built in Page_Load.
                            if (Session["RPTTYPE"] != null && !string.IsNullOrEmpty(Session["RPTTYPE"].ToString()) && Session["RPTTYPE"].ToString().Trim() == "F")
                            {
                                fr.SetValue("Period", sPeriodFrom + " to " + sPeriodTo);
                            }
                            else
                            {
                                // ReportTitle must be in session or ToString throws. It is set
                                // again below for all types, so "F" reports also get the title.
                                fr.SetValue("Report", Session["ReportTitle"].ToString().Trim().ToUpper());
                                fr.SetValue("Period", sPeriod);
                            }

                            string strSCycle = sCycle;

                            // Apostrophes are stripped from the cycle text; for example, "'End
                            // Month'" becomes "End Month".
                            if (sCycle.Contains("'")) strSCycle = sCycle.Replace("'", string.Empty);
                            else strSCycle = sCycle;

                            // When every cycle is selected, the joined list is shown as "Full
                            // Month".
                            if (strSCycle == "End Month/Mid Month/Special Period/Bonus Period/Week 1/Week 2/Week 3/Week 4/Week 5")
                                strSCycle = "Full Month";

                            fr.SetValue("Cycle", strSCycle);

                            // Levels after the first get an " AND " prefix. For example,
                            // descriptions "Department" and "Grade" with the others blank give
                            // "Department", " AND Grade", "", "", which read "Department AND
                            // Grade" when placed side by side.
                            fr.SetValue("Groupby1", sGroupby1Desc.Trim() == "" ? "" : sGroupby1Desc);
                            fr.SetValue("Groupby2", sGroupby2Desc.Trim() == "" ? "" : " AND " + sGroupby2Desc);
                            fr.SetValue("Groupby3", sGroupby3Desc.Trim() == "" ? "" : " AND " + sGroupby3Desc);
                            fr.SetValue("Groupby4", sGroupby4Desc.Trim() == "" ? "" : " AND " + sGroupby4Desc);
                            fr.SetValue("Report", Session["ReportTitle"].ToString().Trim().ToUpper());
                            // The data must contain a table named EMPTRAX, or this line throws and
                            // the outer catch handles it.
                            fr.SetValue("ReportCount", ds.Tables["EMPTRAX"].Rows.Count.ToString());
                            fr.SetValue("FooterMessage", FooterMsg.ADDFooterMessage());
                            fr.SetValue("UserId", sUserId);

                            // The paging values are only set when a flag is present; otherwise the
                            // template sees them as unset.
                            if (!string.IsNullOrEmpty(sPageFlag)) fr.SetValue("PagingGB1", "P");
                            if (!string.IsNullOrEmpty(sPageFlag2)) fr.SetValue("PagingGB2", "P");
                            if (!string.IsNullOrEmpty(sPageFlag3)) fr.SetValue("PagingGB3", "P");
                            if (!string.IsNullOrEmpty(sPageFlag4)) fr.SetValue("PagingGB4", "P");

                            // Run fills the opened workbook in place, and the same object is
                            // returned.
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
                    string sRptFile = (Session["RPTTYPE"] != null && !string.IsNullOrEmpty(Session["RPTTYPE"].ToString())) ? Session["RPTTYPE"].ToString().Trim() : "T";

                    if(sRptFile == "F") MsgBox.MsgPrompt(this, "Exclude Header and Footer option is not supported for Financial Report");
                    else MsgBox.MsgPrompt(this, "Invalid file path for template!");

                    return null;
                }

            }
            catch (Exception ex)
            {
                // Detection relies on the exception text. A collection is forced before the user
                // is asked to use a shorter date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else if (ex.Message.Contains("EMPSERV Data having incomplete or missing data"))
                {
                    // This data-completeness error is shown as an information prompt, not as an
                    // error.
                    MsgBox.MsgPrompt(Page, ex.Message);
                    return null;
                }
                else
                {
                    // The database layer's own error text is preferred when it has one.
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg)) MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    else MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }
        /// <summary>
        /// Writes the report's layout into its template (GetGenerateFilename), which CreateReport then fills
        /// (ReportWriterAdapter.WriteEmpTraxTemplate).
        /// </summary>
        private void WriteToExcel(ref DbConnect DbConn, string sGroupby1, string sGroupby2, string sReportType)
        {
            // Computes the template path with the same inputs as CreateReport, so it rewrites the
            // very file CreateReport opens. Levels 3 and 4 come from the page fields, not from
            // parameters.
            Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter.WriteEmpTraxTemplate(DbConn.dbDataSet,
                Server.MapPath(GetGenerateFilename(sGroupby1, sGroupby2, sGroupby3, sGroupby4)));
        }
    }
}
