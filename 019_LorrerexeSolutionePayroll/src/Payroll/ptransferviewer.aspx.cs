/*
 * Sends the transfer report to the browser as an inline PDF while the page initialises. The
 * Crystal ReportDocument is loaded from the .rpt file on the first request of a session and cached
 * there, so later requests reuse that object.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using CrystalDecisions;
using CrystalDecisions.CrystalReports;
using CrystalDecisions.Shared;

using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class ptransferviewer : EPayrollBasePage
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument oRpt;

            // The file is loaded only when the session holds no report, so each session loads it
            // once.
            if (Session["TRANSFERRPT"] == null)
            {
                oRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();

                String reportPath = Server.MapPath("Reports/PTransferReport.rpt");
                oRpt.Load(reportPath);

                Session["TRANSFERRPT"] = oRpt;
            }
            else
            {
                oRpt = (CrystalDecisions.CrystalReports.Engine.ReportDocument)Session["TRANSFERRPT"];
            }
            // Passing false sends the PDF inline rather than as an attachment, with
            // TransferReport1 as the file name.
            oRpt.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, Response, false, "TransferReport1");
        }
    }
}
