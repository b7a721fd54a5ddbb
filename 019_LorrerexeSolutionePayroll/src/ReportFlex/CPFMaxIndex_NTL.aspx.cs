/*
 * Builds a CPF max report as a FlexCel workbook for a range of employees and the login period,
 * shows it in an on-page viewer, and sends it as an Excel or PDF download. Page_Load rebuilds the
 * period, cycle and query filters on every request, and fills the employee range lists on first
 * load only. Preview and the footer export buttons each call GetParameter, which copies the form
 * choices into reportUtil, and then CreateReport, which gets data through LoadData and fills a
 * template. The built workbook is kept in session under "CPFMax_Report". ExportReport reads only
 * that session entry, so the viewer's export buttons depend on an earlier build in the same
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Text;

using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Core;

using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class CPFMaxIndex_NTL : EPayrollBasePage
    {
        #region Declare Varibale Objects

        /// <summary>
        /// Login period, set from the session in Page_Load. GetParameter reads its Year and Value
        /// to build the period range, and CreateReport prints its month name and year.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.Period period;
        /// <summary>
        /// Holds the report options gathered by GetParameter. It stays null until GetParameter
        /// finishes, and CreateReport returns null in that case.
        /// </summary>
        ReportUtility reportUtil;
        AccessToken accesstoken;
        User user;
        Cycle cycle;
        /// <summary>
        /// Filter built in Page_Load from the user, session and wage-hiding settings, and passed to
        /// the data calls.
        /// </summary>
        Query query = new Query();
        /// <summary>
        /// GetParameter adds one employee whose Value holds the from/to range taken from the two
        /// drop-down lists.
        /// </summary>
        List<Employee> employeelst = new List<Employee>();
        /// <summary>
        /// GetParameter adds two periods: the first month of the login year, then the login period.
        /// </summary>
        List<Period> periodlst = new List<Period>();

        #endregion

        #region Property

        /// <summary>
        /// Chooses the template by sort order, so it must be read only after GetParameter has set
        /// reportUtil. OrderBy "EMPNO" selects the employee-number layout, and any other value
        /// selects the employee-name layout.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (reportUtil.OrderBy == "EMPNO")
                {
                    return "Template/CPFMaxReportDetailNew_EMP_NO.xls";
                }
                else
                {
                    return "Template/CPFMaxReportDetailNew_EMP_NAME.xls";
                }
            }
        }

        /// <summary>
        /// Template used when the data has no "Result" rows.
        /// </summary>
        public string FilePathNoRecord
        {
            get { return "Template/CPFMaxReportDetailNew_NoData.xls"; }
        }
 

        #endregion

        #region Page Load

        /// <summary>
        /// Runs on every request, postbacks included, because fields are not kept between requests
        /// and the handlers read period, cycle, query and accesstoken.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            period = new Period();
            period.Value = LoginSession.Period;

            cycle = new Cycle();
            cycle.Code = LoginSession.Cycle;

            query.UQuery = EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            // Reads the wage-hiding flag from the session token. GetParameter refuses the report
            // when this flag is "Y".
            query.WageQuery = ((EPayrollToken) Session["EPayrollToken"]).SIsWageHIde;
            query.WQuery = EPayrollSession.WQuery;

            // On first load the criteria panel is shown and the viewer and export buttons are
            // hidden. The range lists are filled only here, so postbacks keep the user's choices
            // through view state.
            if (!Page.IsPostBack)
            {
                rdoEmpNo.Checked = true;
                divMain.Visible = true;
                ObjectControl(false);

                empddlDatabinding();
            }
        }
 
        #endregion

        #region Control Poperties

        /// <summary>
        /// Shows or hides the preview controls. Callers set the criteria panel divMain to the
        /// opposite state themselves.
        /// </summary>
        protected void ObjectControl(bool b)
        {
            btnExportExcel.Visible = b;
            btnExportPDF.Visible = b;
            btnShowDialog.Visible = b;
            FlexCelAspViewer1.Visible = b;
        }
    
        #endregion
        
        #region DataBinding

        private void empddlDatabinding()
        {
            Employee empModel = new Employee();
            period = new Period();
            EmployeeBALClient empBAL = new EmployeeBALClient();
            DataSet ds = new DataSet();

            Employee queryemp = new Employee();

            period.Value = LoginSession.Period;
            // Value and text both come from EMP_NO, so each list item shows and posts the employee
            // number.
            queryemp.colval = "EMP_NO";
            queryemp.coltext = "EMP_NO";

            ds = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);

            ddlFromEmployee.DataSource = ds;
            ddlFromEmployee.DataTextField = queryemp.coltext;
            ddlFromEmployee.DataValueField = queryemp.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = ds;
            ddlToEmployee.DataTextField = queryemp.coltext;
            ddlToEmployee.DataValueField = queryemp.colval;
            ddlToEmployee.DataBind();

            // With data, the range defaults to the whole list: the first item in From and the last
            // item in To. With no data, each list gets one blank item so SelectedValue is an empty
            // string.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        #endregion

        #region Event Handler

        protected void btnPreview_Click(object sender, EventArgs e)
        {
            // Switches to preview mode before building, so if no workbook is built the viewer is
            // shown without new content.
            divMain.Visible = false;
            ObjectControl(true);
            GetParameter();
            ExcelFile report = CreateReport();

            if (report != null)
            {
                // Stored so the viewer's export buttons can reuse this workbook on a later
                // postback without rebuilding it.
                Session["CPFMax_Report"] = report;
                // FlexCel sheet indexes start at 1, so this selects the first sheet.
                report.ActiveSheet = 1;

                // Points the HTML export at the site's image folder under the solution name.
                FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = report;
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


        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            // Returns to the criteria panel and leaves the session workbook in place.
            divMain.Visible = true;
            ObjectControl(false);
        }


        #region From Page Footer

        /// <summary>
        /// Footer export rebuilds the workbook from the current selection; if building fails,
        /// nothing is exported.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            GetParameter();
            ExcelFile report = CreateReport();

            if (report != null)
            {
                Session["CPFMax_Report"] = report;
            }
            else
            {
                // Removing the entry stops ExportReport from sending a workbook from an earlier
                // preview when this build returns none.
                Session.Remove("CPFMax_Report");
            }

            ExportReport(ReportFormat.Excel);
        }


        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            GetParameter();
            ExcelFile report = CreateReport();

            if (report != null)
            {
                Session["CPFMax_Report"] = report;
            }
            else
            {
                // Same as the Excel footer button: a failed build clears the stored workbook so no
                // old report is sent as PDF.
                Session.Remove("CPFMax_Report");
            }

            ExportReport(ReportFormat.PDF);
        }

        #endregion
 
        #endregion

        #region Function

        /// <summary>
        /// Copies the form choices into new reportUtil, user and cycle objects. When the
        /// wage-hiding flag is "Y" it shows a prompt and returns before reportUtil is created,
        /// which makes CreateReport return null.
        /// </summary>
        protected void GetParameter()
        {
            if (query.WageQuery == "Y")
            {
                MsgBox.MsgPrompt(Page, "You do not have access to view this report.\\n[Hide Wage = Yes].");
                return;
            }

            reportUtil = new ReportUtility();
            user = new User();
            cycle = new Cycle();

            employeelst.Add(new Employee());
            // EMSGlobal.SetFromToQuery turns the two selected list values into one range value for
            // the data call.
            employeelst[employeelst.Count - 1].Value = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);

            periodlst.Add(new Period());
            // The start period is the login year followed by "01", the first month of that year.
            // The end period is the login period itself.
            periodlst[periodlst.Count - 1].Value = period.Year + "01";

            periodlst.Add(new Period());
            periodlst[periodlst.Count - 1].Value = period.Value;

            // The value is trimmed and upper-cased. LoadData treats "S" as the summary report and
            // any other value as the detail report.
            reportUtil.ReportType = ddlOption.SelectedItem.Value.Trim().ToUpper();
            reportUtil.IsPageBreak = chkboxGroup.Checked;  
            reportUtil.Country = EPayrollSession.Country.ToString().Trim();

            user.UserID = EPayrollSession.sUserId;

            cycle.sCycle = LoginSession.Cycle;

            if (rdoEmpNo.Checked)
            {
                reportUtil.OrderBy = "EMPNO"; 
            }
            else
            {
                reportUtil.OrderBy = "EMPNAME"; 
            }

            if (chkOnlyCPFVariance.Checked)
            {
                 reportUtil.IsOnlyCPFValriance = true; 
            }
            else
            {
                reportUtil.IsOnlyCPFValriance = false; 
            }      
        }


        /// <summary>
        /// Returns null when GetParameter did not finish. Otherwise it loads data, opens the
        /// template for the sort order (or the no-data template), sets the header values and runs
        /// the FlexCel report over the template.
        /// </summary>
        private ExcelFile CreateReport()
        {
            if (reportUtil == null)
                return null;

            DataSet rptdata = LoadData();
            XlsFile report = new XlsFile(true);

            // The no-data template is used both when there is no "Result" table and when that
            // table has zero rows.
            if (rptdata.Tables["Result"] != null && rptdata.Tables["Result"].Rows.Count > 0)
            {
                report.Open(MapPath(FilePath));
            }
            else
            {
                report.Open(MapPath(FilePathNoRecord));
            }

            using (FlexCelReport r = new FlexCelReport())
            {
                // Each table in the data set is passed to the template under its own name, which
                // is why LoadData renames the first table to "Result".
                r.AddTable(rptdata);

                // OpenDB must come before GetCompanyName, which reads the company profile through
                // DbConn. CloseDB follows the run.
                OpenDB();

                r.SetValue("CompanyName", GetCompanyName());
                r.SetValue("Period", period.MonthName + " " + period.Year);
                // The print day, month, year and time are separate values, all taken when the
                // report is built.
                r.SetValue("Days", DateTime.Now.Day.ToString());
                r.SetValue("Months", DateTime.Now.Month.ToString());
                r.SetValue("Years", DateTime.Now.Year.ToString());
                r.SetValue("Time", DateTime.Now.ToLongTimeString());
                r.SetValue("UserId", user.UserID);

                // Paging is passed to the template as the text "1" or "0", taken from the group
                // check box.
                if (reportUtil.IsPageBreak)
                    r.SetValue("Paging", "1");
                else
                    r.SetValue("Paging", "0");

                r.Run(report);

                CloseDB();

                return report;
            }
        }


        /// <summary>
        /// Chooses the summary or detail service call by report type; only the detail call also
        /// takes the cycle. The first returned table is renamed "Result" for CreateReport and the
        /// template.
        /// </summary>
        private DataSet LoadData()
        {
            PayrollRunAdapter adapter = new PayrollRunAdapter();
            DataTable dt = new DataTable();

            EmployeeBALClient bal = new EmployeeBALClient();
            DataSet dsResult = new DataSet();

            if (reportUtil.ReportType == "S")
                dsResult = bal.GetCPFMaxSummaryReport(period, reportUtil, query, employeelst, periodlst, accesstoken);
            else
                dsResult = bal.GetCPFMaxDetailReport(period, cycle, reportUtil, query, employeelst, periodlst, accesstoken);

            dsResult.Tables[0].TableName = "Result";
            return dsResult;
        }


        /// <summary>
        /// Sends the session workbook as a download. When there is none, nothing is written and the
        /// page renders as usual.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile report = Session["CPFMax_Report"] as ExcelFile;

            if (report != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Autofits row heights across the workbook before saving.
                            report.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            report.Save(ms);
                            // Rewinds the stream after saving. Length supplies the Content-Length
                            // header.
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the request at this point, so nothing after it
                            // runs for this request.
                            Response.End();
                            break;

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Font handling for the PDF follows FlexCel's ReplaceAllFonts
                                // mapping.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                // Makes the first sheet active, because ExportSheet exports the
                                // active sheet.
                                report.ActiveSheet = 1;
                                pdf.Workbook = report;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }


                }
            }
        }

        #region GetData
        /// <summary>
        /// Reads the COMPANY column from the first row of the company profile and trims it, or
        /// returns "" when the table cannot be opened. DbConn must already be open.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter adapter = new CompanynameAdapter();
            string strcomapnyname = string.Empty;
            bool b = adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!b) return "";
            DataRow r = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strcomapnyname = r["COMPANY"].ToString().Trim();

            return strcomapnyname;
        }
        #endregion

        #region Additional Method

        /// <summary>
        /// Parses the text as an integer and maps 1 to 12 to English month names. For example, "03"
        /// gives "March" and "13" gives "". Non-numeric text makes int.Parse throw.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1:
                    sMonth = "January";
                    break;

                case 2:
                    sMonth = "February";
                    break;

                case 3:
                    sMonth = "March";
                    break;

                case 4:
                    sMonth = "April";
                    break;

                case 5:
                    sMonth = "May";
                    break;

                case 6:
                    sMonth = "June";
                    break;

                case 7:
                    sMonth = "July";
                    break;

                case 8:
                    sMonth = "August";
                    break;

                case 9:
                    sMonth = "September";
                    break;

                case 10:
                    sMonth = "October";
                    break;

                case 11:
                    sMonth = "November";
                    break;

                case 12:
                    sMonth = "December";
                    break;

                default:
                    sMonth = "";
                    break;
            }

            return sMonth;
        }
        #endregion
        #endregion


        #region Enum

        /// <summary>
        /// Chooses the branch in ExportReport; only these two values are handled there.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

   

    }
}
