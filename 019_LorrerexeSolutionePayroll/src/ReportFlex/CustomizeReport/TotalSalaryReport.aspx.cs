/*
 * Exports a Total Salary summary for a chosen period as an Excel download. On first load, the
 * period dropdown is filled from the past-period profile for the login year. Export loads the
 * TotalSalary table into DbConn.dbDataSet, fills a FlexCel template with it plus header values,
 * and streams the workbook back as an attachment. Errors are shown in a message box and return
 * null, so no download starts.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Text;
using System.Linq;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class TotalSalaryReport : EPayrollBasePage
    {
        /// <summary>
        /// ExportReport receives this value but always writes an .xlsx file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        AccessToken accesstoken;
        CodeBALClient CodeBAL;
        Cycle cycle;
        Department Department;
        ReportUtility ReportUtil;
        Query query;

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                BindDDL();
            }
        }

        private void BindDDL()
        {
            BindDDLPeriod(ddlPeriod);
        }

        protected void BindDDLPeriod(DropDownList ddl)
        {
            // The current period comes from the session's LoginToken and is selected once all the
            // items are added.
            string currentPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            OpenDB();
            PeriodAdapter PeriodAdapter = new PeriodAdapter();
            bool result = PeriodAdapter.OpenTablePastPeriodProfile(ref DbConn, false, Convert.ToInt32(LoginSession.Year).ToString().Trim(), LoginSession.Year, "Period");
            if (!result) return;

            foreach (System.Data.DataRow ddlrow in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem item = new ListItem();
                // Only Value is set, and ListItem then displays the value as its text.
                item.Value = ddlrow["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }
            ddl.SelectedValue = currentPeriod;
            CloseDB();
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            // A null result means an error was already shown, so no response is written.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                string downloadFileName = "Total Salary Report";

                using (MemoryStream ms = new MemoryStream())
                {
                    // Row heights are autofitted across the whole workbook before it is saved to
                    // memory.
                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xls.Save(ms);
                    ms.Position = 0;

                    // Clear existing headers and content
                    Response.Clear();

                    // The header carries the file name and the Content-Length is taken from the
                    // saved stream.
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + downloadFileName + ".xlsx");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // A cookie holding the hidden TokenValue field's value is sent along with the
                    // file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request here, so nothing else is added to the
                    // download.
                    Response.End();
                }
            }
        }

        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string templatePath = "Template/TotalSalaryReport.xlsx";
                if (!String.IsNullOrEmpty(templatePath))
                {
                    DataSet ds = new DataSet();
                    // Data is loaded before the template is opened. LoadData rethrows any failure,
                    // which the catch below sorts by its message text.
                    ds = LoadData();

                    xls.Open(Page.MapPath(templatePath));
                    using (FlexCelReport flexReport = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            // AddTable registers every table in the data set, so the template can
                            // use the TotalSalary table by name.
                            flexReport.AddTable(ds);
                            flexReport.SetValue("CompanyName", GetCompanyName());
                            flexReport.SetValue("Title", "Total Salary Report (Summary)");
                            flexReport.SetValue("Period", ddlPeriod.SelectedValue.ToString().Trim());
                            flexReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexReport.SetValue("USERID", EPayrollSession.sUserId);

                            flexReport.Run(xls);

                            return xls;

                        }
                        return null;
                    }
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid file path for template!", false, null);

                return null;
            }
            catch (Exception ex)
            {
                // Memory and no-data failures are spotted by searching the exception message, and
                // each gets its own user message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                if (ex.Message.IndexOf("No data generated") >= 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No data generated", false, null);
                    return null;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);

                return null;
            }
        }

        private DataSet LoadData()
        {
            try
            {
                OpenDB();

                PayrollAdapter PayrollAdapter = new PayrollAdapter();
                // Asks the adapter to fill a TotalSalary table in DbConn.dbDataSet for the
                // selected period. The connection is closed in finally and the filled data set is
                // returned.
                bool result = PayrollAdapter.openTotalSalary(ref DbConn,false, "TotalSalary", ddlPeriod.SelectedValue);
            }
            catch (Exception ex)
            {
                // Rethrows with only the message kept, so CreateReport's text checks see the same
                // wording.
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseDB();
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Looks up the company name by the upper-cased company code held in the session's
        /// EPayrollToken.
        /// </summary>
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient CompanyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company company = new Lorrerex.eSolution.ePayroll.BO.Company();
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return (CompanyBAL.LoadNamebyCode(company, accesstoken));
        }
    }
}
