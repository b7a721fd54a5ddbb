/*
 * Shows a payroll workbook held in session in a FlexCel web viewer and lets the user download it
 * as Excel or PDF. Two session flags pick the workbook: bonus alone reads MESSAGELOGIDNORMAL3,
 * festival alone reads FESTIVALADVANCE, and any other combination yields no workbook, so nothing
 * is shown or exported. Page_Load and ExportReport each repeat that lookup, so the workbook must
 * still be in session when an export button posts back. Both export paths write the file straight
 * into the response and then end it.
 */
namespace Lorrerex.eSolution.ePayroll.Reports
{
  #region ..Using..
  using System;
  using System.Linq;
  using System.Text;
  using System.Windows.Forms;
  using System.IO;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.HtmlControls;

  using Lorrerex.eSolution.ePayroll.Adapter;
  using Lorrerex.eSolution.ePayroll.Core;
  using Lorrerex.WebUtil;
  using Lorrerex.DataUtil;

  using FlexCel.Core;
  using FlexCel.AspNet;
  using FlexCel.Render;
  using System.Web.UI.WebControls;

  #endregion

  #region ..ProcessReport..

  /// <summary>
  /// Summary description for ProcessReport.
  /// </summary>
  public class ProcessReport : EPayrollBasePage
  {
    #region ..Fields..
    /// <summary>
    /// Excel is 1 and PDF is 2; ExportReport sends every value except PDF down the Excel path.
    /// </summary>
    public enum ReportFormat {
      Excel = 1,
      PDF = 2
    } 
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Button btnExportExcel;
    protected System.Web.UI.WebControls.Button btnExportPDF;
    protected System.Web.UI.WebControls.Button btnBack;
    protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
    private FlexReportAdapter adpFlexReport = new FlexReportAdapter();
    protected bool bonusReport = false;
    protected bool festReport = false;
    protected string strPeriod = string.Empty;
    #endregion

    #region ..Page_Load..

    protected void Page_Load(object sender, System.EventArgs e)
    {
      // Unboxing to bool means both session flags must be set before this page runs; a missing
      // entry throws instead of reading as false.
      this.bonusReport = (bool)this.Session["bonusReport"];
      this.festReport = (bool)this.Session["festReport"];

      // Only the first request binds the workbook to the viewer; postbacks from the buttons skip
      // this and do their own lookup in ExportReport.
      if (!this.Page.IsPostBack)
      {
        ExcelFile xls;
                // When both flags are true or both are false, xls ends up null and the viewer is
                // left without a workbook.
                if (this.bonusReport && !this.festReport)
                    xls = (ExcelFile)Session["MESSAGELOGIDNORMAL3"];
                else if (this.festReport && !this.bonusReport)
                    xls = (ExcelFile)Session["FESTIVALADVANCE"];
                else
                    xls = null;

        Session["xls"] = xls;
                
        if (xls != null)
        {
          // FlexCel sheet indexes start at 1, so this selects the first sheet.
          xls.ActiveSheet = 1;
        
          // For a solution named Payroll the virtual path is /Payroll/images/Flexcel, which is
          // then mapped to its physical folder.
          this.FlexCelAspViewer1.RelativeImagePath = this.Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
          this.FlexCelAspViewer1.HtmlExport.Workbook = xls;    
        }
      }
      // Runs on every request, so the "xls" entry holds the workbook only while this method runs.
      Session["xls"] = null;      
    }

    #endregion ..Page_Load..
      
    #region ..Report..
    /// <summary>
    /// Repeats the flag-based lookup from Page_Load; when it yields no workbook, nothing is written
    /// and the postback renders the page as usual.
    /// </summary>
    private void ExportReport(ReportFormat reportFormat)
    {
      ExcelFile xls;
            if (this.bonusReport && !this.festReport)
                xls = (ExcelFile)Session["MESSAGELOGIDNORMAL3"];
            else if (this.festReport && !this.bonusReport)
                xls = (ExcelFile)Session["FESTIVALADVANCE"];
            else
                xls = null;

      if (xls != null)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          // Landscape A4 is applied to the PDF page size only; the Excel path does not use it.
          TPaperSize size = TPaperSize.A4Rotated;

          switch (reportFormat)
          {
            case ReportFormat.PDF:
              using (FlexCelPdfExport pdf = new FlexCelPdfExport())
              {
                pdf.PageSize = new TPaperDimensions(size);
                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                
                // ExportSheet writes only the active sheet, so the first sheet is selected before
                // the export begins.
                xls.ActiveSheet = 1;
                pdf.Workbook = xls;
                // BeginExport, ExportSheet and EndExport must run in this order; the PDF in ms is
                // complete only after EndExport.
                pdf.BeginExport(ms);                
                pdf.ExportSheet();
                pdf.EndExport();                
                  
                ms.Position = 0;
                
                // Clearing first drops any page output already buffered, so the download holds
                // only the file bytes.
                Response.Clear();
                if (this.bonusReport && !this.festReport)
                  Response.AddHeader("Content-Disposition", "attachment; filename=BonusReport.pdf");
                else if (this.festReport && !this.bonusReport)
                  Response.AddHeader("Content-Disposition", "attachment; filename=FestReport.pdf");
                else
                  Response.AddHeader("Content-Disposition", "attachment; filename=Error.pdf");
                // The length of the whole stream matches the bytes that ToArray writes below.
                Response.AddHeader("Content-Length", ms.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "application/pdf";
                Response.BinaryWrite(ms.ToArray());
                Response.Flush();
                // Ending the response stops the page lifecycle, so no page markup is appended
                // after the PDF.
                Response.End();
              }
              break;              

            default:
              // Adjusts row heights across the workbook before saving; the last argument evaluates
              // to 1.0.
              xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            
              xls.Save(ms);              
              ms.Position = 0;
                            
              Response.Clear();
              if (this.bonusReport && !this.festReport)
                Response.AddHeader("Content-Disposition", "attachment; filename=BonusReport.xls");
              else if (this.festReport && !this.bonusReport)
                Response.AddHeader("Content-Disposition", "attachment; filename=FestReport.xls");
              else
                Response.AddHeader("Content-Disposition", "attachment; filename=Error.xls");
              Response.AddHeader("Content-Length", ms.Length.ToString());
              Response.ContentEncoding = Encoding.UTF8;
              Response.ContentType = "application/ms-excel";
              Response.BinaryWrite(ms.ToArray());
              Response.Flush();
              // Same ending as the PDF path: the response stops here, so only the workbook bytes
              // reach the browser.
              Response.End();
              break;
          }
        }
      }
    }
    /// <summary>
    /// Requests the Excel download, which ExportReport handles in its default branch.
    /// </summary>
    protected void btnExcelExport_Click(object sender, System.EventArgs e)
    {
      this.ExportReport(ReportFormat.Excel);
    }
    
    protected void btnPDFExport_Click(object sender, System.EventArgs e)
    {
      this.ExportReport(ReportFormat.PDF);
    }

    protected void btnBack_Click(Object sender, System.EventArgs e)
    {
      // Emits a script that closes the parent window, then ends the response so none of the page
      // markup follows it.
      this.Response.Write("<script language='javascript'>window.parent.close();</script>");
      this.Response.End();
    }
    #endregion ..Report..
  }

  #endregion ..ProcessReport..
}
