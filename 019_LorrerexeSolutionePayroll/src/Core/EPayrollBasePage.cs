using System;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// Base of the ePayroll pages: the company database of the signed-in user (DbConn, opened from
    /// Session["DbToken"]), the access tokens the service calls take, the session's payroll
    /// settings (EPayrollSession) and the message box the pages show.
    /// </summary>
    public partial class EPayrollBasePage : Page
    {
        public enum MessageIcon
        {
            Success,
            Error,
            Info,
            Warning,
        }

        /// <summary>
        /// The page's connection, which OpenDB opens (again) with what the page has set and loaded in it: pages set its
        /// timeout and clear its data set before opening it.
        /// A field, since the adapters take it by ref.
        /// </summary>
        protected DbConnect DbConn = new DbConnect();

        /// <summary>
        /// The session's payroll settings (the static members of EPayrollSession).
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.EPayrollSession EPayrollSession
        {
            get { return null; }
        }

        protected bool OpenDB()
        {
            bool bResult = DbConn.OpenConnection(Session["DbToken"] as DbToken);
            if (Session["PayrollToken"] != null)
                DbConn.IsEncrypt = Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt;
            return bResult;
        }

        protected void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
        }

        protected AccessToken GetAccessToken()
        {
            AccessToken token = new AccessToken();
            token.SqlServer = Lorrerex.eSolution.ePayroll.EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = Lorrerex.eSolution.ePayroll.EPayrollSession.Empno;
            token.IsEncrypt = Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt;
            token.Country = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
            token.Customize_Company = Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company;
            token.IsLargeEmpCount = Lorrerex.eSolution.ePayroll.EPayrollSession.IsLargeEmpCount;
            token.IsTimesSolution = Lorrerex.eSolution.ePayroll.EPayrollSession.IsTimesSolution;
            token.IsEmsApprovalAdmin = Lorrerex.eSolution.ePayroll.EPayrollSession.IsEmsApprovalAdmin;
            return token;
        }

        protected AccessTokenDB GetAccessTokenDB()
        {
            AccessTokenDB token = new AccessTokenDB();
            token.SqlServer = Lorrerex.eSolution.ePayroll.EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User = Lorrerex.eSolution.ePayroll.EPayrollSession.Empno;
            token.IsEncrypt = Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt;
            token.LoginProfile = Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyProfileCode;
            token.DefaultCompany = Lorrerex.eSolution.ePayroll.EPayrollSession.sCompanyCode;
            token.Customize_Company = Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company;
            token.IsLargeEmpCount = Lorrerex.eSolution.ePayroll.EPayrollSession.IsLargeEmpCount;
            token.Country = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
            token.LoginCountry = Lorrerex.eSolution.ePayroll.EPayrollSession.Country;
            token.IsTimesSolution = Lorrerex.eSolution.ePayroll.EPayrollSession.IsTimesSolution;
            return token;
        }

        /// <summary>
        /// The employee condition of the pages' queries for a period: employees still paid in its
        /// year (no last payment date, or one on or after 1 January), then the ad-hoc and user
        /// query conditions.
        /// </summary>
        protected string GetAllQuery(string Period, string xQuery, string UQuery)
        {
            DateTime jandate = Convert.ToDateTime(Period.Substring(0, 4) + "-01-01");
            return " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + jandate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + xQuery + UQuery;
        }

        /// <summary>
        /// Gives the column of the table the type newtype (the employee-list handler's conversion).
        /// </summary>
        public bool ChangeColumnDataType(System.Data.DataTable table, string columnname, Type newtype)
        {
            return new Lorrerex.eSolution.ePayroll.IconMenu.Handler.EmployeeList().ChangeColumnDataType(table, columnname, newtype);
        }

        /// <summary>
        /// The message and the exception in the application's error log.
        /// </summary>
        protected void WriteLog(string sMessage, Exception ex)
        {
            Lorrerex.Misc.Utils.LogUtil.WriteLog(sMessage + " " + ex);
        }

        public void MsgBoxPayroll(Page page, MessageIcon IconType, string CustomMessage, Exception excp)
        {
            MsgBoxPayroll(page, IconType, CustomMessage, false, excp);
        }

        public void MsgBoxPayroll(Page page, MessageIcon IconType, string CustomMessage, int width, int height = 200, bool showConsole = false)
        {
            RegisterMessageBox(page, IconType, CustomMessage, width, height, showConsole, null);
        }

        /// <summary>
        /// A modal jQuery UI dialog with the message and its icon, opened when the page loads;
        /// with showConsole the message (and the exception) also goes to the browser console.
        /// </summary>
        public void MsgBoxPayroll(Page page, MessageIcon IconType, string CustomMessage, bool showConsole = false, Exception excp = null)
        {
            RegisterMessageBox(page, IconType, CustomMessage, IconType == MessageIcon.Error ? 480 : 400, 0, showConsole, excp);
        }

        private void RegisterMessageBox(Page page, MessageIcon IconType, string CustomMessage, int width, int height, bool showConsole, Exception excp)
        {
            string Msgtitle = IconType.ToString();
            string imgClass = Msgtitle.ToLower() + "Img";
            CustomMessage = System.Text.RegularExpressions.Regex.Replace(CustomMessage ?? string.Empty, @"\r\n?|\n", "<br>");
            CustomMessage = CustomMessage.Replace("'", @"\'");

            String cstext = "$(document).ready(function() {\r\n" +
                " $('<div style=\"padding-top:10px !important; padding-left:10px !important;\" ID=\"" + System.Guid.NewGuid().ToString().Replace('-', '_') + "\"></div>').dialog({\r\n" +
                " autoOpen: true,\r\n minWidth: " + width + "," + (height > 0 ? " minHeight: " + height + "," : "") + "\r\n" +
                " show: 'fade',\r\n hide: 'fade',\r\n resizable: false,\r\n" +
                " open: function(event, ui){$('body').css('overflow','auto');$(this).dialog('option', 'title', '" + Msgtitle + "');\r\n" +
                " $(this).append('<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span>');\r\n" +
                " $(this).append('<span class=\"msgbox-text\" style=\"position:none; margin-top:5px !important;\">" + CustomMessage + "</span>');\r\n" +
                " },\r\n close: function(event, ui){$('body').css('overflow','auto'); },\r\n" +
                " modal: true,buttons: {\"OK\": function () {$(this).dialog(\"close\"); return false;}} });});";
            if (showConsole)
                cstext += "\r\nconsole.log('" + CustomMessage + (excp != null ? " " + excp.ToString().Replace("'", @"\'").Replace("\r", "").Replace("\n", " ") : "") + "');";

            RegisterScriptBlock(page, "epayroll_new_message_box_with_Icon_" + Msgtitle, cstext);
        }

        /// <summary>
        /// The script in the page through its ScriptManager; Mono's renders nothing on a page without one, where .NET
        /// falls back to the page's own scripts, so such a page takes it directly.
        /// </summary>
        private void RegisterScriptBlock(Page page, string key, string script)
        {
            if (ScriptManager.GetCurrent(page) == null)
                page.ClientScript.RegisterClientScriptBlock(this.GetType(), key, script, true);
            else
                ScriptManager.RegisterClientScriptBlock(page, this.GetType(), key, script, true);
        }
    }
}
