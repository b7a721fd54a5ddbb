/*
 * Builds a payment variance report from selections held in session state. On the first request it
 * picks an Excel template by the session print option, loads a DataSet through the variance
 * adapter, merges it with company, period and user values using FlexCel, and shows the result in
 * the viewer. The finished workbook is cached in session, so the export buttons stream that copy
 * as PDF or XLS instead of querying again. Session must already hold PrintOption, PeriodList with
 * at least two entries, strCycle and the payroll token, plus the employee or department filter or
 * the totals that the chosen option reads.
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
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using System.IO;
using System.Drawing;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Text;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public class PaymentVarianceReport : EPayrollBasePage
    {
        /// <summary>
        /// Excel is 1, so PDF is 2. ExportReport handles PDF on its own branch and sends any other
        /// value down the Excel branch.
        /// </summary>
        public enum ReportFormat{Excel = 1, PDF};
        /// <summary>
        /// One adapter per page instance. LoadData uses it to fill the tables of the shared
        /// connection's DataSet.
        /// </summary>
        private PayHisVarianceAdapter adpPayhisVariance = new PayHisVarianceAdapter();
        /// <summary>
        /// Assigned only inside CreateReport, and only once data has loaded, just before the
        /// company name lookup.
        /// </summary>
        private CompanyBALClient companyBAL;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Panel pancelRpt;
        protected Button btnExportExcel;
        protected Button btnExportPDF;
        protected Button btnBack;
        protected FlexCelAspViewer FlexCelAspViewer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The report is built only on the initial request. Export and back postbacks depend on
            // the workbook cached in session instead.
            if (!IsPostBack)
            {                
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // ExportReport reads the workbook back under this key. If the build failed,
                    // nothing is stored and later exports do nothing.
                    Session["PayVariance_Report"] = xls;
                    xls.ActiveSheet = 1;
                    // Resolves the viewer's image folder under the solution's virtual directory,
                    // as returned by PathUtil.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    ((FlexCelHtmlExport)FlexCelAspViewer1.HtmlExport).Workbook = xls;
                }
            }           
        }
        

        /// <summary>
        /// Print options "E", "C", "D", "S" and "HC" each pick their own template. Any other value,
        /// including "A" or a value with trailing spaces, falls to the default template. A missing
        /// PrintOption throws on ToString.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (Session["PrintOption"].ToString() == "E")
            {
                return "Template/PaymentVarianceReport_EMP_New.xls";
            }
            else if (Session["PrintOption"].ToString() == "C")
            {
                return "Template/PaymentVarianceReport_CMP.xls";
            }
            else if (Session["PrintOption"].ToString() == "D")
            {
                return "Template/PaymentVarianceReport_DEP.xls";
            }
            else if (Session["PrintOption"].ToString() == "S")
            {
                return "Template/PaymentVarianceReport_WAGE.xls";
            }
            else if (Session["PrintOption"].ToString() == "HC")
            {
                return "Template/PaymentVarianceReport_HeadCount.xls";
            }
            else
                return "Template/PaymentVarianceReport_ACE_New.xls";
           
        }

        /// <summary>
        /// Returns the filled workbook or null. Every failure is reported to the user through
        /// MsgBox and then swallowed, so callers only ever see null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string templatePath = GetGenerateFilename();
                if (!string.IsNullOrEmpty(templatePath))
                {
                    xls.Open(MapPath(templatePath));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet tmpDS = new DataSet();
                        // LoadData returns the connection's shared DataSet. Its tables (EMPTABLE,
                        // TRXTABLE or HEADTABLE, depending on the option) become the named data
                        // sources that the template ranges expand over.
                        tmpDS = LoadData();

                        if (tmpDS != null)
                        {

                            companyBAL = new CompanyBALClient();
                            Company zCompany = new Company();
                            // The company code comes from the session token, with trailing spaces
                            // trimmed before the name lookup.
                            zCompany.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
                            AccessToken accessToken = this.GetAccessToken();

                            fr.AddTable(tmpDS);
                            fr.SetValue("CompanyName", companyBAL.LoadNamebyCode(zCompany, accessToken));
                            // Date parts are sent as unpadded strings. For example, the 5th of
                            // March gives Days "5" and Months "3".
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            // Entry 0 is the start period and entry 1 the end period. A list with
                            // fewer than two entries throws here, and the catch below shows the
                            // message.
                            List<Lorrerex.eSolution.ePayroll.BO.Period> lstPeriod = (List<Lorrerex.eSolution.ePayroll.BO.Period>)Session["PeriodList"];
                            fr.SetValue("PeriodFrom", lstPeriod[0].Value);
                            fr.SetValue("PeriodTo", lstPeriod[1].Value);
                            fr.SetValue("MonthOne", lstPeriod[0].MonthName);
                            fr.SetValue("MonthTwo", lstPeriod[1].MonthName);
                            fr.SetValue("UserId", ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString());

                            // Only option "A" passes the grand totals, and they are taken as-is
                            // from session. Unlike the template selection, this comparison trims
                            // the option first.
                            if (Session["PrintOption"].ToString().Trim() == "A")
                            {
                                fr.SetValue("TGROSSWAGE", Session["TGrossWage"]);
                                fr.SetValue("TERCPF", Session["TErCPF"]);
                                fr.SetValue("TFWL", Session["TFWL"]);
                                fr.SetValue("TSDF", Session["TSDF"]);
                                fr.SetValue("TPAID", Session["TPAID"]);
                            }
                            // Run expands the opened template in place, so the same xls object is
                            // the finished report.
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
                // Out-of-memory is detected by searching the message text, not by the exception
                // type. A collection is forced before the user is told to narrow the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// PayhisItem carries both periods and the cycle for every option. voPayhisItem is only
        /// filled for "E", holding the same employee number with its PeriodFrom set to the second
        /// period. The connection is opened before the option branch and closed after it.
        /// </summary>
        private DataSet LoadData()
        {
            Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem PayhisItem = new Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem();
            Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem voPayhisItem = new Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem();
            List<Lorrerex.eSolution.ePayroll.BO.Period> plstPeriod = (List<Lorrerex.eSolution.ePayroll.BO.Period>)Session["PeriodList"];
            PayhisItem.PeriodFrom = plstPeriod[0].Value;
            PayhisItem.PeriodTo = plstPeriod[1].Value;
            PayhisItem.Cycle = Session["strCycle"].ToString();

            this.OpenDB();
            if (Session["PrintOption"].ToString() == "E")
            {
                PayhisItem.EmpNoFrom = Session["EmpNoFromTo"].ToString().Trim();
                voPayhisItem.EmpNoFrom = Session["EmpNoFromTo"].ToString().Trim();
                voPayhisItem.PeriodFrom = plstPeriod[1].Value;
                // The employee option loads two tables into the same DataSet: employee details and
                // their transactions.
                adpPayhisVariance.OpenEmployeeTable(ref this.DbConn, false, PayhisItem, voPayhisItem, "EMPTABLE");
                adpPayhisVariance.OpenTrxTableByEmpNO_Thet(ref this.DbConn, false, PayhisItem, voPayhisItem, "TRXTABLE");
            }

            else if (Session["PrintOption"].ToString() == "C")
            {
                adpPayhisVariance.OpenTrxTableByCompany(ref this.DbConn, false, PayhisItem, "TRXTABLE");
            }
            else if (Session["PrintOption"].ToString() == "D")
            {
                // Each comma becomes "','". A list such as A,B turns into A','B, which reads as
                // 'A','B' once outer quotes are added.
                PayhisItem.Department = Session["DepFromTo"].ToString().Replace(",", "','");
                adpPayhisVariance.OpenTrxTableByDepartment(ref this.DbConn, false, PayhisItem, "TRXTABLE");
            }
            else if (Session["PrintOption"].ToString() == "S")
            {
                PayhisItem.EmpNoFrom = Session["EmpNoFromTo"].ToString().Trim();
                adpPayhisVariance.OpenTrxTableBySalary(ref this.DbConn, false, PayhisItem, "TRXTABLE");
            }
            else if (Session["PrintOption"].ToString() == "HC")
            {
                adpPayhisVariance.OpenHeadCountByPeriod(ref this.DbConn, false, PayhisItem, "HEADTABLE");
            }
            else
            {
                PayhisItem.Department = Session["DepFromTo"].ToString().Replace(",", "','");
                // The default branch passes no table name or open flag. The tables it adds depend
                // on the adapter.
                adpPayhisVariance.OpenTrxTableByAllowance_Thet(ref this.DbConn, PayhisItem);
            }

            this.CloseDB();
            // Closing the connection does not empty the DataSet, so the loaded tables are still
            // available to the caller.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Does nothing when the session no longer holds the workbook. The memory stream collects
        /// the whole file before it is written to the response.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["PayVariance_Report"] as ExcelFile;
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string templatePath = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                TPaperSize pg = TPaperSize.A4_Rotated; // This prints the worksheet in rotated A4 Paper
                                pdf.PageSize = new TPaperDimensions(pg);

                                // Standard PDF fonts are substituted, and only the first sheet is
                                // exported.
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                // The attachment disposition makes the browser download the file
                                // as PayVariance.pdf instead of showing the page.
                                Response.AddHeader("Content-Disposition", "attachment; filename=PayVariance.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the flush, so no page
                                // markup follows the PDF bytes.
                                Response.End();                                
                            }
                            break;
                        default:
                            // Rows are autofitted across the whole workbook only on the Excel
                            // path, before saving. Single.Parse("1") just yields a factor of 1.0.
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=PayVariance.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            // The download is named PayVariance.xls regardless of which template
                            // produced it.
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Ends the request so the binary file is not followed by page HTML.
                            Response.End();
                            break;
                    }
                }                
            }            
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Navigates back to the index page. The cached workbook stays in session until it is
            // overwritten or the session ends.
            Response.Redirect("PaymentVarianceIndex.aspx");
        }

    }
}
