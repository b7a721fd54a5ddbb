/*
 * Lets a user pick a payroll period and a range of employee numbers, then sends the payroll
 * costing rows for that choice as an .xlsx download built from a FlexCel template. Page_Load sets
 * the shared fields (period, access token, both query strings, the login year and its first and
 * last dates) on every request. Only on the first request does it open the connection and fill the
 * dropdowns. The export click runs ExportReport, then CreateReport, then LoadData; CreateReport
 * returns null after a warning when no rows come back.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.WebUtil;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class PayrollCostingReport : EPayrollBasePage
    {
        /// <summary>
        /// Login year, left at 0 when the session has no login token; it sets FromDate/ToDate and
        /// is passed as text to the employee list fill.
        /// </summary>
        private int year;
        /// <summary>
        /// Both are refreshed on each request, from EMSGlobal and from the session token, and are
        /// only used to fill the employee dropdowns.
        /// </summary>
        private String XQuery, UQuery;
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        Lorrerex.eSolution.ePayroll.BO.Period period;
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        PeriodBALClient periodBAL = new PeriodBALClient();
        PayrollCostingAdapter adpPCosting = new PayrollCostingAdapter();

        DateTime FromDate;
        DateTime ToDate;

        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            period = new Lorrerex.eSolution.ePayroll.BO.Period();
            accesstoken = this.GetAccessToken();
            // On the first request BindPeriod replaces this with LoginSession.Period; on postbacks
            // it keeps the user's dropdown choice.
            period.Value = ddlPeriod.SelectedValue;
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            // Requires the session to hold an EPayrollToken; the direct cast throws if it holds
            // anything else.
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            Lorrerex.WebUtil.LoginToken _loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            if (_loginToken != null)
            {
                year = _loginToken.Year.ToInt();
            }

            // The year is parsed from a day/month/year string with a day-first format, so
            // "31/12/2024" is read as the 31st of December whatever the server culture. If there is no login token,
            // year stays 0 and the string becomes "01/01/0".
            DateTimeFormatInfo dayFirst = new DateTimeFormatInfo { ShortDatePattern = "dd/MM/yyyy" };
            FromDate = Convert.ToDateTime("01/01/" + year.ToString(), dayFirst);
            ToDate = Convert.ToDateTime("31/12/" + year.ToString(), dayFirst);

            // Binding only on the first request lets postbacks keep the user's selections through
            // view state.
            if (!((Page)this).Page.IsPostBack == true)
            {
                OpenDB();
                BindPeriod();
                BindEmployee();
                CloseDB();
            }
        }

        private void BindPeriod()
        {
            DataSet myDs = new DataSet();
            periodBAL = new PeriodBALClient();
            period.Value = LoginSession.Period;
            myDs = periodBAL.BindDDLPeriod(period, accesstoken);

            ddlPeriod.DataSource = myDs;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            // Set before DataBind, the value is held by the DropDownList and applied when binding
            // runs.
            ddlPeriod.SelectedValue = LoginSession.Period;
            ddlPeriod.DataBind();
        }

        private void BindEmployee()
        {
            // Both lists come from the same query, so the range starts at the first employee and
            // ends at the last, covering the whole list.
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmpFrom, FromDate, ToDate, true, year.ToString());
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmpTo, FromDate, ToDate, true, year.ToString());
            // Only the first list is checked, as both were filled from the same source.
            if (ddlEmpFrom.Items.Count > 0)
            {
                this.ddlEmpFrom.SelectedIndex = 0;

                this.ddlEmpTo.SelectedIndex = this.ddlEmpTo.Items.Count - 1;
            }
        }

        protected string GetCompanyName()
        {
            CompanyBALClient compAdt = new CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company comp = new Lorrerex.eSolution.ePayroll.BO.Company();
            comp.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            return compAdt.LoadNamebyCode(comp, accesstoken);
        }

        private DataSet LoadData()
        {
            // Emptying the connection's shared data set keeps rows from an earlier fill out of
            // this result.
            DbConn.dbDataSet.Clear();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Period", ddlPeriod.SelectedValue);
            parameters.Add("EmpList", EMSGlobal.SetFromToQuery(ddlEmpFrom, ddlEmpTo));
            // The adapter fills DbConn.dbDataSet through the ref connection, and that same data
            // set is returned.
            adpPCosting.getData(ref DbConn, false, parameters, "PayrollCosting");

            return DbConn.dbDataSet;
        }

        private ExcelFile CreateReport()
        {
            XlsFile excelFile = new XlsFile(true);
            // Relative to the page and resolved with MapPath; the template is opened only when
            // there are rows.
            string path = @"../Upload/ReportFlex/PayrollCostingReport.xls";
            using (FlexCelReport fr = new FlexCelReport())
            {
                // The connection is held only for the load; the company name comes later through a
                // service client, not DbConn.
                OpenDB();
                DataSet ds = LoadData();
                CloseDB();
                // Only the first table is checked; with no rows the user sees a warning and the
                // caller gets null.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    excelFile.Open(MapPath(path));

                    fr.AddTable(ds);
                    fr.SetValue("Period", ddlPeriod.SelectedValue);
                    fr.SetValue("CompanyName", GetCompanyName());
                    // Example: with no QueryCode and employees E001 to E050 selected, the label
                    // reads "ALL by E001 and E050".
                    string query = string.IsNullOrEmpty(EPayrollSession.QueryCode) == false ? EPayrollSession.QueryCode : "ALL";
                    query = query + " by " + this.ddlEmpFrom.SelectedItem.Text + (String.IsNullOrEmpty(this.ddlEmpTo.SelectedItem.Text) ? "" : " and " + this.ddlEmpTo.SelectedItem.Text);
                    fr.SetValue("query", query);
                    // Day, month, year and time are sent separately from the server clock for the
                    // template to lay out.
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", EPayrollSession.sUserId);
                    fr.Run(excelFile);
                    return excelFile;
                }

                MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "No data generated.", false, null);
                return null;
            }

        }

        private void ExportReport()
        {
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {
                using (MemoryStream mStream = new MemoryStream())
                {
                    // Row heights are fitted to content before saving, so wrapped cells show in
                    // full.
                    excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    excelFile.Save(mStream, TFileFormats.Xlsx);

                    mStream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=PayrollCostingReport.xlsx");
                    Response.AddHeader("Content-Length", mStream.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(mStream.ToArray());
                    // The hidden TokenValue field's value is sent back to the browser as the
                    // fileDownloadToken cookie with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request here, so no page markup is added after the
                    // file bytes.
                    Response.End();
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport();
        }

        protected void btnLoad_Click(object sender, EventArgs e)
        {
            // The status message is shown once and then cleared, so a later click shows nothing
            // until a new status is stored.
            if (Session["ProcessStatus"] != null)
            {
                txtLogMessageBox.Text = Session["ProcessStatus"].ToString();
                Session["ProcessStatus"] = null;
            }
        }


    }
}
