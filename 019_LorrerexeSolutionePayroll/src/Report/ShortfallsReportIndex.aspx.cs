/*
 * Builds a shortfall summary PDF for the chosen employees and payroll period, and sends it to the
 * browser as a download. On first load the page fills the employee multi-select from
 * PayrollRunAdapter and puts the login period at the top of the period list. A generate click runs
 * ExportReport, which calls CreateReport, which calls BindData for the dataset. CreateReport fills
 * an Excel template with FlexCel, and ExportReport renders the first sheet as landscape A4 PDF.
 * Each failure path in that chain shows a message box and returns null, and then no file is
 * written.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using System.Text;
using System.Web.Configuration;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Web.Services;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class ShortfallsReportIndex : EPayrollBasePage
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the user's selections and stops the period
            // item from being inserted again on each postback.
            if (!IsPostBack)
            {
                empddlDatabinding();
            }
        }
        private DataSet BindData()
        {
            PayrollRunAdapter payrollRunAdapter = new PayrollRunAdapter();
            payrollRunAdapter.OpenDB();
            string TransXQuery = string.Empty;

            // ExportReport has already called ClickOnCheckAll(false) for a blank selection. If
            // Value is still blank here, ClickOnCheckAll(true) is called before the filter is
            // built.
            if (mtsddlEmployee.Value.Trim() == "") mtsddlEmployee.ClickOnCheckAll(true);
            // Comma-separated codes become a quoted IN list, with embedded quotes doubled. For
            // example, Value "E1,E2" gives " EMPLOYEE.EMP_NO IN ('E1','E2')". A blank or "ALL"
            // value leaves the filter empty.
            if (mtsddlEmployee.Value != "" && mtsddlEmployee.Value != "ALL")
                TransXQuery = " EMPLOYEE.EMP_NO IN ('" + mtsddlEmployee.Value.Replace("'", "''").Replace(",", "','") + "')";
            // A hide-wage setting of "Y" stops before the query. The connection is closed here
            // because the early return skips the later CloseDB, and the null makes CreateReport
            // show "No data generated.".
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "No access to view due to Hide Wage Yes!");
                payrollRunAdapter.CloseDB();
                return null;
            }
            // The last argument is true only for hide-wage setting "Q". The period comes from the
            // dropdown, while the cycle comes from the login session.
            DataSet ds = payrollRunAdapter.GetShortFallSummaryReport(TransXQuery, ddlPeriod.SelectedValue, Lorrerex.WebUtil.LoginSession.Cycle, EPayrollSession.sIsWageHIde == "Q" ? true : false);

            payrollRunAdapter.CloseDB();

            return ds;

        }

        private void empddlDatabinding()
        {
            PayrollRunAdapter payrollRunAdapter = new PayrollRunAdapter();
            payrollRunAdapter.OpenDB();

            string XQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());

            // The employee list is filtered by the login period and the combined session and user
            // query, not by the period dropdown, which is filled only after this call.
            System.Data.DataTable dt = payrollRunAdapter.GetShortFallEmployeeList(XQuery, LoginSession.Period, EPayrollSession.sIsWageHIde == "Q" ? true : false);

            // The computed Show column joins the first two columns with " - ", so the values "E1"
            // and "N1" display as "E1 - N1". It relies on the list having at least two columns in
            // that order.
            System.Data.DataColumn column = dt.Columns.Add("Show");
            column.Expression = dt.Columns[0].ColumnName + " + ' - ' + " + dt.Columns[1].ColumnName;

            mtsddlEmployee.DataBind(dt);
            payrollRunAdapter.CloseDB();

            // Index 0 places the login period ahead of any other items in the list.
            ddlPeriod.Items.Insert(0, new ListItem(LoginSession.Period, LoginSession.Period));

        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            ExportReport();
           
        }
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = GetAccessToken();
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company tmpCompany = new Lorrerex.eSolution.ePayroll.BO.Company();
            tmpCompany.Code = EPayrollSession.sCompanyCode;
            return companyBAL.LoadNamebyCode(tmpCompany, accesstoken);
        }
        /// <summary>
        /// Returns the filled workbook. It returns null after showing a message when there is no
        /// data, when the wage is hidden, or when an exception occurs.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile pXlsFile = new XlsFile(true);
                string strFile = "../ReportFlex/Template/CpfShortfallsReport.xls";

                if (!string.IsNullOrEmpty(strFile))
                {
                    pXlsFile.Open(this.MapPath(strFile));

                    using (FlexCelReport reporter = new FlexCelReport())
                    {
                        DataSet dsResult = BindData();

                        // Data counts as missing only when both the first and the second table are
                        // empty, so a result with one empty table still produces a report.
                        if (dsResult == null || dsResult.Tables.Count == 0 || (dsResult.Tables[0].Rows.Count <= 0 && dsResult.Tables[1].Rows.Count <= 0))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Info, "No data generated.");
                            return null;
                        }
                        DataTable dt = dsResult.Tables["dtTotalCount"];
                        // Adding the whole DataSet lets the template refer to each table by its
                        // name.
                        reporter.AddTable(dsResult);

                        reporter.SetValue("CompanyName", GetCompanyName());
                        reporter.SetValue("Date", DateTime.Now);
                        reporter.SetValue("UserID", EPayrollSession.sUserId);
                        if (EPayrollSession.XQuery == "")
                        {
                            reporter.SetValue("Query", "ALL");
                        }
                        else
                        {
                            reporter.SetValue("Query", (EPayrollSession.QueryCode));
                        }

                        // HtmlMode makes FlexCel treat HTML tags inside text values as cell
                        // formatting.
                        reporter.HtmlMode = true;
                        reporter.Run(pXlsFile);
                        return pXlsFile;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by their message text. A collection is
                // forced before the user is asked to shorten the range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        private void ExportReport()
        {

            if (mtsddlEmployee.Value.Trim() == string.Empty)
                mtsddlEmployee.ClickOnCheckAll(false);

            FlexCel.Core.ExcelFile pXlsFile = CreateReport();
            if (pXlsFile != null)
            {
                string strName = string.Empty;
                strName = "CpfShortfallReport";

                using (MemoryStream stream = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {
                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                        // Only the first sheet is exported, on rotated A4 pages.
                        pXlsFile.ActiveSheet = 1;
                        pdf.Workbook = pXlsFile;
                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                        // With fit-to-page on, a vertical page count of 0 puts no limit on height,
                        // so a long report continues onto more pages instead of shrinking.
                        pdf.Workbook.PrintToFit = true;
                        pdf.Workbook.PrintNumberOfVerticalPages = 0;

                        pdf.BeginExport(stream);
                        pdf.ExportSheet();
                        pdf.EndExport();

                        // Rewinding does not change ToArray, which copies the whole buffer. Length
                        // supplies the Content-Length header.
                        stream.Position = 0;

                        Response.Clear();
                        //work around to maitain the ajax blockUI
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + strName + ".pdf");

                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        // Ending the response stops page rendering, so no HTML is appended after
                        // the PDF bytes.
                        Response.End();
                    }
                }
            }
            else
            {
                // CreateReport has already shown its own message on each of its null paths, so the
                // user sees this message as well.
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.");
            }
        }
    }
}
