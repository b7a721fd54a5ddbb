/*
 * Builds the casual-pay overall cost centre report and sends it to the browser as a PDF or Excel
 * download. On first load, BindData fills the from/to cost-centre and location lists through
 * DropdownListDataBind. Both export buttons call ExportReport, which asks CreateReport for a
 * filled workbook. CreateReport picks one of two templates by ddlOption, gets rows from LoadData
 * and fills the template with FlexCelReport. LoadData turns the page selections into a Casual
 * search for the allowance service. A null workbook, from zero rows or from a caught error, ends
 * in a "Data not found." message instead of a download.
 */
#region Global Import
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using FlexCel.Render;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
#endregion

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    /// <summary>
    /// Summary description for OverallCostCenterSummaryReport.
    /// </summary>
    public partial class OverallCostCenterSummaryReport : EPayrollBasePage
    {
        #region [Fields]
        /// <summary>
        /// Set on every request in Page_Load and passed to every service call on this page, so any
        /// method that calls a service depends on Page_Load having run first.
        /// </summary>
        private BO.AccessToken accesstoken;
        #endregion

        #region [Constructors]

        #endregion

        #region [Properties]

        #endregion

        #region [Methods]
        int month = 0;
        int year = 0;
        /// <summary>
        /// Runs on every request, including the postbacks from the export buttons. List binding and
        /// the reset of both exclusion checkboxes happen only on first load, so the user's choices
        /// survive the export postback. The "menu_cost" link in the master page is marked active
        /// each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            month = Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Month);
            year = Convert.ToInt16(Lorrerex.WebUtil.LoginSession.Year);
            HtmlAnchor ha = (HtmlAnchor)Master.FindControl("menu_cost");
            ha.Attributes.Add("class", "nav-link active");
            if (!IsPostBack)
            {
                BindData();
                chkExcludeCostCenter.Checked = false;
                chkExlcudeLocation.Checked = false;
            }
            JqueryConfirmDialog(43 + 42);
        }

        /// <summary>
        /// Binds the active codes of code's category to ddl. The added computed column DESC_CODE
        /// joins column 1 and column 0 by position, so the service's column order matters:
        /// description "Finance" with code "F01" gives "Finance [F01]". The sort set on DefaultView
        /// takes effect because binding a DataTable binds its default view. With zero rows nothing
        /// is bound and the list keeps its current items.
        /// </summary>
        private void DropdownListDataBind(BO.Code code, DropDownList ddl)
        {
            CodeBALClient codebal = new CodeBALClient();
            DataTable dt = new DataTable();

            dt = codebal.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn desc = dt.Columns.Add("DESC_CODE");
                desc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";// for display code in front desc

                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC"; //for display description (temporary)
                ddl.DataSource = dt;
                ddl.DataBind();
            }
        }

        /// <summary>
        /// Load all items needed for the Overall Cost Center Summary report
        /// </summary>
        private void BindData()
        {
            // One Code object is reused for all four lists. Category.Code is changed in place
            // between the pairs, so each pair must be bound before the category switches.
            Code costcode = new Code();
            costcode.IsActive = 1;
            costcode.Category.Code = "DEP"; // CostCenter
            DropdownListDataBind(costcode, ddlCostCentreFrom);
            DropdownListDataBind(costcode, ddlCostCentreTo);
            costcode.Category.Code = "SEC"; // Location
            DropdownListDataBind(costcode, ddlLocationFrom);
            DropdownListDataBind(costcode, ddlLocationTo);
            // Defaulting each To list to its last item makes the first range span every code. On
            // an empty list, Count - 1 is -1, which clears the selection.
            ddlCostCentreTo.SelectedIndex = ddlCostCentreTo.Items.Count - 1;
            ddlLocationTo.SelectedIndex = ddlLocationTo.Items.Count - 1;
        }

        /// <summary>
        /// Returns the first day of a month from a specific year and month
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month</param>
        /// <returns></returns>
        protected DateTime FirstDayOfMonthFromDateTime(int year, int month)
        {
            // The DateTime constructor throws ArgumentOutOfRangeException for a month outside 1 to
            // 12.
            DateTime result = new DateTime(year, month, 1);
            return result;
        }

        /// <summary>
        /// Returns the last day of a month from a specific year and month
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month</param>
        /// <returns></returns>
        protected DateTime LastDayOfMonthFromDateTime(int year, int month)
        {
            DateTime result = new DateTime(year, month, 1);
            // Steps to the first of the next month, then back one day: month 4 gives the 30th and
            // month 2 gives the 28th or 29th. Month 12 rolls into January of the next year and
            // back to the 31st.
            result = result.AddMonths(1).AddDays(-1);
            return result;
        }

        /// <summary>
        /// Call LoadData for Overall Cost Center Summary Report
        /// </summary>
        /// <returns></returns>
        protected DataSet LoadData()
        {
            List<BO.Casual> Casuals = new List<Casual>();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            CasualAllowanceBALClient casualallowancebal = new CasualAllowanceBALClient();
            DataSet ds = new DataSet();
            Casual casualsearch = new Casual();

            // SetFromToQuery turns each from/to list pair into the range filter the service
            // receives. Location ranges go to SECTION_CODE and cost-centre ranges go to
            // DEPARTMENT_CODE.
            casualsearch.SECTION_CODE = EMSGlobal.SetFromToQuery(ddlLocationFrom, ddlLocationTo);
            casualsearch.DEPARTMENT_CODE = EMSGlobal.SetFromToQuery(ddlCostCentreFrom, ddlCostCentreTo);
            // Option "0" pairs with the OverallCostCenterReport template in CreateReport and sends
            // no REPORTTYPE. Any other option sends "1" with a REPORTTYPE from the two exclusion
            // boxes: neither ticked gives "1", only cost centre gives "2", only location gives
            // "3", and both give "". The preset "3" is overwritten on every path.
            if (ddlOption.SelectedValue == "0")
            {
                casualsearch.REPORTOPTION = "0";
            }
            else
            {
                casualsearch.REPORTOPTION = "1";
                casualsearch.REPORTTYPE = "3";
                if (chkExcludeCostCenter.Checked == true && chkExlcudeLocation.Checked == true)
                {
                    casualsearch.REPORTTYPE = "";
                }
                else if (chkExcludeCostCenter.Checked == false && chkExlcudeLocation.Checked == false)
                {
                    casualsearch.REPORTTYPE = "1";
                }
                else
                {
                    if (chkExcludeCostCenter.Checked == true)
                        casualsearch.REPORTTYPE = "2";
                    if (chkExlcudeLocation.Checked == true)
                        casualsearch.REPORTTYPE = "3";
                }
            }
            // An empty date box sends default(DateTime), which is DateTime.MinValue. Text that
            // Convert.ToDateTime cannot parse throws FormatException, which CreateReport's catch
            // shows as an error.
            casualsearch.FROMDATE = txtDateFrom.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtDateFrom.Text);
            casualsearch.TODATE = txtDateTo.Text == string.Empty ? new DateTime() : Convert.ToDateTime(txtDateTo.Text);
            casualsearch.Query.XQuery = EPayrollSession.XQuery;
            casualsearch.Query.UQuery = EMSGlobal.UserQuery();
            Casuals = casualallowancebal.LoadDataForOverallCostCenterSummaryReport(casualsearch, accesstoken);
            dt = Casuals.ToTable();
            // FlexCelReport.AddTable registers each table under its TableName, so the template
            // must refer to "dt_Report". The returned DataSet always holds exactly this one table,
            // which CreateReport reads as Tables[0].
            dt2 = dt.Copy();
            dt2.TableName = "dt_Report";
            ds.Tables.Add(dt2);

            return ds;
        }

        /// <summary>
        /// Returns the company name
        /// </summary>
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companybal = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company bocompany = new Lorrerex.eSolution.ePayroll.BO.Company();

            bocompany.Code = EPayrollSession.sCompanyCode;
            // Looks up the name for the session's company code, and CreateReport prints it as the
            // CompanyName header value.
            return companybal.LoadNamebyCode(bocompany, accesstoken);
        }

        /// <summary>
        /// This function will generate the cost center summary document
        /// </summary>
        /// <returns>An Excel file with the cost center summary format</returns>
        private ExcelFile CreateReport()
        {
            try
            {
                string filepath = "";
                XlsFile xls = new XlsFile(true);

                // Option "0" uses the plain template and any other option uses the ByDate
                // template. ExportReport makes the same split to choose landscape or portrait
                // paper.
                if (ddlOption.SelectedValue == "0")
                {
                    filepath = "../Upload/Template/OverallCostCenterReport.xls";
                }
                else
                {
                    filepath = "../Upload/Template/OverallCostCenterReportByDate.xls";
                }
                if (!string.IsNullOrEmpty(filepath))
                {
                    xls.Open(MapPath(filepath));

                    using (FlexCelReport flxrpt = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        // Zero rows returns null before Run, so ExportReport shows "Data not
                        // found." instead of sending an empty file.
                        if (ds != null && ds.Tables[0].Rows.Count > 0)
                        {
                            flxrpt.AddTable(ds);

                            flxrpt.SetValue("CompanyName", GetCompanyName());
                            flxrpt.SetValue("UserID", EPayrollSession.sUserId);
                            // The header date strings are empty for an empty box. This differs
                            // from LoadData, which sends DateTime.MinValue for the same case.
                            flxrpt.SetValue("FromDate", txtDateFrom.Text == string.Empty ? "" : Convert.ToDateTime(txtDateFrom.Text).ToShortDateString());
                            flxrpt.SetValue("ToDate", txtDateTo.Text == string.Empty ? "" : Convert.ToDateTime(txtDateTo.Text).ToShortDateString());
                            // Formats as the short date, then "  :  ", then a 12-hour time such as
                            // "03:45 PM".
                            flxrpt.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));
                        }
                        else
                        {
                            return null;
                        }
                        // Run fills the template opened in memory. The workbook is returned
                        // without being saved, so ExportReport can serialize it in the requested
                        // format.
                        flxrpt.Run(xls);

                        return xls;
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
                // type. Every path in this catch returns null, so ExportReport also shows its
                // "Data not found." message after the error prompt.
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
        /// Execute ExportGenericReport function base on file format and send it to user
        /// </summary>
        /// <param name="reportFormat">File Format</param>
        private void ExportReport(ReportFormat reportFormat)
        {
            // Either branch writes the whole file into the response and calls Response.End, which
            // stops the request. Code placed after the switch never runs once a download has been
            // sent.
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // ReplaceAllFonts makes the PDF use its built-in fonts in place of
                                // the workbook's fonts. Only sheet 1 is exported, because
                                // ExportSheet renders the active sheet.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                excelFile.ActiveSheet = 1;
                                pdf.Workbook = excelFile;
                                // Landscape A4 for the option "0" layout and portrait A4 for the
                                // by-date layout.
                                if (ddlOption.SelectedValue == "0")
                                {
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                }
                                else
                                {
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                }

                                // Rows are autofitted before rendering so wrapped text gets its
                                // full height. PrintToFit with 0 vertical pages lets the output
                                // run down over as many pages as it needs.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                // Download the output, prompting a download window.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Overall_CostCenter_CostingReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                // The hidden TokenValue field's value is returned in the
                                // fileDownloadToken cookie together with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            // Saves the workbook in its native .xls form. The header, cookie and
                            // Response.End steps match the PDF branch.
                            excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            excelFile.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Overall_CostCenter_CostingReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                // Reached both when there are no rows and after CreateReport has already shown an
                // error.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data not found.");
            }

        }


        #endregion

        #region [Subroutine]

        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region [Embedded Class]
        /// <summary>
        /// Only used to choose the branch in ExportReport; the numeric values are not read anywhere
        /// on this page.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 }
        #endregion
    }
}
