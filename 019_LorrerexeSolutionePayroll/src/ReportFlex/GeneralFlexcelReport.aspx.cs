/*
 * Turns a DataSet that an earlier page left in session into a report on an Excel template and
 * shows it in the page's FlexCel HTML viewer; the export button rebuilds it as an A4 PDF download.
 * Page_Load copies the data, the report kind and the template path into the page fields on every
 * request, postbacks included. CreateReport reads only those fields, so the export handler relies
 * on Page_Load having run first in the same request. Header values are shared by both report
 * kinds, while row-count and amount totals are added only for the long-service kind. Any failure
 * becomes a message box and a null workbook.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// Shows the long-service award report built from a DataSet left in session under
    /// "LsaReportDataSet" (or the service point report, "spReportDataSet"), and exports it as PDF on request.
    /// </summary>
    public class GeneralFlexcelReport : EPayrollBasePage
    {
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        #endregion

        #region Variable & Constant
        private String _FileName = String.Empty;
        private DataSet _dataSet = new DataSet();
        private String _ReportName = String.Empty;
        #endregion

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // The long-service key wins when both are set, because the ?? below and the name test
            // both check it first, so data, report name and template always agree.
            if (Session["LsaReportDataSet"] != null || Session["spReportDataSet"] != null)
            {
                _dataSet = (DataSet)(Session["LsaReportDataSet"] ?? Session["spReportDataSet"]);
                _ReportName = Session["LsaReportDataSet"] != null ? "LSA" : "SP";
                // The template path is relative to this page's folder and is resolved with MapPath
                // in CreateReport.
                _FileName = _ReportName == "LSA" ? "../ReportFlex/Template/LongServiceAwardReport.xls" : "../ReportFlex/Template/ServicePointReport.xls";
                
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so the viewer opens on the first sheet.
                    xls.ActiveSheet = 1;
                    // The viewer's image folder comes from the solution's root-relative
                    // images/Flexcel path, mapped to a physical folder on the server.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }

            }
        }
        #endregion

        #region General
        /// <summary>
        /// Returns null instead of throwing, after raising a message box; both callers treat null
        /// as nothing to show or export.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                if (!String.IsNullOrEmpty(_FileName))
                {

                    xls.Open(MapPath(_FileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (_dataSet != null)
                        {
                            // The whole DataSet is registered, so the template can refer to its
                            // tables by name; the scalar values below fill header cells.
                            fr.AddTable(_dataSet);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Date", System.DateTime.Now);
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            if (_ReportName == "LSA")
                            {
                                // An empty table gets explicit zeros because Compute of Sum over
                                // no rows yields DBNull. With three rows whose Amount is 100, 250
                                // and 50, the template gets RowCount 3 and SumAmount 400.
                                if (_dataSet.Tables[0].Rows.Count > 0)
                                {
                                    fr.SetValue("RowCount", _dataSet.Tables[0].Rows.Count);
                                    fr.SetValue("SumAmount", _dataSet.Tables[0].Compute("Sum(Amount)", ""));
                                }
                                else
                                {
                                    fr.SetValue("RowCount", 0);
                                    fr.SetValue("SumAmount", 0);
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }

                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // This matches the text of the message, not the exception type, so only failures
                // whose message carries that word get the shorter-range warning.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false);
                    return null;
                }
            }
        }

        protected String GetCompanyName()
        {
            AccessToken accessToken = GetAccessToken();
            CompanyService.CompanyBALClient service = new CompanyService.CompanyBALClient();
            Company ocompany = new BO.Company();
            ocompany.Code = EPayrollSession.sCompanyCode;
            return service.LoadNamebyCode(ocompany, accessToken);
        }

        /// <summary>
        /// Builds a fresh workbook from the same page fields instead of reusing the viewer's copy,
        /// then renders it to PDF in memory before anything is written to the response.
        /// </summary>
        public void GenerateReport()
        {
            ExcelFile xls = CreateReport();
            String fname = "LongServiceAward";
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        // All fonts are replaced by the PDF engine's own fonts, and the page size
                        // is fixed at A4 whatever the template sets.
                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                        xls.ActiveSheet = 1;

                        pdf.Workbook = xls;
                        pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                        pdf.BeginExport(ms);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fname + ".pdf\"");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        // Response.End ends the request here, so no page markup follows the PDF
                        // bytes.
                        Response.End();
                    }
                }
            }
        }
        #endregion

        #region Event
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }
        #endregion
    }
}
