/*
 * Builds a spreadsheet report from an Excel template and offers the same data as a text download,
 * both drawing on the StringBuilder stored in session under "session_zeropayemp". On the first
 * non-postback request, the page opens the database, fills the template with the company name, the
 * current date and time, and the session text, then closes the database. The export button reads
 * the same session entry and streams it as a plain-text attachment.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using ObjectLayer;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ZeroEmployeeReport : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Runs only on a fresh request, so postbacks such as the export click leave this
                // session entry as it is.
                Session["success_year_off_assessment"] = null;
                
                OpenDB();

                // CreateEmptyReport catches its own exceptions and returns null, so CloseDB below
                // is still reached when building fails.
                FlexCel.Core.ExcelFile xls = CreateEmptyReport();
                if(xls != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet.
                    xls.ActiveSheet = 1;                    
                }

                CloseDB();
                
            }
        }

        private FlexCel.Core.ExcelFile CreateEmptyReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                string strReportFullPath = "../IrasTemplate/FormZeroEmployee.xls";

                if (!string.IsNullOrEmpty(strReportFullPath)) {

                    xls.Open(MapPath(strReportFullPath));

                    using (FlexCel.Report.FlexCelReport flexReport = new FlexCel.Report.FlexCelReport())
                    {                     
                        // With no session text there is nothing to fill in, so it returns null
                        // before Run; the using block still disposes the report.
                        if (Session["session_zeropayemp"] != null)
                            sb = (StringBuilder)Session["session_zeropayemp"];
                        else
                            return null;

                        flexReport.SetValue("CompanyName", item.sCompanyName);
                        flexReport.SetValue("Date", DateTime.Now.ToShortDateString());
                        flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                        // The whole accumulated text goes into this single template field.
                        flexReport.SetValue("ZeroPayEmployee", sb.ToString());
                        
                        flexReport.Run(xls);                       
                        return xls;
                    }
                }
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // The case is chosen by the message text, not by the exception type.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                }
                return null;
            }
        }

        private void ExportToText(StringBuilder sb) 
        {
            // Clearing first drops any page markup already buffered, and Response.End stops the
            // page, so the download holds only this text.
            Response.ClearContent();
            Response.AddHeader("Content-Disposition", "attachment;filename=ZeroPayEmployee.txt");
            Response.ContentType = "text/plain";
            Response.Write(sb.ToString());
            Response.End();
        }

        CommonClass item = new CommonClass();
        private string sCompanyName = string.Empty;
        /// <summary>
        /// Both CreateEmptyReport and the export handler replace this with the session-stored
        /// builder before reading it.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        protected void btnExportToText_Click(object sender, EventArgs e)
        {
            if (Session["session_zeropayemp"] != null)
                sb = (StringBuilder)Session["session_zeropayemp"];
            else
            {
                MsgBox.ErrPrompt(Page, "Record not found.");
                return;
            }

            ExportToText(sb);
        }
    }
}
