/*
 * Builds the leave deduction report from data read through LeaveDeductionReportAdapter and fills a
 * FlexCel Excel template with it. The result is either shown in the embedded HTML viewer or sent
 * to the browser as an Excel or PDF download. On the first request Page_Load reads the filter item
 * from session, and LoadData puts the tables tblRecon and tblDeduLeav into the shared DbConn
 * dataset and caches that dataset in ViewState. CreateReport then turns the dataset into a
 * workbook. The export buttons reuse the cached dataset when it is there, run it through the same
 * CreateReport and stream the output. Data access needs OpenDB before it and CloseDB after it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class LeaveDeductionReport_ReportFlex : EPayrollBasePage 
    {
        #region "Variable"

        /// <summary>
        /// Holds the outcome of the latest adapter call made in LoadData.
        /// </summary>
        protected bool bResult = false;
        protected string sUserId = "";
        protected string sPeriod = "";
        protected string sCycle = "";

        /// <summary>
        /// Row count of tblRecon, set in CreateReport and sent to the template as "reconcount". It
        /// stays 0 when that table is missing or empty.
        /// </summary>
        protected int empconcount=0;
        /// <summary>
        /// Row count of tblDeduLeav, sent to the template as "empcount". It stays 0 when that table
        /// is missing or empty.
        /// </summary>
        protected int empcount = 0;

        /// <summary>
        /// ExportReport treats PDF as its own case, and any other value, Excel included, produces
        /// an .xls download.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        /// <summary>
        /// Page_Load replaces this with the session object on every request, so all methods below
        /// read and write that session instance. LoadData also writes CYCLE into it.
        /// </summary>
        LeaveDeductionReportItem item = new LeaveDeductionReportItem();
        #endregion

        # region " Event Handler "
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Upper-cased and later written to the template as UserId. The code expects the
            // payroll token to be in session.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            item = (LeaveDeductionReportItem)Session["itemLDR"];
            // Period and cycle are read only when a login token exists. Otherwise they stay empty,
            // and LoadData copies the empty cycle into the item.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
                sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
            }
            // The report is built for the viewer only on the first request. Export postbacks
            // rebuild it inside ExportReport.
            if (!IsPostBack)
            {
                OpenDB();

                DataSet dset =LoadData();

                // LoadData returns null after any failed adapter call. The page then shows the
                // connection error and stops without building a workbook.
                if (dset == null)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    return;
                }
                // The template is chosen from item.FILTERTYPE, which also controls the heading
                // values set in CreateReport.
                ExcelFile xls = CreateReport(dset, item.FILTERTYPE);
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet for the
                    // HTML viewer.
                    xls.ActiveSheet = 1;
                    // Folder for images the viewer writes during HTML export. It sits under the
                    // solution name returned by PathUtil.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }

                CloseDB();
            }
        }


        #endregion

        # region " Function "

        /// <summary>
        /// Create Report for Flexcel
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet, string reporttype)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string TemplateStr = "";

                // "PERIOD" selects the reconciliation template. Every other filter type, including
                // "DATE" and "NONE", uses the plain template.
                if(reporttype=="PERIOD")
                {
                    TemplateStr = "Template/LeaveDeductionReport_RECONCILIATION.xls";
                }
                else
                {
                    TemplateStr = "Template/LeaveDeductionReport.xls";
                }

                if (TemplateStr != "")
                {
                    xls.Open(MapPath(TemplateStr));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // The counts are set only when the table exists and has rows. Because
                            // the fields belong to this page instance, they start at 0 on each
                            // request.
                            if (dataSet.Tables["tblRecon"] != null && dataSet.Tables["tblRecon"].Rows.Count > 0)
                                empconcount = dataSet.Tables["tblRecon"].Rows.Count;

                            if (dataSet.Tables["tblDeduLeav"] != null && dataSet.Tables["tblDeduLeav"].Rows.Count > 0)
                                empcount = dataSet.Tables["tblDeduLeav"].Rows.Count;

                            // Registers every table in the dataset under its own name, so the
                            // template can refer to tblRecon and tblDeduLeav directly.
                            fr.AddTable(dataSet);

                            // GetCompanyName queries through DbConn, so the connection must
                            // already be open.
                            fr.SetValue("CompanyName", GetCompanyName());
                            // Example: FILTERTYPE "DATE" gives "Leave Date: " followed by the from
                            // and to dates in the server's short date format. A filter type
                            // outside the three listed sets no report_type value.
                            if (item.FILTERTYPE == "PERIOD")
                            {
                                fr.SetValue("report_type", "Period: " + item.PERIOD);
                            }
                            if (item.FILTERTYPE == "DATE")
                            {
                                fr.SetValue("report_type", "Leave Date: " + item.FROMDATE.ToShortDateString() + " - " + item.TODATE.ToShortDateString());
                            }
                            if (item.FILTERTYPE == "NONE")
                            {
                                fr.SetValue("report_type", "");
                            }
                            // The run date goes in as separate day, month and year values, with
                            // the time in long format.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            // Only the reconciliation template receives the reconciliation count.
                            if (item.FILTERTYPE == "PERIOD")
                            {
                                fr.SetValue("reconcount", empconcount.ToString());
                                fr.SetValue("empcount", empcount.ToString());
                            }
                            else
                            {
                                fr.SetValue("empcount", empcount.ToString());
                            }
                            fr.SetValue("filtername", item.FILTERNAME.ToUpper());
                            
                            // Run fills the opened template in place, and that same object is
                            // returned to the caller.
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
                // The exception is recognised by its message text. Every failure returns null,
                // which the callers treat as having no report to show or export.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns DbConn.dbDataSet holding tblDeduLeav and a tblRecon table that may be empty, or
        /// null after showing the error from a failed call.
        /// </summary>
        private DataSet LoadData()
        {
            DataTable tbl = new DataTable();
            LeaveDeductionReportAdapter adt = new LeaveDeductionReportAdapter();
            // The cycle must be on the item before the adapter calls that receive it.
            item.CYCLE = sCycle;
           
            if (item.FILTERTYPE == "PERIOD")
            {
                // This check runs only for a period filter, and it must succeed. The
                // reconciliation rows are then loaded only when item.EMPRECONLIST is not empty.
                bResult = adt.CheckLDReconciliation(ref DbConn,item);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    return null;
                }
                if (item.EMPRECONLIST != string.Empty)
                {
                    bResult = adt.GetReconciliationReport(ref DbConn, "tblRecon", item);
                }
            }

            // When no reconciliation rows were loaded, an empty tblRecon with these five columns
            // is added. The template's references to it still resolve, and CreateReport's count
            // stays 0.
            if (DbConn.dbDataSet.Tables["tblRecon"] == null)
            {
                DataTable tbl1 = new DataTable("tblRecon");
                tbl1.Columns.Add("EMP_NO", typeof(System.String));
                tbl1.Columns.Add("EMP_NAME", typeof(System.String));
                tbl1.Columns.Add("LEAVETYPE", typeof(System.String));
                tbl1.Columns.Add("LDAYS", typeof(System.Single));
                tbl1.Columns.Add("PDAYS", typeof(System.Single));
                DbConn.dbDataSet.Tables.Add(tbl1);
            }

            // Deduction rows go into tblDeduLeav. A failure here ends the load with null.
            bResult = adt.GetDeductionLeave(ref DbConn, "tblDeduLeav",item);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                return null;
            }
            else
            {
                // Cached so that export postbacks can rebuild the report without querying again.
                ViewState["dataset"] = DbConn.dbDataSet;
                return DbConn.dbDataSet;
            }

        }


        #endregion


        #region "Controller Event"
        /// <summary>
        /// The try/finally wraps the export in OpenDB/CloseDB, because ExportReport may call
        /// LoadData and GetCompanyName. The finally block still runs when Response.End aborts the
        /// request.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                ExportReport(ReportFormat.Excel,item.FILTERTYPE);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                ExportReport(ReportFormat.PDF, item.FILTERTYPE);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("LeaveDeductionReport.aspx");
        }
        #endregion


        #region "Export Report"
        /// <summary>
        /// Falls back to LoadData when ViewState holds no dataset. Nothing is written when
        /// CreateReport returns null.
        /// </summary>
        public void ExportReport(LeaveDeductionReport_ReportFlex.ReportFormat reportFormat, string reportype)
        {
            // Using Viewstate for Export report
            DataSet ds = null;
            if (ViewState["dataset"] != null)
            {
                ds = (DataSet)ViewState["dataset"];
            }
            else
            {
                ds = LoadData();
            }

            ExcelFile xls = CreateReport(ds, reportype);
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {

                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Every font is replaced with a PDF standard font when the PDF is
                                // written.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                // ExportSheet writes only the active sheet, so the first sheet is
                                // selected before the export starts.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;

                                // BeginExport, ExportSheet and EndExport must run in this order to
                                // produce a complete PDF in the stream.
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                // Rewinds the stream after writing. The bytes sent come from
                                // ToArray, which copies the whole buffer.
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveDeductionReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops processing of this request once the file has
                                // been flushed.
                                Response.End();
                            }
                            break;

                        default:
                            // Fits row heights across the workbook before it is saved.
                            // float.Parse("1") gives 1 whatever the culture.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveDeductionReport.xls");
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

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row of CompanyTable, or "" when the
        /// adapter call fails.
        /// </summary>
        protected string GetCompanyName()
        {
            string sCompanyName = string.Empty;

            CompanynameAdapter adtCompName = new CompanynameAdapter();
            bool b = adtCompName.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (b == false)
            {
                return "";
            }
            else
            {
                DataRow dr1 = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = dr1["COMPANY"].ToString().Trim();
                adtCompName = null;
                return sCompanyName;
            }
        }

    }

    #endregion

}
