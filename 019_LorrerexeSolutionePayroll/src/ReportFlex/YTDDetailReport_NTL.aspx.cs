/*
 * Builds a year-to-date payroll detail report from a period range, an employee range, selected pay
 * cycles and up to two group-by columns, and shows it in a FlexCel viewer or sends it as an Excel
 * or PDF download. Page_Load builds the session-based company, period, cycle and query filters on
 * every request and fills the dialog controls only on the first load. On preview or export,
 * GetParameter turns the control values into the fields, CreateReport fills an .xls template with
 * data from GetYTDReport plus header values, and the finished workbook is kept in
 * Session["YTD_Report"]. ExportReport reads that session entry, so the viewer's export buttons
 * work only after a successful preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class YTDDetailReport_NTL : EPayrollBasePage
    {
        /// <summary>
        /// Company code stays unset when the session holds "" or "ALL", so the report is not
        /// restricted to one company.
        /// </summary>
        Company company;
        Period period;
        ReportUtility reportUtil;
        AccessToken accesstoken;
        User user;
        /// <summary>
        /// Filled in Page_Load from the user, X, wage-hide and W session filters and passed to both
        /// the employee lookup and the report query.
        /// </summary>
        Query query = new Query();
        Cycle cycle;

        /// <summary>
        /// GetParameter appends two entries, index 0 for the From employee and index 1 for the To
        /// employee; CreateReport reads them in that order.
        /// </summary>
        List<Employee> employeelst = new List<Employee>();
        /// <summary>
        /// Holds the From period at index 0 and the To period at index 1, which CreateReport prints
        /// in the "MonthAndYear" header.
        /// </summary>
        List<Period> periodlst = new List<Period>();
        /// <summary>
        /// Never filled here; it goes to GetYTDReport as an empty list.
        /// </summary>
        List<CostCentre> cstlst = new List<CostCentre>();


        PeriodService.PeriodBALClient periodBAL = new PeriodService.PeriodBALClient();
        ReportService.ReportBALClient ReportBAL = new ReportService.ReportBALClient();

        /// <summary>
        /// Chooses the output branch in ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Filters are rebuilt on every request, postbacks included, because button handlers call
        /// GetYTDReport with them after Page_Load has run.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            company = new Company();
            if (EPayrollSession.sCompanyCode != "")
                if (EPayrollSession.sCompanyCode != "ALL")
                    company.Code = EPayrollSession.sCompanyCode;

            period = new Period();
            period.Value = LoginSession.Period;
            cycle = new Cycle();
            cycle.Code = LoginSession.Cycle;
            query.UQuery = EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            query.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            query.WQuery = EPayrollSession.WQuery;

            // Dropdowns and checkbox lists are bound only on the first load so that postbacks keep
            // the user's choices.
            if (!IsPostBack)
            {
                divMain.Visible = true;
                this.ObjectControl(false);
                BindDDLPeriod();
                empddlDatabinding();
                BindGroupby();
                CheckBoxList_AutoSelect();//Default select the current pay cycle
            }
        }

        /// <summary>
        /// Switches between the parameter dialog (false) and the report viewer with its buttons
        /// (true).
        /// </summary>
        protected void ObjectControl(bool b)
        {
            btnExportExcel.Visible = b;
            btnExportPDF.Visible = b;
            btnShowDialog.Visible = b;
            FlexCelAspViewer1.Visible = b;
        }

        /// <summary>
        /// Both period lists use the same DataSet. From defaults to month 01 of the login period's
        /// year, To defaults to the login period; SelectedValue set before DataBind takes effect
        /// when the items are bound.
        /// </summary>
        protected void BindDDLPeriod()
        {
            DataSet ds = new DataSet();

            periodBAL = new PeriodService.PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(period, accesstoken);
            ddlPeriodFrom.DataSource = ds;
            ddlPeriodFrom.DataTextField = "PERIOD";
            ddlPeriodFrom.DataValueField = "PERIOD";
            ddlPeriodFrom.SelectedValue = period.Year + "01";// first month of selected year
            ddlPeriodFrom.DataBind();

            ddlPeriodTo.DataSource = ds;
            ddlPeriodTo.DataTextField = "PERIOD";
            ddlPeriodTo.DataValueField = "PERIOD";
            ddlPeriodTo.SelectedValue = period.Value;
            ddlPeriodTo.DataBind();
        }

        /// <summary>
        /// Fills both employee ranges with EMP_NO values for the login period's year under the
        /// current query.
        /// </summary>
        private void empddlDatabinding()
        {
            Employee Employee = new Employee();
            period = new Period();
            EmployeeService.EmployeeBALClient employeebal = new EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();
            Employee employeecol = new Employee();

            period.Value = LoginSession.Period;
            employeecol.colval = "EMP_NO";
            employeecol.coltext = "EMP_NO";//ALIAS

            ds = employeebal.LoadEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);

            ddlFromEmployee.DataSource = ds;
            ddlFromEmployee.DataTextField = employeecol.coltext;
            ddlFromEmployee.DataValueField = employeecol.colval;
            ddlFromEmployee.DataBind();

            ddlToEmployee.DataSource = ds;
            ddlToEmployee.DataTextField = employeecol.coltext;
            ddlToEmployee.DataValueField = employeecol.colval;
            ddlToEmployee.DataBind();

            // With employees present the default range runs from the first to the last, so the
            // report covers everyone; with none, a blank item is added so each list still has a
            // selection.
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

        /// <summary>
        /// Both group lists share the group types table, using "Desc" as text and "Value" as key.
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new ReportService.ReportBALClient();
            DataSet ds = new DataSet();
            ds = ReportBAL.LoadGroupType(accesstoken);
            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = ds.Tables[0];
            ddlGroupby1.SelectedIndex = 0;
            ddlGroupby1.DataBind();
            ddlGroupby2.DataTextField = "Desc";
            ddlGroupby2.DataValueField = "Value";
            ddlGroupby2.DataSource = ds.Tables[0];
            ddlGroupby2.SelectedIndex = 2;
            ddlGroupby2.DataBind();
            // The blank top entry stands for "no grouping"; GetParameter and GetGenerateFilename
            // treat an empty value as no group.
            ddlGroupby1.Items.Insert(0, new ListItem("", ""));
            ddlGroupby2.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Ticks every item in either cycle list whose value equals the login cycle, so the current
        /// pay cycle is preselected.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string currCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == currCycle)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == currCycle)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }

        #region FlexCel

        /// <summary>
        /// Picks the template from the number of group-by columns and from the configured
        /// FlexCel.AspNet version. Example: version 55 with one group gives
        /// "Template/YTDReport_BY1_5_5_0.xls"; version 51 with no group gives
        /// "Template/YTDReport_5_1_0.xls".
        /// </summary>
        private string GetGenerateFilename()
        {
            #region Get Latest Version

            string strflexversion_5_5_0 = "_5_5_0";
            string strflexversion_5_1_0 = "_5_1_0";

            // An empty version setting counts as 0, which selects the _5_1_0 templates; a
            // non-numeric value makes Convert.ToInt32 throw.
            int dll_version = (!string.IsNullOrEmpty(UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(UtilConfig.DLLVersion("FlexCel.AspNet")) : 0);

            #endregion
            //Conditions
            if (reportUtil.GroupBy1 == "" && reportUtil.GroupBy2 == "")
            {
                return "Template/YTDReport" + (dll_version >= 55 ? strflexversion_5_5_0 : strflexversion_5_1_0) + ".xls";
            }
            else if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 == "")
                return "Template/YTDReport_BY1" + (dll_version >= 55 ? strflexversion_5_5_0 : strflexversion_5_1_0) + ".xls";
            else if (reportUtil.GroupBy1 == "" && reportUtil.GroupBy2 != "")
                return "Template/YTDReport_BY1" + (dll_version >= 55 ? strflexversion_5_5_0 : strflexversion_5_1_0) + ".xls";
            else
                return "Template/YTDReport_BY2" + (dll_version >= 55 ? strflexversion_5_5_0 : strflexversion_5_1_0) + ".xls";
        }

        /// <summary>
        /// Checks the chosen group columns, builds the report and keeps it in the session for the
        /// viewer and its export buttons.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            divMain.Visible = false;
            this.ObjectControl(true);
            GetParameter();
            //Prevent user from select same group by column at 1st and 2nd fields
            if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 != "")
            {
                if (reportUtil.GroupBy1 == reportUtil.GroupBy2)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
            }

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                Session["YTD_Report"] = xls;
                // FlexCel numbers sheets from 1, so this shows the first sheet.
                xls.ActiveSheet = 1;
                FlexCelAspViewer1.RelativeImagePath = this.Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                FlexCelAspViewer1.HtmlExport.Workbook = xls;
            }
        }

        /// <summary>
        /// Exports the workbook stored by the last preview; if the session has none, ExportReport
        /// writes nothing.
        /// </summary>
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
            divMain.Visible = true;
            this.ObjectControl(false);
        }

        #endregion

        #region Export Report

        /// <summary>
        /// Builds a fresh report instead of using the preview copy; on failure the old session copy
        /// is removed so an older report is never downloaded.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            GetParameter();
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                Session["YTD_Report"] = xls;
            }
            else
            {
                Session.Remove("YTD_Report");
            }
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            GetParameter();
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                Session["YTD_Report"] = xls;
            }
            else
            {
                Session.Remove("YTD_Report");
            }
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Copies the dialog values into reportUtil, cycle, periodlst and employeelst, which
        /// CreateReport and LoadData read afterwards.
        /// </summary>
        protected void GetParameter()
        {
            reportUtil = new ReportUtility();
            user = new User();
            cycle = new Cycle();

            string sCycle = string.Empty;

            // Each selected value from both lists is followed by "','". Example: E and M selected
            // give "E','M','", and removing the last three characters leaves "E','M".
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    cycle.sCycle += sCycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sCycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    cycle.sCycle += sCycle;
                }
            }

            // A single selection such as "E','" (length 4) becomes "E"; when nothing was appended
            // the value stays as it is.
            if (cycle.sCycle.Length > 3)
            {
                cycle.sCycle = cycle.sCycle.Substring(0, cycle.sCycle.Length - 3);
            }

            // Full Month replaces any chosen cycles with the whole list of cycle codes.
            if (ckbFullMonth.Checked)
                cycle.sCycle = "E','M','S','B','1','2','3','4','5";



            // Builds the matching display text by joining item labels with "/", e.g. "End
            // Month/Mid Month" after the trailing slash is removed.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    cycle.sMonth = cycle.sMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle.sMonth = cycle.sMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }
            if (cycle.sMonth.Length > 0)
            {
                cycle.sMonth = cycle.sMonth.Substring(0, cycle.sMonth.Length - 1);
            }

            if (ckbFullMonth.Checked)
                cycle.sMonth = "End Month/Mid Month/Special Period/Bonus Period/Week 1/Week 2/Week 3/Week 4/Week 5";

            periodlst.Add(new BO.Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriodFrom.SelectedValue.ToString();

            periodlst.Add(new BO.Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriodTo.SelectedValue.ToString();

            employeelst.Add(new BO.Employee());
            employeelst[employeelst.Count - 1].Value = ddlFromEmployee.SelectedValue.ToString();

            employeelst.Add(new BO.Employee());
            employeelst[employeelst.Count - 1].Value = ddlToEmployee.SelectedValue.ToString();



            reportUtil.GroupBy1 = ddlGroupby1.SelectedValue.ToString();
            reportUtil.GroupBy2 = ddlGroupby2.SelectedValue.ToString();

            // A second group with no first group is moved into the first slot, so only the
            // no-group, one-group and two-group cases reach GetGenerateFilename.
            if (reportUtil.GroupBy1.Trim() == "" && reportUtil.GroupBy2.Trim() != "")
            {
                reportUtil.GroupBy1 = reportUtil.GroupBy2;
                reportUtil.GroupBy2 = "";
            }
            reportUtil.OrderBy = ddlOrderBy.SelectedValue.ToString();
            reportUtil.IsPageBreak = chkboxGroup.Checked;
        }

        /// <summary>
        /// Returns the filled workbook, or null when the template path is empty or GetYTDReport
        /// returns no DataSet.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile workbook = new XlsFile(true);
            string path = GetGenerateFilename();
            if (!string.IsNullOrEmpty(path))
            {
                workbook.Open(MapPath(path));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet ds = LoadData();
                    if (ds != null)
                    {
                        // The DataSet tables become the data sources that the template's bands are
                        // filled from.
                        fr.AddTable(ds);

                        #region Direct connection to Database as Stored procedure has complex logic and user wants you to be able to change store procedure without changing code
                        //Open Connection for GetCompanyName()
                        OpenDB();

                        // Each SetValue name must match a tag in the template.
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("MonthAndYear", "FROM PERIOD " + periodlst[0].Value + " TO " + periodlst[1].Value); //PeriodFrom to PeriodTo
                        fr.SetValue("Month", period.Month);
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("Groupby1", ddlGroupby1.SelectedItem.Text);
                        fr.SetValue("Groupby2", ddlGroupby2.SelectedItem.Text);
                        fr.SetValue("QueryString", "From " + employeelst[0].Value + " To " + employeelst[1].Value);
                        fr.SetValue("UserId", user.UserID);

                        // The template receives the page-break choice as the text "1" or "0".
                        if (reportUtil.IsPageBreak)
                            fr.SetValue("Paging", "1");
                        else
                            fr.SetValue("Paging", "0");

                        fr.Run(workbook);

                        //Close Connection for GetCompanyName()
                        CloseDB();

                        return workbook;
                        #endregion
                    }
                    return null;
                }
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Calls the service with every filter built by Page_Load and GetParameter; GetParameter
        /// must run first so reportUtil, cycle and the lists are set.
        /// </summary>
        private DataSet LoadData()
        {
            EmployeeService.EmployeeBALClient empBAL = new EmployeeService.EmployeeBALClient();
            DataSet ds = empBAL.GetYTDReport(company, period, cycle, reportUtil, query, periodlst, employeelst, cstlst, accesstoken);
            return ds;
        }

        /// <summary>
        /// Streams the session workbook to the browser as an attachment; Response.End stops the
        /// rest of the page from running, so nothing else is written after the file.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile workbook = Session["YTD_Report"] as ExcelFile;
            if (workbook != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Row heights are recalculated before saving so wrapped cell text
                            // shows in full in Excel.
                            workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            workbook.Save(ms);
                            // The stream is rewound after saving; the body is then sent from
                            // ToArray with Content-Length set to the stream length.
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            //Export to pdf
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // Every font is replaced with a PDF standard font, so the server
                                // needs none of the workbook's fonts installed.
                                pdfExport.FontMapping = TFontMapping.ReplaceAllFonts;
                                // ExportSheet exports only the active sheet, so the first sheet is
                                // made active first.
                                workbook.ActiveSheet = 1;
                                pdfExport.Workbook = workbook;
                                pdfExport.BeginExport(ms);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFMaxReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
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

        /// <summary>
        /// Needs the connection opened by OpenDB; returns the trimmed COMPANY value from the first
        /// row, or "" when the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter coyAdp = new CompanynameAdapter();

            string sTitle = string.Empty;

            bool success = coyAdp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!success)
            {
                return "";
            }

            DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sTitle = row["COMPANY"].ToString().Trim();

            return sTitle;
        }

        /// <summary>
        /// Turns a month number into its English name, e.g. "03" gives "March"; numbers outside 1
        /// to 12 give "", and non-numeric text makes int.Parse throw.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            int month = int.Parse(sMonth);
            switch (month)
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
            };
            return sMonth;
        }

        #endregion

    }
}
