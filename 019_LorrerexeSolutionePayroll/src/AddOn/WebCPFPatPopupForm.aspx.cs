/*
 * On the first load, sends the CPF line text kept in the session under FileWriter as a
 * downloadable text file when ProcessTask is also set. If the text exists but ProcessTask is null,
 * it shows a no-data message for the login period instead. When the text is empty or missing,
 * nothing happens.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebCPFPatPopupForm : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                string Writer = HttpContext.Current.Session["FileWriter"] != null && !string.IsNullOrEmpty(HttpContext.Current.Session["FileWriter"].ToString()) ? HttpContext.Current.Session["FileWriter"].ToString().Trim() : "";

                if (!string.IsNullOrEmpty(Writer) && HttpContext.Current.Session["ProcessTask"] != null && !string.IsNullOrEmpty(HttpContext.Current.Session["ProcessTask"].ToString()))
                {
                    // Both session entries are cleared before writing, so reloading the page does
                    // not serve the same file again.
                    HttpContext.Current.Session["FileWriter"] = "";
                    HttpContext.Current.Session["ProcessTask"] = null;

                    Response.ClearContent();
                    Response.Clear();
                    Response.ClearHeaders();
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = Encoding.UTF8;
                    // The name carries a day, month, year and time stamp. The hh in it is a
                    // 12-hour clock with no AM/PM marker.
                    Response.AddHeader("content-disposition", "attachment;filename=CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt");
                    Response.Write(Writer);
                    Response.End();
                }
                else if (!string.IsNullOrEmpty(Writer) && HttpContext.Current.Session["ProcessTask"] == null)
                {
                    HttpContext.Current.Session["ProcessTask"] = null;
                    MsgBox.MsgPrompt(this.Page, "No CPF Line data for period " + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper());
                }
            }
        }
    }
}
