/*
 * Shows a payroll transaction report one page at a time, where each page covers a range of
 * employee codes for one company. Every button handler first rebuilds the page-range table through
 * FlexReportAdapter. It then reads that table and the current page index from the session token,
 * picks one row, and passes that row's EmpNoFrom and EmpNoTo to CreateReport. CreateReport fills
 * the template with the P_HTRX rows that LoadData selects for that range, and the finished
 * workbook goes to the viewer. The page index is kept in the session, so it carries over from one
 * click to the next.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Web.Misc;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class FlexCelPaging : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request copies the company code from the session token; on postbacks
            // the text box keeps the value the user posted.
            if (!Page.IsPostBack)
            {
                txtCompanyCode.Text = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            }
        }

        /// <summary>
        /// Create Excel Report by Flexcel
        /// </summary>
        
        private ExcelFile CreateReport(string sEmpNoFrom, string sEmpNoTo)
        {
            // The flow matches the chart page: open the template, add the tables from LoadData,
            // run, and return the workbook. A failure is shown to the user and gives null, which
            // every caller treats as nothing to show.
            try
            {
                XlsFile xls = new XlsFile(true);

                string strTemplateFile = "Template/FlexCelPaging.xls";

                if (!string.IsNullOrEmpty(strTemplateFile))
                {
                    xls.Open(Page.MapPath(strTemplateFile));

                    //Create and build the report
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsReportData = new DataSet();
                        dsReportData = this.LoadData(sEmpNoFrom, sEmpNoTo);

                        if (dsReportData != null)
                        {
                            fr.AddTable(dsReportData);
                        }

                        fr.Run(xls);

                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Doubles each single quote so the value can be placed inside a quoted SQL literal; for
        /// example, O'Neil becomes O''Neil, and null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private DataSet LoadData(string sEmpNoFrom, string sEmpNoTo)
        {

            // Opens the shared DbConn that OpenTable uses below.
            OpenDB();

            string szSQL = "select * from P_HTRX ";
    
            // An empty upper bound makes the range open-ended, so From E100 with an empty To gives
            // EMPCODE >= 'E100'.
            if (sEmpNoTo != "") 
                szSQL += "where EMPCODE between '" + EscapeSql(sEmpNoFrom) + "' and '" + EscapeSql(sEmpNoTo) + "' ";
            else
                szSQL += "where EMPCODE >= '" + EscapeSql(sEmpNoFrom) + "' ";
               
            // The company filter always follows a range condition, which is why it starts with
            // "and"; rows come back ordered by employee code.
            szSQL += "and COMPANY='" + EscapeSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' " +
                        "order by EMPCODE";

            bool blnResult = DbConn.OpenTable(szSQL, false, "P");
          
            // The caller receives the DataSet that DbConn holds after OpenTable has run the query.
            return DbConn.dbDataSet;
        }      

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            OpenDB();

            FlexReportAdapter flexAdapter = new FlexReportAdapter();
            // The adapter receives the open connection by reference, along with the trimmed form
            // values. The page ranges are then read back from ReportPaging on the session token
            // after the connection is closed.
            flexAdapter.InitializeReportPagebyEmpNo(ref DbConn, false, txtEmpNoFrom.Text.Trim(), txtEmpNoTo.Text.Trim(), txtCompanyCode.Text.Trim());

            CloseDB();

            DataTable dtReportPage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;

            // An empty range table means no employee matched, so the user gets a prompt and no
            // report is built.
            if (dtReportPage.Rows.Count == 0)
                MsgBox.MsgPrompt(Page, "No matched record!");
            else
            {
                //Report Index always start from first page
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = 0;
                // Row 0 is the first page, and its EmpNoFrom and EmpNoTo bound the employees
                // shown.
                DataRow drRange = dtReportPage.Rows[0];

                ExcelFile xls = CreateReport(drRange["EmpNoFrom"].ToString().Trim(), drRange["EmpNoTo"].ToString().Trim());

                if (xls != null)
                {
                    xls.ActiveSheet = 1;  //Current Sheet
                    FlexCelAspViewer1.RelativeImagePath = Page.Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
             
            }
            
        }

        protected void btnFirst_Click(object sender, EventArgs e)
        {
            OpenDB();

            FlexReportAdapter flexAdapter = new FlexReportAdapter();
            // This works like the query button. Because the ranges are rebuilt on every click,
            // they follow the current text box values.
            flexAdapter.InitializeReportPagebyEmpNo(ref DbConn, false, txtEmpNoFrom.Text.Trim(), txtEmpNoTo.Text.Trim(), txtCompanyCode.Text.Trim());

            CloseDB();

            DataTable dtReportPage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;

            if (dtReportPage.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
                return;
            }

            //Report Index always start from first page
            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = 0;
            DataRow drRange = dtReportPage.Rows[0];

            ExcelFile xls = CreateReport(drRange["EmpNoFrom"].ToString().Trim(), drRange["EmpNoTo"].ToString().Trim());

            if (xls != null)
            {
                xls.ActiveSheet = 1;  //Current Sheet
                FlexCelAspViewer1.RelativeImagePath = Page.Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            OpenDB();

            FlexReportAdapter flexAdapter = new FlexReportAdapter();
            flexAdapter.InitializeReportPagebyEmpNo(ref DbConn, false, txtEmpNoFrom.Text.Trim(), txtEmpNoTo.Text.Trim(), txtCompanyCode.Text.Trim());

            CloseDB();

            DataTable dtReportPage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;

            if (dtReportPage.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
                return;
            }

            // Steps back one page unless already on the first, and Min also pulls a stale index
            // back into range. With 5 ranges, index 3 becomes Min(3,5)-1 = 2, index 0 stays 0, and
            // a leftover index 7 becomes Min(7,5)-1 = 4, the last page.
            int pageIndex = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;

            //Report Index limited
            if (pageIndex != 0)
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = Math.Min(pageIndex, dtReportPage.Rows.Count) - 1;

            // Reading the index back from the session picks up the adjusted value, or the
            // unchanged one when no step was taken.
            DataRow drRange = dtReportPage.Rows[((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex];

            ExcelFile xls = CreateReport(drRange["EmpNoFrom"].ToString().Trim(), drRange["EmpNoTo"].ToString().Trim());

            if (xls != null)
            {
                xls.ActiveSheet = 1;  //Current Sheet
                FlexCelAspViewer1.RelativeImagePath = Page.Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            OpenDB();

            FlexReportAdapter flexAdapter = new FlexReportAdapter();
            flexAdapter.InitializeReportPagebyEmpNo(ref DbConn, false, txtEmpNoFrom.Text.Trim(), txtEmpNoTo.Text.Trim(), txtCompanyCode.Text.Trim());

            CloseDB();

            DataTable dtReportPage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;

            if (dtReportPage.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
                return;
            }

            // Steps forward one page unless already on the last. With 5 ranges, index 2 becomes
            // Min(3,4) = 3, index 4 stays 4, and a leftover index 7 becomes Min(8,4) = 4.
            int pageIndex = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;

            //Report Index limited
            if (pageIndex != dtReportPage.Rows.Count - 1)
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = Math.Min(pageIndex + 1, dtReportPage.Rows.Count - 1);

            DataRow drRange = dtReportPage.Rows[((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex];

            ExcelFile xls = CreateReport(drRange["EmpNoFrom"].ToString().Trim(), drRange["EmpNoTo"].ToString().Trim());

            if (xls != null)
            {
                xls.ActiveSheet = 1;  //Current Sheet
                FlexCelAspViewer1.RelativeImagePath = Page.Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }

        }

        protected void btnLast_Click(object sender, EventArgs e)
        {
            OpenDB();

            FlexReportAdapter flexAdapter = new FlexReportAdapter();
            flexAdapter.InitializeReportPagebyEmpNo(ref DbConn, false, txtEmpNoFrom.Text.Trim(), txtEmpNoTo.Text.Trim(), txtCompanyCode.Text.Trim());

            CloseDB();

            DataTable dtReportPage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;

            if (dtReportPage.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
                return;
            }

            //Report Index always end to last page
            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = dtReportPage.Rows.Count - 1;
            // The last page is the final range row, for example index 4 when there are 5 ranges;
            // later Previous clicks step back from here.
            DataRow drRange = dtReportPage.Rows[((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex];

            ExcelFile xls = CreateReport(drRange["EmpNoFrom"].ToString().Trim(), drRange["EmpNoTo"].ToString().Trim());

            if (xls != null)
            {
                xls.ActiveSheet = 1;  //Current Sheet
                FlexCelAspViewer1.RelativeImagePath = Page.Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }        
        }
            

    }
}
