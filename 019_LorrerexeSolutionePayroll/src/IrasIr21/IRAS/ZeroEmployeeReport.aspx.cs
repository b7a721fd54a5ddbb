/*
 * Shows a report of zero-pay employees built from a StringBuilder found in
 * Session["session_zeropayemp"], and lets the user download the same text. On the first request
 * only, CreateEmptyReport fills the FormZeroEmployee.xls template through FlexCelReport and
 * Page_Load hands the workbook to the FlexCel viewer. btnExportToText_Click reads the same session
 * value and ExportToText writes it as a plain-text attachment. When the session value is missing,
 * the viewer gets no workbook and the export shows "Record not found.".
 */
#region Using

using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

using eclib = Lorrerex.WebUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.AspNet;

using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS;
#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class ZeroEmployeeReport : EPayrollBasePage
    {
        #region Private Variable
        private CommonClass item = new CommonClass();
        private string sCompanyName = string.Empty;
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Holds the session text once it is read; each handler replaces it from the session
        /// instead of building it here.
        /// </summary>
        StringBuilder sb = new StringBuilder();
        #endregion

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the first request; a postback such as the export click
            // skips it.
            if (!Page.IsPostBack)
            {
                Session["success_year_off_assessment"] = null;

                #region FlexcelView

                OpenDB();

                ExcelFile excelFile = CreateEmptyReport();

                // A null workbook means no session data or an error already shown, and the viewer
                // is left without a workbook.
                if (excelFile != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet.
                    excelFile.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/Images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = excelFile;
                }
                CloseDB();
                #endregion

            }
        }
        #endregion
        #region Create Report
        /// <summary>
        /// Opens the template, sets the CompanyName, Date, Time and ZeroPayEmployee values and runs
        /// the report into the workbook. Returns null when the session text is absent or any step
        /// throws; exceptions are shown to the user instead of being passed up.
        /// </summary>
        private ExcelFile CreateEmptyReport()
        {
            try
            {
                ExcelFile xls = new XlsFile(true);
                string srcFileName = "../../IrasIr21/IRAS_Template/FormZeroEmployee.xls";
                if (!String.IsNullOrEmpty(srcFileName))
                {
                    xls.Open(MapPath(srcFileName));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        #region -- Set Parameter & Datasource
                        if (Session["session_zeropayemp"] != null)
                        {
                            sb = (StringBuilder)(Session["session_zeropayemp"]);
                        }
                        else
                        {
                            return null;
                        }

                        #endregion
                        report.SetValue("CompanyName", item.sCompanyName);
                        // Date and Time come from the server clock, formatted in the current
                        // culture.
                        report.SetValue("Date", DateTime.Now.ToShortDateString());
                        report.SetValue("Time", DateTime.Now.ToLongTimeString());

                        // The whole session text goes into a single report value.
                        report.SetValue("ZeroPayEmployee", sb.ToString());

                        report.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    eclib.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Memory exhaustion is detected from the exception text; a collection is forced
                // before the user is told to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    eclib.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    eclib.MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }
        #endregion
        #region Export to Text
        private void ExportToText(StringBuilder sb)
        {
            // Drops any buffered page output so the download holds only the text; Response.End
            // then stops the page from rendering after it.
            Response.ClearContent();
            Response.AddHeader("Content-Disposition", "attachment;filename=ZeroPayEmployee.txt");
            Response.ContentType = "text/plain";
            Response.Write(sb.ToString());
            Response.End();
        }
        protected void btnExportToText_Click(object sender, System.EventArgs e)
        {
            // Without session data there is nothing to export, so only an error prompt is shown.
            if (Session["session_zeropayemp"] != null)
            {
                sb = (StringBuilder)(Session["session_zeropayemp"]);
            }
            else
            {
                eclib.MsgBox.ErrPrompt(Page, "Record not found.");
                return;
            }
            ExportToText(sb);
        }
    #endregion
    }
}
