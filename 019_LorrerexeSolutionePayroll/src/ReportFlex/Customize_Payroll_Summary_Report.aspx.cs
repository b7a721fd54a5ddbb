/*
 * Builds a customizable payroll summary report and sends it to the browser as a PDF or Excel
 * download. Every request rebuilds the access token, query filters and login period in Page_Load.
 * The employee range lists and the cycle picker are bound only on the first load. Each export
 * button first runs GetValue, which copies the selections into a ReportUtility. It then runs
 * ExportReport, which picks a FlexCel template by how many group-by fields are set, loads data
 * through LoadData and fills the template's values before streaming the file.
 */
#region USING

using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.AddOn;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.CycleService;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    #region << class: Customize_Payroll_Summary_Report >>

    public partial class Customize_Payroll_Summary_Report : EPayrollBasePage
    {
        /// <summary>
        /// These three are rebuilt in Page_Load on every request, postbacks included, so the button
        /// handlers can rely on them.
        /// </summary>
        private AccessToken accesstoken;
        private Query query;
        private Period period;

        /// <summary>
        /// Stays null until GetValue runs; ExportReport and LoadData both read it, so GetValue must
        /// come first.
        /// </summary>
        private ReportUtility reportUtil;
        private CycleBALClient cycleBAL;
        private EmployeeBALClient employeeBAL;
        protected string strGroupBy1 = string.Empty;

        /// <summary>
        /// The query filters combine the session query, the global user query and the wage-hiding
        /// setting, and they apply to both the dropdown data and the report data.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            query = new Query();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = EMSGlobal.UserQuery();
            query.WQuery = ReportEngine.HideWage();

            period = new Period();
            period.Value = LoginSession.Period;

            // Binding only on the first load keeps the user's selections, which survive postbacks
            // in view state; rebinding would reset them.
            if (!IsPostBack)
            {
                BindEmployee();
                BindCycle();
            }
        }

        /// <summary>
        /// Builds a computed DESC_CODE column with DataColumn.Expression over columns 0 and 1 by
        /// position. Sequence "1" gives col1 [col0], "2" gives col1 alone, and anything else gives
        /// col0 [col1]. For example, "E001" and "Tan" become "E001 [Tan]" by default. The value
        /// field is always the NO column.
        /// </summary>
        private void BindEmployee()
        {
            employeeBAL = new EmployeeBALClient();
            DataTable dtbl = employeeBAL.LoadEmployeeForDropdownList(query, period, accesstoken).ToTable();
            if (dtbl.Rows.Count > 0)
            {
                DataColumn dc = dtbl.Columns.Add("DESC_CODE");
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    dc.Expression = dtbl.Columns[1].ColumnName + "+' ['+" + dtbl.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    dc.Expression = dtbl.Columns[1].ColumnName;
                else
                    dc.Expression = dtbl.Columns[0].ColumnName + "+' ['+" + dtbl.Columns[1].ColumnName + "+']'";

                // Binding a DataTable to a list control enumerates its DefaultView, so this sort
                // orders both lists by column 0 ascending.
                dtbl.DefaultView.Sort = dtbl.Columns[0].ColumnName + " ASC";
                ddlFromEmployee.DataSource = dtbl;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dtbl;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
            }
            else
            {
                // With no employees, each list gets one blank item, so SelectedValue is an empty
                // string.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

            // The From list defaults to the first item and the To list to the last, so the default
            // range spans every listed employee.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }

        /// <summary>
        /// The picker's Value is a comma-separated list of the bound Code values, and GetValue
        /// reads it.
        /// </summary>
        private void BindCycle()
        {
            cycleBAL = new CycleBALClient();
            mtsCycle.ValueFieldName = "Code";
            mtsCycle.TextFieldName = "Name";
            mtsCycle.DataBind(cycleBAL.Load(accesstoken).ToTable());
        }
        /// <summary>
        /// Loads the company profile into the dataset table "CompanyTable" and returns the trimmed
        /// COMPANY field of its first row. It returns an empty string when the adapter reports
        /// failure.
        /// </summary>
        private string GetCompanyName()
        {
            base.OpenDB();
            string company = string.Empty;
            CompanynameAdapter companyAdp = new CompanynameAdapter();
            bool exec = companyAdp.OpenTableCompanyProfile(ref base.DbConn, false, "CompanyTable");
            if (!exec)
            {
                return "";
            }

            DataRow dtr = base.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            company = (dtr["COMPANY"]).ToString().Trim();
            base.CloseDB();

            return company;
        }

        private void GetValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.EmpFrom = ddlFromEmployee.SelectedValue;
            reportUtil.EmpTo = ddlToEmployee.SelectedValue;
            // An empty cycle selection is turned into all cycles being checked.
            if (mtsCycle.Value.Trim() == "") mtsCycle.ClickOnCheckAll(true);
            // "E,M" becomes "E','M", which reads as 'E','M' once wrapped in single quotes.
            reportUtil.Cycle = mtsCycle.Value.Replace(",", "','");
            // "Full Month" is used only when the value string exactly matches all nine codes in
            // this order; any other selection uses the picker's display text.
            reportUtil.EPayCycle = (mtsCycle.Value == "E,M,S,B,1,2,3,4,5" ? "Full Month" : mtsCycle.Text);
            reportUtil.OrderBy = ddlOrderBy.SelectedValue;

            string Groupby1 = string.Empty, Groupby2 = string.Empty;
            // The COSTCENTRE list value is passed on as COSTCENTER.
            Groupby1 = ddlGroupby1.SelectedValue == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby1.SelectedValue;
            Groupby2 = ddlGroupby2.SelectedValue == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby2.SelectedValue;

            // When only the second group-by is chosen, it moves into the first slot. For example,
            // ("", "DEPT") becomes ("DEPT", ""), so GroupBy1 is always filled before GroupBy2.
            if (string.IsNullOrEmpty(ddlGroupby1.SelectedValue) && !string.IsNullOrEmpty(ddlGroupby2.SelectedValue))
            {
                Groupby1 = Groupby2;
                Groupby2 = string.Empty;
            }

            // An unused grouping is sent as the literal string "NULL", not as an empty string.
            reportUtil.GroupBy1 = string.IsNullOrEmpty(Groupby1) ? "NULL" : Groupby1;
            reportUtil.GroupBy2 = string.IsNullOrEmpty(Groupby2) ? "NULL" : Groupby2;

        }
        public void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);

            string template = "";
            // The check compares display texts. If the two texts are the same and non-empty, a
            // warning is shown and the export stops before any data is loaded.
            if ((ddlGroupby1.SelectedItem).ToTrimString() != "")
            {
                if ((ddlGroupby1.SelectedItem).ToTrimString() == (ddlGroupby2.SelectedItem).ToTrimString())
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "The two [Group By] fields are same! Retry!", false);
                    return;
                }
            }

            // Two group-bys select the BY2 template, exactly one selects BY1, and none selects the
            // plain template.
            if ((ddlGroupby1.SelectedItem).ToTrimString() != "" && (ddlGroupby2.SelectedItem).ToTrimString() != "")
                template = "../upload/reportflex/CustomizePayrollSummaryReport_BY2.xls";
            else if (((ddlGroupby1.SelectedItem).ToTrimString() != "") && ((ddlGroupby2.SelectedItem).ToTrimString() == "") ||
                ((ddlGroupby1.SelectedItem).ToTrimString() == "" && (ddlGroupby2.SelectedItem).ToTrimString() != ""))
                template = "../upload/reportflex/CustomizePayrollSummaryReport_BY1.xls";
            else
                template = "../upload/reportflex/CustomizePayrollSummaryReport.xls";

            DataSet ds = new DataSet();
            ds = LoadData();
            if (!string.IsNullOrEmpty(template))
            {
                xls.Open(MapPath(template));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        // Empty results only raise a message; the report is still filled and sent.
                        if (ds.Tables["Result"] == null || ds.Tables["Result"].Rows.Count == 0) MsgBoxPayroll(this.Page, MessageIcon.Error, "No data generated.", false);

                        // Registers every table of the dataset with the report under its table
                        // name, for the template's ranges to use.
                        fr.AddTable(ds);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("Period", LoginSession.Period);
                        // The login year and month become the first day of that month, so month
                        // "3" shows as "MARCH" in the current culture's month name. int.Parse
                        // throws if either value is not numeric.
                        DateTime mthPeriod = new DateTime(int.Parse(LoginSession.Year), int.Parse(LoginSession.Month), 1);
                        fr.SetValue("MonthLoginPeriod", mthPeriod.ToString("MMMM").ToUpper());
                        fr.SetValue("YearLoginPeriod", LoginSession.Year.ToString());
                        fr.SetValue("CycleDescription", reportUtil.EPayCycle);
                        // These stamps come from the server clock at export time.
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", EPayrollSession.sUserId);
                        fr.SetValue("QuerySelection", Session["QuerySelection"] == null ? "ALL" : Session["QuerySelection"].ToString().Trim());
                        fr.SetValue("FromEMP", ddlFromEmployee.SelectedValue);
                        fr.SetValue("ToEMP", ddlToEmployee.SelectedValue);
                        // This follows GetValue's swap: when only the second group-by is set, its
                        // text is shown as the first label.
                        fr.SetValue("Groupby1", (((ddlGroupby1.SelectedItem).ToTrimString() == "" && (ddlGroupby2.SelectedItem).ToTrimString() != "") ? (ddlGroupby2.SelectedItem).ToTrimString() : (ddlGroupby1.SelectedItem).ToTrimString()));
                        fr.SetValue("Groupby2", (ddlGroupby2.SelectedItem).ToTrimString());


                        // Fills the template held in xls in memory, and both export branches below
                        // work on this filled workbook.
                        fr.Run(xls);

                        using (MemoryStream ms = new MemoryStream())
                        {
                            switch (reportFormat)
                            {
                                case ReportFormat.PDF:
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        // Only the first sheet is exported, on landscape A4 pages.
                                        pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4Rotated);
                                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(ms);

                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                        ms.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "Payroll" + ".pdf");
                                        Response.AddHeader("Content-Length", ms.Length.ToString());
                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(ms.ToArray());
                                        // The hidden TokenValue field's value is echoed back as a
                                        // cookie named fileDownloadToken along with the file.
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        // Flushing sends the file; SuppressContent keeps the
                                        // page's own HTML from being appended, and CompleteRequest
                                        // skips the remaining pipeline events without the thread
                                        // abort that Response.End raises.
                                        HttpContext.Current.Response.Flush();
                                        HttpContext.Current.Response.SuppressContent = true;
                                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                                    }
                                    break;
                                default:
                                    //It is necessary to have AutoFit rows
                                    //This must be set after you finish editing cells
                                    xls.AutofitRowsOnWorkbook(true, true, 1);
                                    // The workbook is saved as xlsx even though the template is an
                                    // .xls file.
                                    xls.Save(ms, TFileFormats.Xlsx);
                                    ms.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "Payroll" + ".xlsx");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    HttpContext.Current.Response.Flush();
                                    HttpContext.Current.Response.SuppressContent = true;
                                    HttpContext.Current.ApplicationInstance.CompleteRequest();
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", false);
            }
        }

        /// <summary>
        /// Makes a single report-service call with the period, the selections, the filters and the
        /// token; ExportReport expects a "Result" table in the returned dataset.
        /// </summary>
        private DataSet LoadData()
        {
            ReportBALClient rptBAL = new ReportBALClient();
            return rptBAL.LoadCustomize_Payroll_Summary_Report(period, reportUtil, query, accesstoken);
        }

        /// <summary>
        /// The order matters: GetValue must fill reportUtil before ExportReport reads it.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            ExportReport(ReportFormat.Excel);
        }
    }

    #endregion
}
