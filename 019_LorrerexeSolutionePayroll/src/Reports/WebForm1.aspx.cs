/*
 * Streams the payslip Crystal report to the browser as a PDF while the page initializes. The
 * ReportDocument comes from session key "rpt" when present; otherwise CRPaySlip.rpt is loaded from
 * beside the page and stored there. The finally block removes that session entry and disposes the
 * report on success or failure, so each later request starts from a fresh load of the file.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
  #region ..Using..
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using CrystalDecisions.Web;
  using CrystalDecisions.Shared;
  using CrystalDecisions.ReportSource;
  using CrystalDecisions.CrystalReports.Engine;
  using Lorrerex.WebUtil;
  using Lorrerex.eSolution.ePayroll.Reports;

  #endregion

  #region ..WebForm1..
  /// <summary>
  /// Summary description for WebForm1.
  /// </summary>
  public class WebForm1 : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    #region ..Page_Init..

    /// <summary>
    /// View report in CrystalViewer
    /// </summary>
    protected void Page_Init(Object sender, EventArgs e)
    {
      ReportDocument rptDoc;

      //Check with Session[rpt]==null and construct ReportDocument;
      if (this.Session["rpt"] == null)
      {
        rptDoc = new ReportDocument();
        string strFile = this.Server.MapPath("CRPaySlip.rpt");
        rptDoc.Load(strFile);
        this.Session["rpt"] = rptDoc;
      }
      else
      {
        rptDoc = (ReportDocument)this.Session["rpt"];
      }

      try
      {
        // Buffering, then clearing content and headers, keeps any earlier output out of the PDF
        // stream.
        this.Response.Buffer = true;
        
        //Clear Buffer
        this.Response.ClearContent();

        //Clear Header
        this.Response.ClearHeaders();
        
        // The false argument sends the file inline rather than as an attachment, under the name
        // Payslip.
        rptDoc.ExportToHttpResponse(ExportFormatType.PortableDocFormat, this.Response, false, "Payslip");
        
        this.Response.End();
      }
      catch (System.Exception ex)
      {
        // Any exception during export is shown to the user as a prompt carrying its message.
        MsgBox.ErrPrompt(this.Page, ex.Message);
      }
      finally
      {
        this.Session.Remove("rpt");
        rptDoc.Dispose();
        GC.Collect();
      }
    }

    #endregion ..Page_Init..
  }
  #endregion
}
