/*
 * Produces a CP39 text file download for a chosen income tax account. On first load the page
 * labels its controls, fills the company list from the statutory service and proposes a file name
 * from the selected value; changing the selection recomputes that name. The company value is a
 * pipe-delimited string: part 0 is the company code and part 3 is the income tax number. Generate
 * sends the code, the number, the login period and a whole-year date range to the report service,
 * then writes the returned text as a UTF-8 plain-text attachment and ends the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class CP39DisketteReturn : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompany.Text = "Choose Income Tax Account No.";
                ddlCompany_DataBind();

                if (!string.IsNullOrEmpty(ddlCompany.SelectedValue.ToString()))
                {
                    string CompanyName = string.Empty;
                    string period = LoginSession.Period.ToString();

                    // Assumes the period is in yyyyMM form: the last two characters give the month
                    // and the first four give the year.
                    string Month = period.Substring(period.Length - 2);
                    string Year = period.Substring(0, 4);

                    // Removes spaces from the tax number, appends the month, strips every
                    // non-digit, then adds "_" and the year. For example, "E 123-45" with period
                    // 201503 becomes "E123-4503", then "1234503", and finally "1234503_2015.txt".
                    CompanyName = Regex.Replace(ddlCompany.SelectedValue.Split('|')[3].ToString().Replace(" ", "") + Month, "[^0-9]", "") + "_" + Year;

                    txtFileName.Text = CompanyName + ".txt";
                }

            }
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("Period", LoginSession.Period);
            if (!string.IsNullOrEmpty(ddlCompany.SelectedValue))
            {
                // With no company selected, blank code and tax number values are sent rather than
                // leaving the keys out.
                param.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
                param.Add("ER_INCO_NO", ddlCompany.SelectedValue.Split('|')[3].ToString());
            }
            else
            {
                param.Add("COMPANYCODE", "");
                param.Add("ER_INCO_NO", "");
            }

            param.Add("LoginYear", LoginSession.Year);
            // The month is padded so "3" is sent as "03".
            param.Add("LoginMonth", LoginSession.Month.PadLeft(2, '0'));
            param.Add("TransType", "FORM_E");

            param.Add("Year", LoginSession.Year);
            // The range covers the whole login year: 1 December plus one month minus one day gives
            // 31 December, so 2015 yields 2015-01-01 to 2015-12-31.
            param.Add("StartDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("01"), 1));
            param.Add("EndDate", new DateTime(int.Parse(LoginSession.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1));

            var tokenDb = GetAccessTokenDB();
            IReportBAL _ReportBAL = new ReportBALClient();
            StringBuilder sb = _ReportBAL.PrepareCP39DisketteReturn(param, tokenDb);

            using (MemoryStream ms = new MemoryStream())
            {
                // The StreamWriter must be flushed before the length is read and the bytes copied,
                // otherwise buffered text would be missing from the download.
                using (StreamWriter sw = new StreamWriter(ms))
                {
                    sw.Write(sb.ToString());
                    sw.Flush();
                    ms.Position = 0;
                    Response.Clear();
                    // The download name is taken from the text box as the user left it, trimmed,
                    // not recomputed from the selection.
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + txtFileName.Text.Trim());
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.ContentType = "text/plain";
                    Response.BinaryWrite(ms.ToArray());

                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops further page processing, so nothing after this point runs
                    // for the request.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Binds the list of income tax accounts. A placeholder is inserted whenever the row count
        /// is not exactly one. Zero rows leave only the placeholder; exactly one row is bound with
        /// no placeholder and is therefore preselected, which lets Page_Load fill in the file name
        /// straight away.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            var tokenDb = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL _StatutoryBAL = new StatutoryBALClient();
            DataTable dt = _StatutoryBAL.Statutory_Get_Various_Fields_By_Param(tokenDb, param);

            if (dt.Rows.Count != 0)
            {
                ddlCompany.DataTextField = "FormE_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }

            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// Selecting the placeholder returns early and leaves the previous file name in place.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlCompany.SelectedValue))
            {
                return;
            }

            string CompanyName = string.Empty;
            string period = LoginSession.Period.ToString();

            string Month = period.Substring(period.Length - 2);
            string Year = period.Substring(0, 4);

            CompanyName = Regex.Replace(ddlCompany.SelectedValue.Split('|')[3].ToString().Replace(" ", "") + Month, "[^0-9]", "") + "_" + Year;

            txtFileName.Text = CompanyName + ".txt";
        }
    }
}
