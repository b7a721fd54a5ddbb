/*
 * Manages the payroll periods of one year and runs the salary detail export for the session
 * period. The grid lists the periods the adapter returns for the selected year. If none exist, the
 * setup button creates them. Run marks the session period "P", builds the export, writes an audit
 * entry and emails a cost-centre notice. Lock marks the period "L". ButtonEnable sets the buttons
 * from the grid's LOCKED and PERIOD data keys compared with the session period, so it must run
 * after the grid is bound. Each handler opens DbConn first, passes it by ref to the adapters and
 * closes it at the end.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data;
using Lorrerex.WebUtil;
using System.Globalization;
using Lorrerex.PayrollCore;
using System.Net.Mail;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Net;
using System.Net.Sockets;

namespace Lorrerex.eSolution.ePayroll.Customization.GaldalorSalaryApi
{
    public partial class GaldalorPeriodListing : EPayrollBasePage
    {
        /// <summary>
        /// ButtonEnable is called after CloseDB because it reads only the bound grid, not the
        /// database.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            menu_otsetup.Attributes.Add("class", "nav-link active");

            if (!IsPostBack)
            {
                OpenDB();
                LoadYears();
                LoadPeriods(ddlYear.SelectedValue);
                CloseDB();
                ButtonEnable();
            }
        }

        private void LoadYears()
        {
            ddlYear.Items.Clear();

            // Get the data's year
            int currentYear = Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Year);
            // Covers six years, ending at the session year. For example, session year 2024 gives
            // 2019 through 2024, with 2024 selected.
            int minYear = currentYear - 5;

            // Initialize the view
            for (int i = minYear; i <= currentYear; i++)
            {
                ddlYear.Items.Add(new ListItem(i.ToString(), i.ToString()));
            }
            ddlYear.SelectedValue = currentYear.ToString();
        }

        private void LoadPeriods(string Year)
        {
            SetupAdapter adapter = new SetupAdapter();

            DataTable dt = adapter.GaldalorLoadPeriods(ref DbConn, false, Year);
            gvPeriods.DataSource = dt;
            gvPeriods.DataBind();
        }

        /// <summary>
        /// The buttons are reset after each rebind because their state depends on the rows of the
        /// year now shown.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            LoadPeriods(ddlYear.SelectedValue);
            ButtonEnable();
            CloseDB();
        }

        protected void btnSetupPeriods_Click(object sender, EventArgs e)
        {
            OpenDB();
            SetupAdapter adapter = new SetupAdapter();

            // Reloading on success gives the grid rows, so ButtonEnable turns the setup button
            // off.
            if (adapter.GaldalorSetupPeriods(ref DbConn, false, ddlYear.SelectedValue))
            {
                LoadPeriods(ddlYear.SelectedValue);
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Payroll periods setup successfully for year " + ddlYear.SelectedValue, false, null);
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adapter.ErrMsg, false, null);
            }
            ButtonEnable();
            CloseDB();
        }

        protected void btnLockPeriod_Click(object sender, EventArgs e)
        {
            OpenDB();
            SetupAdapter adapter = new SetupAdapter();
            PaycodeAdapter PaycodeAdapter = new PaycodeAdapter();

            // The audit entry below is written only when the lock succeeded.
            if (adapter.GaldalorUpdatePeriod(ref DbConn, false, LoginSession.Period, EPayrollSession.sUserId, "L"))
            {
                LoadPeriods(ddlYear.SelectedValue);
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Payroll period locked successfully for " + LoginSession.Period, false, null);

                // An audit failure shows an error message after the success message. The lock is
                // kept.
                if (!PaycodeAdapter.GaldalorAudit(ref DbConn, EPayrollSession.sUserId, "LOCK PERIOD - EXPORT PAYROLL DETAILS", LoginSession.Period, "", "", ""))
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, PaycodeAdapter.ErrMsg, false, null);
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, adapter.ErrMsg, false, null);
            }
            
            ButtonEnable();
            CloseDB();
        }

        /// <summary>
        /// An empty grid allows only setup. Otherwise rows earlier than the session period are
        /// skipped and leave the buttons as they are. A blank or "P" status sets the caption to Run
        /// or Re-Run, and only "P" enables lock. Run is enabled, and the loop stops, only at the
        /// session period's own row. Any other status disables both buttons. For example, with
        /// session 202403 set to "L", row 03 disables both buttons. Row 04, which is blank, then
        /// sets the caption to Run, and the later rows keep the buttons disabled.
        /// </summary>
        private void ButtonEnable()
        {
            // If no data, Sync button allows
            if (gvPeriods.Rows.Count == 0)
            {
                btnRun.Enabled = false;
                btnLockPeriod.Enabled = false;
                btnSetupPeriods.Enabled = true;
            }
            else
            {
                btnSetupPeriods.Enabled = false;

                foreach (GridViewRow row in gvPeriods.Rows)
                {
                    if (row.RowType == DataControlRowType.DataRow)
                    {
                        string sLocked = gvPeriods.DataKeys[row.RowIndex]["LOCKED"].ToString().Trim();
                        string sPeriod = gvPeriods.DataKeys[row.RowIndex]["PERIOD"].ToString().Trim();

                        // Both periods are compared as whole numbers, so a non-numeric value
                        // throws here. The highlight is applied before the skip below, so the
                        // session row is always marked.
                        if (Convert.ToInt32(sPeriod) == Convert.ToInt32(LoginSession.Period))
                            row.CssClass += " highlighted-row";

                        if (Convert.ToInt32(sPeriod) < Convert.ToInt32(LoginSession.Period))
                            continue;

                        if (string.IsNullOrEmpty(sLocked) || sLocked == "P")
                        {
                            if (Convert.ToInt32(sPeriod) == Convert.ToInt32(LoginSession.Period))
                            {
                                btnRun.Enabled = true;
                                btnRun.Text = (sLocked == "P") ? "Re-Run" : "Run";
                                btnLockPeriod.Enabled = (sLocked == "P") ? true : false;
                                break;
                            }
                            else
                            {
                                btnRun.Enabled = false;
                                btnRun.Text = (sLocked == "P") ? "Re-Run" : "Run";
                                btnLockPeriod.Enabled = (sLocked == "P") ? true : false;
                            }
                        } 
                        else
                        {
                            btnRun.Enabled = false;
                            btnLockPeriod.Enabled = false;
                        }
                    }
                }

                // This user id gets all three buttons, whatever the period status is.
                if (EPayrollSession.sUserId == "SUPPORT")
                {
                    btnRun.Enabled = true;
                    btnLockPeriod.Enabled = true;
                    btnSetupPeriods.Enabled = true;
                }

            }
        }

        /// <summary>
        /// Builds the salary detail export for the session period and cycle; each step runs only if
        /// the previous adapter call succeeded, and a failed query or load throws with the adapter's message.
        /// </summary>
        protected void GaldalorExportSalaryDetailsGenerate()
        {
            PaycodeAdapter paycodeAdapter = new PaycodeAdapter();

            DataTable myDt = new DataTable();

            string MoreQCondition = string.Empty;
            // With flag "Q", the employee query is extended with the session's WQuery inside a
            // NOT. With "Y", nothing is exported, but btnRun_Click still goes on to the audit
            // entry and the email.
            if (EPayrollSession.sIsWageHIde == "Q") MoreQCondition = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
            else if (EPayrollSession.sIsWageHIde == "Y") return;

            // myDt is filled with the selected employees. It is then passed to
            // GaldalorGetPayrollData, which fills five tables, and all six tables go to
            // BuildExportSalaryDetail.
            bool bSuccess = paycodeAdapter.GaldalorGetEmployeeListBySelectedCostCenter(ref DbConn, ref myDt, false, GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery()), MoreQCondition);
            if (bSuccess)
            {
                DataTable dt = new DataTable();
                DataTable dt1 = new DataTable();
                DataTable dt2 = new DataTable();
                DataTable dt3 = new DataTable();
                DataTable dt4 = new DataTable();

                bSuccess = paycodeAdapter.GaldalorGetPayrollData(ref DbConn, ref dt, ref dt1, ref dt2, ref dt3, ref dt4, false, LoginSession.Period, LoginSession.Cycle, myDt);
                if (bSuccess)
                {
                    paycodeAdapter.BuildExportSalaryDetail(ref DbConn, myDt, dt, dt1, dt2, dt3, dt4, LoginSession.Period);
                }
                else
                {
                    throw new Exception(paycodeAdapter.ErrMsg);
                }
            }
            else
            {
                throw new Exception(paycodeAdapter.ErrMsg);
            }
        }

        protected void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                BaseAdapter Adapter = new BaseAdapter();
                // This setting is read before OpenDB. Only the value "1" selects the mail-module
                // sender.
                string value = Adapter.LoadSetupParam("mail_using_emodule_config", "ePayroll").ToString().Trim();

                OpenDB();

                SetupAdapter adapter = new SetupAdapter();
                PaycodeAdapter paycodeAdapter = new PaycodeAdapter();

                // A failed status update rolls back and stops before the export, audit and email.
                if (!adapter.GaldalorUpdatePeriod(ref DbConn, false, LoginSession.Period, EPayrollSession.sUserId, "P"))
                {
                    // The rollback and CloseDB run here because this path returns before the
                    // normal close at the end.
                    DbConn.TransRollback();
                    CloseDB();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, adapter.ErrMsg, false, null);
                    return;
                }

                // Throws when an adapter step fails. The catch below then shows the message.
                GaldalorExportSalaryDetailsGenerate();

                // The audit action comes from the button caption set by the last ButtonEnable. For
                // example, "Re-Run" gives "RE-RUN-EXPORT PAYROLL DETAILS".
                if (!paycodeAdapter.GaldalorAudit(ref DbConn, EPayrollSession.sUserId, (btnRun.Text).ToUpper() + "-EXPORT PAYROLL DETAILS", LoginSession.Period, "", "", ""))
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, paycodeAdapter.ErrMsg, false, null);

                if (value == "1") SendEmailEModule();
                else SendEmail();

                // Rebinding shows the new "P" status. ButtonEnable then changes the caption to
                // Re-Run and enables lock for the session period.
                LoadPeriods(ddlYear.SelectedValue);
                ButtonEnable();
                CloseDB();

                MsgBoxPayroll(this.Page, MessageIcon.Success, "Salary generate successfully !", false, null);
            }
            catch (Exception ex)
            {
                // Covers exceptions from the export and from both email senders, including missing
                // SMTP server or sender settings.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }
        }

        protected void SendEmailEModule()
        {
            BaseAdapter Adapter = new BaseAdapter();

            // Subject, recipients and copy list come from the ePayroll settings. The SMTP server,
            // port, sender and credentials come from the session.
            string SMTPType = Adapter.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();
            string MailSubject1 = Adapter.LoadCfgParamDesc("mail_subject1", "ePayroll").ToString().Trim();
            string MailSubject2 = Adapter.LoadCfgParamDesc("mail_subject2", "ePayroll").ToString().Trim();
            string MailTo = Adapter.LoadCfgParamDesc("mail_to", "ePayroll").ToString().Trim();
            string MailCc = Adapter.LoadCfgParamDesc("mail_cc", "ePayroll").ToString().Trim();

            string SMTPServer = LoginSession.SMTPServer;
            string SMTPPort = EPayrollSession.SMTPPort;
            string MailSender = EPayrollSession.MailSender;

            // The server and sender are required. An empty port defaults to "25".
            if (string.IsNullOrEmpty(SMTPServer)) throw new Exception("Please setup the SMTP server.");
            if (string.IsNullOrEmpty(SMTPPort)) SMTPPort = "25";
            if (string.IsNullOrEmpty(MailSender)) throw new Exception("Please setup the mail sender.");

            string Period = LoginSession.Period;
            string sMonth = Period.Substring(4, 2);
            string sYear = Period.Substring(0, 4);

            // The period is taken as yyyyMM. For example, "202403" gives month 3, and in an
            // English culture the text becomes "March 2024".
            string month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(LoginSession.Period.Substring(4, 2)));
            string sNewMessage = month + " " + sYear;

            // The subject is the two settings joined together, with [MONTH] replaced by the month
            // and year text.
            string MailBody = MailSubject1 + MailSubject2;
            string NewMailSubject = MailBody.Replace("[MONTH]", sNewMessage);

            SetupAdapter adapter = new SetupAdapter();
            DataTable dtCostCenter = adapter.GaldalorCostCenterCodeAndName(ref DbConn, LoginSession.Period, false);

            string strHtml = "";
            // Each cost centre returned for the period becomes one <li> item, written as code and
            // name. The values are inserted as they are.
            foreach (DataRow dr in dtCostCenter.Rows)
                strHtml += string.Format("<li>{0} - {1}</li>", dr["COSTCENTRECODE"], dr["COST_CENTRE_NAME"]);

            // The template file is resolved against the page's folder. Its [MONTH] and
            // [COST_CENTRE] placeholders are replaced below.
            string path = Server.MapPath("GaldalorEmailTemplate.html");
            string emailBody = System.IO.File.ReadAllText(path);

            string newEmailBody = emailBody.Replace("[MONTH]", sNewMessage);
            newEmailBody = newEmailBody.Replace("[COST_CENTRE]", strHtml);

            // SSL and authentication are turned on only when their session setting is exactly "1".
            // The send is logged against the current user and this server's IPv4 address.
            MailUtilAdapter mailUtilAdapter = new MailUtilAdapter
            {
                mailUtilItem = new MailUtilAdapter.MailUtilItem
                {
                    ServerIp = SMTPServer,
                    ServerPort = SMTPPort,
                    AuthPassword = EPayrollSession.SMTPAuthPwd,
                    AuthId = EPayrollSession.SMTPAuthID,
                    Method = SMTPType,
                    EnableSsl = (EPayrollSession.SMTPSSL == "1") ? true : false,
                    EnableAuthenticate = (EPayrollSession.SMTPAuth == "1") ? true : false,
                    Subject = NewMailSubject,
                    Body = newEmailBody,
                    To = MailTo,
                    Cc = MailCc,
                    From = MailSender,
                    EnableLogging = true,
                    ExportFile = false,
                },
                payrollMailLogAdapter = new PayrollMailLogAdapter
                {
                    userId = EPayrollSession.sUserId,
                    transactionType = "Send",
                    action = "Export payroll data to salary details table.",
                    category = "System",
                    userIpAddress = GetIPV4Address()
                },
                dbConn = DbConn
            };

            // A failed send throws with the mail utility's response, and btnRun_Click shows that
            // message.
            bool bSuccess = mailUtilAdapter.SendEmailViaMailUtil();
            if (!bSuccess)
                throw new Exception("Failed to send email: " + mailUtilAdapter.responseMessage);
        }

        /// <summary>
        /// Sends the same notice through the plain email sender; it reads its subject settings
        /// under the galdalor_ keys, unlike the mail-module path.
        /// </summary>
        protected void SendEmail()
        {
            Email Email = new Email();
            Email.Parameter Param = new Email.Parameter();
            Param.DbConn = this.DbConn;

            BaseAdapter Adapter = new BaseAdapter();

            // The recipients use the same mail_to and mail_cc keys as the mail-module path.
            string MailSubject1 = Adapter.LoadCfgParamDesc("galdalor_mail_subject1", "ePayroll").ToString().Trim();
            string MailSubject2 = Adapter.LoadCfgParamDesc("galdalor_mail_subject2", "ePayroll").ToString().Trim();
            string MailTo = Adapter.LoadCfgParamDesc("mail_to", "ePayroll").ToString().Trim();
            string MailCc = Adapter.LoadCfgParamDesc("mail_cc", "ePayroll").ToString().Trim();

            string SMTPServer = LoginSession.SMTPServer;
            string SMTPPort = EPayrollSession.SMTPPort;
            string MailSender = EPayrollSession.MailSender;

            if (string.IsNullOrEmpty(SMTPServer)) throw new Exception("Please setup the SMTP server.");
            if (string.IsNullOrEmpty(SMTPPort)) SMTPPort = "25";
            if (string.IsNullOrEmpty(MailSender)) throw new Exception("Please setup the mail sender.");

            string Period = LoginSession.Period;
            string sMonth = Period.Substring(4, 2);
            string sYear = Period.Substring(0, 4);

            string month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(LoginSession.Period.Substring(4, 2)));
            string sNewMessage = month + " " + sYear;

            string MailBody = MailSubject1 + MailSubject2;
            string NewMailSubject = MailBody.Replace("[MONTH]", sNewMessage);

            SetupAdapter adapter = new SetupAdapter();
            DataTable dtCostCenter = adapter.GaldalorCostCenterCodeAndName(ref DbConn, LoginSession.Period, false);

            string strHtml = "";
            foreach (DataRow dr in dtCostCenter.Rows)
                strHtml += string.Format("<li>{0} - {1}</li>", dr["COSTCENTRECODE"], dr["COST_CENTRE_NAME"]);

            string path = Server.MapPath("GaldalorEmailTemplate.html");
            string emailBody = System.IO.File.ReadAllText(path);

            string newEmailBody = emailBody.Replace("[MONTH]", sNewMessage);
            newEmailBody = newEmailBody.Replace("[COST_CENTRE]", strHtml);

            // The log fields record the user, the action and this server's IPv4 address, as the
            // other path does.
            Param.IsSaveLog = true;
            Param.MailServerIP = SMTPServer;
            Param.MailServerPort = SMTPPort;
            Param.EnableSSL = (EPayrollSession.SMTPSSL == "1") ? true : false;
            Param.From = MailSender;
            Param.To = MailTo;
            Param.CC = MailCc;
            Param.Subject = NewMailSubject;
            Param.Body = newEmailBody;
            Param.EnableAuthentication = (EPayrollSession.SMTPAuth == "1") ? true : false;
            Param.LoginId = EPayrollSession.SMTPAuthID;
            Param.LoginName = EPayrollSession.SMTPAuthName;
            Param.LoginPwd = EPayrollSession.SMTPAuthPwd;
            Param.Attachment = string.Empty;
            Param.Log.EmpNo = EPayrollSession.sUserId;
            Param.Log.Trans = "Send";
            Param.Log.Action = "Export payroll data to salary details table";
            Param.Log.Category = "System";
            Param.Log.IP = GetIPV4Address();

            // A failed send throws with the sender's error message, which btnRun_Click shows.
            bool bSuccess = Email.Send(Param);
            if (!bSuccess)
                throw new Exception("Failed to send email: " + Email.ErrMsg);
        }

        /// <summary>
        /// Returns the first IPv4 address of the machine running the page, not the client's
        /// address. Returns an empty string if there is none.
        /// </summary>
        public string GetIPV4Address()
        {
            string output = string.Empty;
            foreach (IPAddress ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    output = ip.ToString();
                    break;
                }
            }
            return output;
        }
    }
}
