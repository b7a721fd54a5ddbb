/*
 * Turns a session parameter into a plain-text download. Page_Load reads a comma-separated session
 * value and splits it into employee number, period and cycle. It passes them in an IncoCalc object
 * to the audit service and writes each returned TEXT_FILE row to the response as an attachment. A
 * missing, empty or short parameter makes the page return before any service call, so the page
 * renders normally. ExportToText clears the same session key and sends a given StringBuilder as a
 * differently named text attachment.
 */
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Services;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public class IndoResult : EPayrollBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divContent;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string emp_no = string.Empty;
            string ptr_period = string.Empty;
            string ptr_cycle = string.Empty;

            // The parameter must be present, non-empty and split into at least three parts. For
            // example, "A12,07,2" gives emp_no A12, period 07 and cycle 2, and any parts after the
            // third are ignored.
            if (Session["querystring_indo_calculate_result_param"]!=null)
            {
                string param = Session["querystring_indo_calculate_result_param"].ToString();
                if (param != string.Empty)
                {
                    string[] words = param.Split(',');
                    if (words.Length > 2)
                    {
                        emp_no = words[0].ToString();
                        ptr_period = words[1].ToString();
                        ptr_cycle = words[2].ToString();
                    }
                    else
                    {
                        return;
                    }
                }
                else {
                    return;
                }
            }
            else
            {
                return;
            }

            IncoCalc inco=new IncoCalc();

            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient AuditService = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
            AccessToken _accessToken = GetAccessToken();

            inco.Emp_No = emp_no;
            inco.Period = ptr_period;
            inco.Cycle = ptr_cycle;

            String sb = "";

            DataSet ds=new DataSet();
            // The loop below reads the first table of the returned DataSet and expects each row to
            // carry a TEXT_FILE column.
            ds = AuditService.GetINCOTextFile(inco, _accessToken);

            Response.ClearContent();
            Response.AddHeader("Content-Disposition", "attachment;filename=IncomeTaxCalculation.txt");
            Response.ContentType = "text/plain";

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Each row is followed by two CRLF pairs, so every row appears as its own block
                // separated by a blank line.
                sb += ds.Tables[0].Rows[i]["TEXT_FILE"].ToString()+"\r\n\r\n";
            }
            Response.Write(sb);
            // Response.End stops the request here, so none of the page markup follows the file
            // content.
            Response.End();

        }


        /// <summary>
        /// Send the string builder's contents to the client as a text file
        /// </summary>
        private void ExportToText(StringBuilder sb)
        {
            // With the key cleared, a later load of Page_Load finds no parameter and returns
            // early.
            Session["querystring_indo_calculate_result_param"] = null;
            Response.ClearContent();
            Response.AddHeader("Content-Disposition", "attachment;filename=ResidenceValue.txt");
            Response.ContentType = "text/plain";
            Response.Write(sb.ToString());
            Response.End();
        }
    }
}
