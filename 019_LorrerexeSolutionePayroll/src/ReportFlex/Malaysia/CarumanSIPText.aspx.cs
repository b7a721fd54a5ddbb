/*
 * Exports the Caruman SIP data for the selected company as a plain-text download. The company list
 * is filled the same way as on the spreadsheet page. The export handler sends the period, company
 * code and SOCSO number to the report service, which returns the finished text, and ExportToText
 * writes that text out as an attachment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using System.Web;

using TS;
using Lorrerex.Solution.Shared.Utils;
namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class CarumanSIPText : EPayrollBasePage
    {
		#region Event Handler
		protected void Page_Load(Object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Company Name";
                rfvCompany.Text = "Choose Company Name.";

                // Binding happens only on the first request, so a postback keeps the user's
                // selection. With exactly one company, no placeholder is added.
                ddlCompany_DataBind();

            }
        }

        protected void btnExportToText_Click(Object sender, EventArgs e)
        {
            var bal = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            var trans = GetAccessTokenDB();

            // Holds the same parameters that the spreadsheet page sends for its data. Fields 0 and
            // 4 of the pipe-separated selected value must exist, or Split indexing throws.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Period", Lorrerex.WebUtil.LoginSession.Period);
            dic.Add("COMPANYCODE", ddlCompany.SelectedValue.Split(new char[] { '|' })[0]);
            dic.Add("CSOCSO_NO", ddlCompany.SelectedValue.Split(new char[] { '|' })[4]);
            dic.Add("TransType", "CSOCSO_NO");
            dic.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            // Replaces the initial empty builder with the text built by the service.
            sb = bal.PrepareCarumanSIPText(dic, trans);
            ExportToText(sb);
        }
        #endregion

        #region Data Entry Operation
        private void ddlCompany_DataBind()
        {
            var trans = GetAccessTokenDB();
            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("Country", EPayrollSession.Country);
            dic.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL bal = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();
            DataTable dt = bal.Statutory_Get_Various_Fields_By_Param(trans, dic);
            if (dt.Rows.Count > 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", string.Empty));
            }
        }
        #endregion

        #region General Method
        StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Encodes the text in memory so that Content-Length can be set from the exact byte count
        /// before anything is written.
        /// </summary>
        private void ExportToText(StringBuilder sb)
        {
            MemoryStream memoryStream = new MemoryStream();

            // A StreamWriter created without an encoding writes UTF-8 with no byte-order mark.
            // Closing it also closes memoryStream, but ToArray still returns the bytes after
            // close.
            StreamWriter sw = new StreamWriter(memoryStream);

            byte[] buf = null;

            sw.Write(sb.ToString());

            sw.Flush();

            sw.Close();

            buf = memoryStream.ToArray();

            memoryStream.Flush();

            memoryStream.Close();
            Response.Buffer = true;
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/plain";
            Response.Charset = "UTF-8";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            // Unlike the spreadsheet page, the name uses field 1 of the selected value. With a
            // six-character Period, it ends with Period's last two characters followed by its
            // first four.
            filename = "[Caruman SIP] " + ddlCompany.SelectedValue.Split(new char[] { '|' })[1] + "-" + ddlCompany.SelectedValue.Split(new char[] { '|' })[4] + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4);
            filename = "attachment; filename=\"" + filename + ".txt\"";
            Response.AddHeader("Content-Disposition", filename);
            Response.AddHeader("Content-Length", buf.Length.ToString());
            Response.BinaryWrite(buf);
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.Flush();
            // SuppressContent stops the page's own markup from being appended after the file
            // bytes. CompleteRequest then skips the remaining pipeline without aborting the
            // thread, as Response.End would.
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
        #endregion

        string filename;
    }
}
