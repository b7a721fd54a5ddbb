/*
 * Exports a Crystal report to the response as an inline PDF during page initialization. A
 * CrystalViewerParam found under session key "crViewerParam" supplies the report and the page
 * title. Otherwise CRBlank.rpt is loaded and the ReportDocument itself is stored under that key,
 * which the type test on a later request still rejects.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
  #region ..Using..
  using System;
  using CrystalDecisions.CrystalReports.Engine;
  
  using Lorrerex.WebUtil;
  #endregion

  #region ..rptCrystalViewer..

  public class rptCrystalViewer : System.Web.UI.Page
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Init(object sender, EventArgs e)
    {
      ReportDocument rptDoc;
      CrystalViewerParam objViewerParam;

      if (!(this.Session["crViewerParam"] is CrystalViewerParam))
      {
        rptDoc = new ReportDocument();
        string strFile = this.Server.MapPath("CRBlank.rpt");

        rptDoc.Load(strFile);
        this.Session["crViewerParam"] = rptDoc;
      }
      else 
      {
        objViewerParam = (CrystalViewerParam)this.Session["crViewerParam"];
        rptDoc = objViewerParam.rptData;
        this.Title = objViewerParam.rptViewerTitle;
      }

      try
      {
        // The false argument sends the PDF inline, not as an attachment.
        rptDoc.ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, this.Response, false, "test");
        this.Response.End();
      }
      catch( System.Exception ex)
      {
        MsgBox.ErrPrompt(this.Page, ex.Message);
      }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }
  }

  #endregion ..rptCrystalViewer..
}
