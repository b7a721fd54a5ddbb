/*
 * Code-behind for a payroll page that lists employees and their payslip passwords in a grid, and
 * acts on the rows whose checkbox is ticked. Page_Load fills the grid through BindEmployee, which
 * decrypts stored passwords. It also restores an email subject and body from a cookie that
 * btnFormload_Click writes. pbProcessStatus_RunTask runs the ticked actions in a fixed order:
 * Check1, Check2, Check3, release lock, then email. The email step builds one encrypted PDF per
 * employee with CreateReport, sends it, and leaves a pass/fail data set in session for
 * btnFormload_Click to turn into a result workbook. The export buttons reuse CreateReport through
 * LoadData and ExportReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EO.Web;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Configuration;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Web.Security;
using System.Net.Mail;
using System.Text;
using FlexCel.Render;
using DebenuPDFLibraryDLL0911;
using System.Threading;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class N_Epassword : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region"init"
        /// <summary>
        /// Fetched again on every request in Page_Load, so every handler below sees a token for the
        /// current request.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken = null;
        /// <summary>
        /// Created per page instance under the same name Page_Load reads back, but only filled and
        /// sent to the browser in btnFormload_Click.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("payslip_password_cookies");
        #endregion

        #region "Enum"
        /// <summary>
        /// Excel is 1, so PDF takes the value 2 by implicit numbering.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }
        #endregion

          #region Event Handlers"
        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs on postbacks too, because the report, password and audit calls later in the
            // request pass this token.
            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {

                // The grid is bound only on the first load; on postbacks the grid's view state
                // keeps the rows, so the row checkboxes and password text boxes keep their user
                // input.
                BindEmployee();

                // The cookie is written by btnFormload_Click when email is ticked, so a later
                // visit starts with the last subject and body used.
                if (Request.Cookies["payslip_password_cookies"] != null)
                {
                    txtSubject.Text = Request.Cookies["payslip_password_cookies"].Values["subject"].ToString().Trim();
                    txtBody.Text = Request.Cookies["payslip_password_cookies"].Values["body"].ToString().Trim();
                }

            }

            // Set on every request, so the bounds are in place before pbProcessStatus_RunTask
            // computes percentages against Maximum.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Loads the employee numbers, names and passwords for the current period through the
        /// password service, decrypts the passwords in place, binds them to gvEmployee, and clears
        /// Check3.
        /// </summary>
        protected void BindEmployee()
        {
            PasswordService.PasswordBALClient Client = new PasswordService.PasswordBALClient();
            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken = GetAccessTokenDB();
            Client.Open();

            Lorrerex.eSolution.ePayroll.BO.Query SelectQuery = new Lorrerex.eSolution.ePayroll.BO.Query();
            // The query combines the login period, the session's ad-hoc query and the user's own
            // query filter, so the grid only shows employees those three allow.
            SelectQuery.AccessQuery = GetAllQuery(LoginSession.Period, EPayrollSession.XQuery, EMSGlobal.UserQuery());

            try
            {
                DataSet ds = Client.LoadEmpNoNameAndEPass(SelectQuery, accessToken);
                DataTable dt = new DataTable();
                // When the service returns no rows, the empty DataTable created above is still
                // bound, which clears the grid instead of leaving old rows.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    dt = ds.Tables[0];

                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string sTransactValue = dt.Rows[j]["E_PASS"].ToString();

                        // Only values longer than 15 characters are treated as encrypted; shorter
                        // values, such as an empty password, are shown unchanged.
                        if (sTransactValue != null && sTransactValue.Length > 15)
                        {
                            // The setting "1" selects the Rijndael decryptor; otherwise AES is
                            // used when payslip encryption is on or the setting is "2". With any
                            // other setting and encryption off, the stored text is shown as it is.
                            if (LoginSession.RijndaelPwdEncrypt == "1")
                            {
                                RijndaelEncrypt reObj = new RijndaelEncrypt();
                                dt.Rows[j]["E_PASS"] = reObj.Decrypting(sTransactValue);
                            }
                            else if (EPayrollSession.EncryptEPayslip || LoginSession.RijndaelPwdEncrypt == "2")
                            {
                                dt.Rows[j]["E_PASS"] = Misc.Utils.EncryptUtil.AesDecrypt(sTransactValue);
                            }
                        }
                    }
                }

                gvEmployee.DataSource = dt;
                gvEmployee.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            Client.Close();
            // Every rebind leaves Check3 unticked, so that action has to be chosen again each
            // time.
            Check3.Checked = false;
        }

        /// <summary>
        /// Builds the list sent to the password services from the ticked grid rows. No holds the
        /// employee number, and EmpName holds the text of the row's txtEpass box, not a name. Rows
        /// keep grid order, and an empty list means nothing is ticked.
        /// </summary>
        protected List<EmpNoAndEmpName> GetEmplyeeList()
        {

            List<EmpNoAndEmpName> lm = new List<EmpNoAndEmpName>();
            for (int count = 0; count < gvEmployee.Rows.Count; count++)
            {
                CheckBox chkitem = (CheckBox)gvEmployee.Rows[count].FindControl("chkItemchecked");

                if (chkitem.Checked)
                {
                    String sCode = ((Label)gvEmployee.Rows[count].FindControl("lblEmpNo")).Text.Trim();
                    String sEmpName = ((TextBox)gvEmployee.Rows[count].FindControl("txtEpass")).Text.Trim();

                    lm.Add(new EmpNoAndEmpName());
                    lm[lm.Count - 1].No = sCode;
                    lm[lm.Count - 1].EmpName = sEmpName;
                }
            }

            return lm;
        }

        #endregion

        /// <summary>
        /// Deletes every file and subfolder inside the folder but keeps the folder itself, so the
        /// next email run can write into it again.
        /// </summary>
        private void DeleteFiles(string GetFolderPath)
        {
            DirectoryInfo di = new DirectoryInfo(GetFolderPath);
            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                dir.Delete(true);
            }

        }

        #region "Report"

        /// <summary>
        /// Same row walk as GetEmplyeeList, but it only collects employee numbers into mNo for the
        /// report service.
        /// </summary>
        protected List<Lorrerex.eSolution.ePayroll.BO.ReportUtility> GetReportListt()
        {

            List<Lorrerex.eSolution.ePayroll.BO.ReportUtility> lm = new List<Lorrerex.eSolution.ePayroll.BO.ReportUtility>();
            for (int count = 0; count < gvEmployee.Rows.Count; count++)
            {
                CheckBox chkitem = (CheckBox)gvEmployee.Rows[count].FindControl("chkItemchecked");

                if (chkitem.Checked)
                {
                    String sCode = ((Label)gvEmployee.Rows[count].FindControl("lblEmpNo")).Text.Trim();
                    lm.Add(new ReportUtility());
                    lm[lm.Count - 1].mNo = sCode;
                }
            }

            return lm;

        }


        /// <summary>
        /// Fills the PayslipPassword.xls template from the data set and returns the workbook, or
        /// null when the data set is null or anything fails; failures are reported to the user
        /// here, so callers only need to test for null.
        /// </summary>
        private XlsFile CreateReport(DataSet dataSet)
        {
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                string templateFileName = "../Utility/Template/PayslipPassword.xls";

                if (!string.IsNullOrEmpty(templateFileName))
                {
                    xlsFile.Open(Server.MapPath(templateFileName));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // AddTable exposes each table under its TableName, which is why
                            // LoadData and the email loop name their tables dtEMPPASS before
                            // calling this.
                            report.AddTable(dataSet);
                            report.SetValue("CompanyName", GetCompanyName());
                            // Day, month and year are plain integers turned into text, so 7 March
                            // gives Days "7" and Months "3", with no leading zeros.
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("UserId", EPayrollSession.sUserId);
                            report.Run(xlsFile);
                            return xlsFile;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // system run out of memory exception when the data size is too large
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    // release the system garbage collection
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the report data set for the ticked employees, or null after showing an error
        /// when none are ticked.
        /// </summary>
        private DataSet LoadData()
        {
            System.Data.DataSet ds = new DataSet();
            System.Data.DataTable dt = new DataTable();
            List<Lorrerex.eSolution.ePayroll.BO.ReportUtility> ls = new List<ReportUtility>();

            try
            {

                List<Lorrerex.eSolution.ePayroll.BO.ReportUtility> ll = GetReportListt();

                if (ll.Count() == 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Please select employee(s).", false, null);
                    return null;
                }

                // Only the first list element carries the encryption flags.
                if (EPayrollSession.EncryptEPayslip)
                {
                    if (ll.Count > 0)
                        ll[0].IsEncrypt = true;
                }

                if (ll.Count > 0)
                    ll[0].PwdEncrypt = LoginSession.RijndaelPwdEncrypt;

                if (ll != null)
                    ls = ll;

                EmployeeService.EmployeeBALClient utilbal = new EmployeeService.EmployeeBALClient();

                ds = utilbal.LoadCodeAndNameAndEPassbyCode(ls.ToList(), accesstoken);
                // Renamed so CreateReport's template finds the table under this name.
                ds.Tables[0].TableName = "dtEMPPASS";

                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Streams the password listing as a download; it does nothing when LoadData returns null
        /// or CreateReport fails.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            System.Data.DataSet ds = new DataSet();
            // LoadData returns null when no employee is ticked, and the export then stops here.
            if (LoadData() != null)
                ds = LoadData();
            else
                return;

            XlsFile xlsFile = CreateReport(ds);

            if (xlsFile != null)
            {
                using (MemoryStream xlsstream = new MemoryStream())
                {
                    switch (reportFormat)
                    {

                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    TPaperSize size = TPaperSize.A4;
                                    pdf.PageSize = new TPaperDimensions(size);
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.None;

                                    // FlexCel sheet indexes start at 1, so this picks the first
                                    // sheet, and ExportSheet renders only that active sheet to A4
                                    // pages.
                                    xlsFile.ActiveSheet = 1;
                                    pdf.Workbook = xlsFile;
                                    pdf.BeginExport(xlsstream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    // The stream is rewound after writing; Content-Length uses the
                                    // full stream length.
                                    xlsstream.Position = 0;

                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=PayslipPassword.pdf");
                                    Response.AddHeader("Content-Length", xlsstream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(xlsstream.ToArray());
                                    // The download response also carries a fileDownloadToken
                                    // cookie holding the value of the hidden TokenValue field.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    // Response.End stops the rest of the page from being written
                                    // after the file bytes.
                                    Response.End();

                                }

                            }
                            break;

                        case ReportFormat.Excel:
                            {

                                // Row heights are autofitted over the whole workbook with an
                                // adjustment factor of 1 before saving, so rows filled by the
                                // template show their full text.
                                xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xlsFile.Save(xlsstream);

                                xlsstream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=PayslipPassword.xls");
                                Response.AddHeader("Content-Length", xlsstream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(xlsstream.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();

                            }
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Looks up the name of the company in the session's company code through the company
        /// service, for the report header.
        /// </summary>
        protected string GetCompanyName()
        {
            Lorrerex.eSolution.ePayroll.BO.Company companyobj = new Lorrerex.eSolution.ePayroll.BO.Company();
            CompanyService.CompanyBALClient CompanyClient = new CompanyService.CompanyBALClient();
            companyobj.Code = EPayrollSession.sCompanyCode;
            return CompanyClient.LoadNamebyCode(companyobj, accesstoken);
        }

        /// <summary>
        /// Same flow as CreateReport but with the SendEmail.xls template; btnFormload_Click feeds
        /// it the pass/fail/empty tables that the email step leaves in session.
        /// </summary>
        private XlsFile SendEmailResultCreate(DataSet dataSet)
        {
            try
            {
                XlsFile xlsFile = new XlsFile(true);
                string templateFileName = "../Utility/Template/SendEmail.xls";

                if (!string.IsNullOrEmpty(templateFileName))
                {
                    xlsFile.Open(Server.MapPath(templateFileName));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            report.AddTable(dataSet);
                            report.SetValue("CompanyName", GetCompanyName());
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("UserId", EPayrollSession.sUserId);
                            report.Run(xlsFile);
                            return xlsFile;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // system run out of memory exception when the data size is too large
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    // release the system garbage collection
                    System.GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }
        #endregion

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            ExportReport(ReportFormat.Excel);
            CloseDB();
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            OpenDB();
            ExportReport(ReportFormat.PDF);
            CloseDB();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns the first IPv4 address of this server's own host name, or an empty string if it
        /// has none. It is used for mail log entries and is not the browser's address.
        /// </summary>
        public string GetIPV4Address()
        {
            string sIPV4Address = string.Empty;

            foreach (System.Net.IPAddress IP in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
            {
                if (IP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    sIPV4Address = IP.ToString();
                    break;
                }
            }

            return sIPV4Address;
        }

        /// <summary>
        /// Progress-bar task that runs every ticked action against the ticked employees. Checks run
        /// one after another, so a later step sees changes made by an earlier one, and msg and
        /// result keep only the last step's values.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {

            // With no action ticked, only the message is shown and nothing else runs.
            if (!Check1.Checked && !Check2.Checked && !Check3.Checked && !chkEmail.Checked && !chkRelease.Checked)
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please check at least one of the Check Box from Generate/Reset/Change", false, null);

            else
            {
                // Email settings are checked before any action runs, so missing subject, body,
                // SMTP server or sender stops the whole task, including the non-email steps.
                if (chkEmail.Checked)
                {
                    string res = string.Empty;
                    if (txtSubject.Text.Trim() == string.Empty || txtBody.Text.Trim() == string.Empty)
                    {
                        res = "Subject and Body cannot be blank.<br>";
                    }
                    if (String.IsNullOrEmpty(LoginSession.SMTPServer))
                    {
                        res += "Please setup the SmptServer.<br>";
                    }
                    else if (String.IsNullOrEmpty(EPayrollSession.MailSender))
                    {
                        res = "Please setup the mail sender.<br>";
                    }

                    if (!String.IsNullOrEmpty(res))
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, res, false, null);
                        return;
                    }


                }

                PasswordService.PasswordBALClient Client = new PasswordService.PasswordBALClient();
                EmployeeService.EmployeeBALClient pclient = new EmployeeService.EmployeeBALClient();
                Profile prof = new Profile();

                DataRow[] dr = null;
                DataTable dtEmail = new DataTable();
                DataTable dtHasEmailOrEfile = new DataTable();

                DataSet dsExport = new DataSet();

                string sEmailNo = string.Empty;
                string sEmpNo = string.Empty;
                string sEmpName = string.Empty;
                string sDob = string.Empty;
                string sSubject = string.Empty;
                string sBody = string.Empty;
                bool sIsSent = true;
                Core.BaseAdapter tempdataset = new Core.BaseAdapter();
                // mail_using_emodule_config picks between the two send paths further down, and "1"
                // selects MailUtilAdapter. smtp_type is passed as that adapter's Method.
                string sMailUsingEmodConfig = tempdataset.LoadSetupParam("mail_using_emodule_config", "ePayroll").ToString().Trim();
                string sSMTPType = tempdataset.LoadCfgParamDesc("smtp_type", "SYSTEM").ToString().Trim();

                try
                {
                    string msg = "";
                    int result = 0;


                    Period lPeriod = new Period();
                    lPeriod.Value = LoginSession.Period;
                    lPeriod.sCycle = LoginSession.Cycle;
                    prof.Code = EPayrollSession.sCompanyProfileCode;
                    prof.Period = LoginSession.Period;
                    prof.Cycle = LoginSession.Cycle;

                    List<EmpNoAndEmpName> ls = GetEmplyeeList();

                    if (ls.Count() == 0)
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please select employee(s).", false, null);
                        return;
                    }

                    // As in LoadData, the flags for the whole list ride on the first element; the
                    // empty-list case has already returned above.
                    if (EPayrollSession.EncryptEPayslip)
                    {
                        if (ls.Count > 0)
                            ls[0].IsEncryptEpass = true;
                    }

                    if (ls.Count > 0)
                        ls[0].PwdEncrypt = LoginSession.RijndaelPwdEncrypt;

                    if (Check1.Checked)
                    {

                        // Item 0 of rdoPasswordGeneration selects the period-based normal
                        // generator; any other choice uses the strong generator with the company
                        // profile, period and cycle.
                        if (rdoPasswordGeneration.Items[0].Selected)
                        {

                            result = Client.GenerateNormalPassword(ls.ToArray(), lPeriod, accesstoken);
                        }
                        else
                        {
                            result = Client.GenerateStrongPassword(ls.ToArray(), prof, accesstoken);
                        }

                        msg = "Password Generate successful.";
                    }


                    if (Check2.Checked)
                    {
                        // A blank new password stops the task here, after Check1 may already have
                        // generated passwords.
                        if (txtNewPassword.Text.Trim() == string.Empty)
                        {
                            MsgBox.MsgPrompt(Page, "New password cannot be blank.");
                            return;
                        }

                        // Every selected employee gets the same new password by overwriting
                        // EmpName, which also changes what Check3 sends if both are ticked.
                        for (int i = 0; i < ls.Count; i++)
                        {
                            ls[i].EmpName = txtNewPassword.Text.Trim();

                        }


                        result = pclient.UpdateEpassbyCodeList(ls, lPeriod, accesstoken);

                        msg = "Reset Password successful.";
                    }

                    if (Check3.Checked)
                    {

                        // Check3 makes the same update call as Check2 but marks the first element
                        // with ID -999; EmpName still holds each row's grid password unless Check2
                        // replaced it.
                        ls[0].ID = -999;

                        result = pclient.UpdateEpassbyCodeList(ls, lPeriod, accesstoken);

                        msg = "Reset Password successful.";
                    }

                    if (chkRelease.Checked)
                    {

                        result = pclient.ReleaseLock(ls, lPeriod, accesstoken);
                        msg = "Release lock successful.";

                    }

                    if (chkEmail.Checked)
                    {
                        int iProgressStatus = 0;

                        #region "SetupSMTPDetails"

                        String sMailServerIP = LoginSession.SMTPServer;
                        // An empty port setting falls back to 25.
                        String sPort = EPayrollSession.SMTPPort == string.Empty ? "25" : EPayrollSession.SMTPPort;

                        string sMailSender = EPayrollSession.MailSender;

                        #endregion

                        // These defaults only apply if blank text got past the check above;
                        // btnFormload_Click uses the same defaults for the cookie.
                        sSubject = !string.IsNullOrEmpty(txtSubject.Text.Trim()) ? txtSubject.Text.Trim() : "Payslip Password";
                        sBody = !string.IsNullOrEmpty(txtBody.Text.Trim()) ? txtBody.Text.Trim() : "Please check the attachment.Thanks.";

                        dsExport = pclient.LoadCodeAndNameAndEPassEmailbyCode(ls.ToList(), accesstoken);
                        dtEmail = dsExport.Tables[0].Clone();
                        // Rows whose EMAIL_AC_NO is null fail this comparison, so only rows with a
                        // non-empty address are mailed.
                        dr = dsExport.Tables[0].Select("EMAIL_AC_NO <> ''");
                        dr.CopyToDataTable<DataRow>(dtEmail, System.Data.LoadOption.Upsert);
                        dtEmail.TableName = "dtEMPPASS";

                        dtHasEmailOrEfile = dsExport.Tables[0].Clone();
                        dr = null;
                        // Rows with no address or no password go to the dt_EmptyEmail table for
                        // the result report; a row with an address but an empty password lands in
                        // both tables.
                        dr = dsExport.Tables[0].Select("EMAIL_AC_NO = '' OR EMAIL_AC_NO IS NULL OR E_PASS = '' OR E_PASS IS NULL");
                        dr.CopyToDataTable<DataRow>(dtHasEmailOrEfile, System.Data.LoadOption.Upsert);
                        dtHasEmailOrEfile.TableName = "dt_EmptyEmail";

                        DataTable dtemailPass = new DataTable();
                        DataTable dtemailFailed = new DataTable();

                        // Both clones start empty with the same columns, and each mailed row is
                        // copied into one of them depending on the send result.
                        dtemailPass = dtEmail.Clone();
                        dtemailFailed = dtEmail.Clone();

                        dtemailPass.TableName = "dtSuccess";
                        dtemailFailed.TableName = "dtFail";

                        for (int count = 0; count < dtEmail.Rows.Count; count++)
                        {
                            if (dtEmail.Rows.Count == 0)
                            {
                                break;
                            }

                            // The shared data set is cleared so CreateReport only sees this one
                            // employee's table.
                            dsExport.Tables.Clear();
                            DataTable dtExport = new DataTable();

                            sEmailNo = dtEmail.Rows[count]["EMAIL_AC_NO"].ToString().Trim();
                            sEmpNo = dtEmail.Rows[count]["EMP_NO"].ToString().Trim();
                            sEmpName = dtEmail.Rows[count]["EMP_NAME"].ToString().Trim();
                            // The birth date becomes the PDF's user password, so 7 March 1990
                            // becomes "19900307". A null DOB makes this conversion throw and ends
                            // the task.
                            sDob = Convert.ToDateTime(dtEmail.Rows[count]["DOB"]).ToString("yyyyMMdd");
                            // Percent of rows done, scaled to Maximum. With 4 rows, the first row
                            // gives (1 / 4) * 100 = 25 and the last gives 100.
                            iProgressStatus = Convert.ToInt16((Convert.ToDecimal(count + 1) / Convert.ToDecimal(dtEmail.Rows.Count)) * Convert.ToDecimal(pbProcessStatus.Maximum));

                            // Clone keeps the dtEMPPASS table name, so the template binds this
                            // single-row copy the same way as in LoadData.
                            dtExport = dtEmail.Clone();
                            // Quotes in the employee number are doubled for the filter expression,
                            // so O'Brien becomes 'O''Brien'.
                            dr = dtEmail.Select("EMP_NO='" + sEmpNo.Replace("'", "''") + "'");
                            dr.CopyToDataTable<DataRow>(dtExport, System.Data.LoadOption.Upsert);


                            dsExport.Tables.Add(dtExport);

                            XlsFile xlsFiler = CreateReport(dsExport);
                            byte[] arrBytes = null;
                            if (xlsFiler != null)
                            {
                                using (MemoryStream xlsstream = new MemoryStream())
                                {

                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        TPaperSize size = TPaperSize.A4;
                                        pdf.PageSize = new TPaperDimensions(size);
                                        pdf.FontMapping = FlexCel.Pdf.TFontMapping.None;

                                        xlsFiler.ActiveSheet = 1;
                                        pdf.Workbook = xlsFiler;
                                        pdf.BeginExport(xlsstream);
                                        pdf.ExportSheet();
                                        pdf.EndExport();


                                        arrBytes = xlsstream.ToArray();
                                        xlsstream.Read(arrBytes, 0, (int)xlsstream.Length);

                                    }


                                    string base64 = Convert.ToBase64String(arrBytes);
                                    // Written under the employee number so the PDF library and the
                                    // mail attachment can open the same file by path.
                                    using (FileStream FS = File.Create(Server.MapPath("~/ePayroll/Upload/EmailPassword/" + sEmpNo + ".pdf")))
                                    {
                                        byte[] FSBytes = Convert.FromBase64String(base64);
                                        FS.Write(FSBytes, 0, arrBytes.Length);
                                        FS.Close();
                                    }

                                    PDFLibrary pdflibrary;
                                    // The native library must match the process bitness, so the
                                    // 64-bit or 32-bit DLL is loaded to suit it.
                                    if (Environment.Is64BitProcess)
                                    {
                                        pdflibrary = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibrary64DLL0911.dll"));
                                    }
                                    else
                                    {
                                        pdflibrary = new PDFLibrary(Server.MapPath("~/ePayroll/bin/DebenuPDFLibraryDLL0911.dll"));
                                    }
                                    pdflibrary.UnlockKey("PDF_LIBRARY_LICENSE_KEY");
                                    // The unencrypted file is loaded, encrypted with the owner
                                    // password and the birth-date user password, and saved over
                                    // the same path, so only the encrypted copy is attached.
                                    pdflibrary.LoadFromFile(Server.MapPath("~/ePayroll/Upload/EmailPassword/" + sEmpNo + ".pdf"), "");
                                    pdflibrary.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1);
                                    pdflibrary.Encrypt("PDF_OWNER_PASSWORD", sDob, 2, pdflibrary.EncodePermissions(1, 0, 0, 0, 0, 0, 0, 1));
                                    pdflibrary.SaveToFile(Server.MapPath("~/ePayroll/Upload/EmailPassword/" + sEmpNo + ".pdf"));

                                    int errorresult = pdflibrary.LastErrorCode();

                                    if (sMailUsingEmodConfig == "1")
                                    {
                                        // The connection is opened for each email because the mail
                                        // log is written through DbConn, and it is closed on both
                                        // the success and the failure branch.
                                        OpenDB();

                                        MailUtilAdapter mailutilitem = new MailUtilAdapter
                                        {
                                            mailUtilItem = new MailUtilAdapter.MailUtilItem()
                                            {
                                                ServerIp = sMailServerIP,
                                                ServerPort = sPort,
                                                AuthPassword = EPayrollSession.SMTPAuthPwd,
                                                AuthId = EPayrollSession.SMTPAuthID,
                                                Method = sSMTPType,
                                                EnableSsl = EPayrollSession.SMTPSSL == "1" ? true : false,
                                                EnableAuthenticate = EPayrollSession.SMTPAuth == "1" ? true : false,
                                                Subject = sSubject,
                                                Body = sBody,
                                                To = sEmailNo,
                                                Cc = string.Empty,
                                                From = sMailSender,
                                                Attachment = Server.MapPath("~/ePayroll/Upload/EmailPassword/" + sEmpNo + ".pdf"),
                                                EnableLogging = true,
                                                ExportFile = false
                                            },

                                            payrollMailLogAdapter = new PayrollMailLogAdapter
                                            {
                                                userId = EPayrollSession.sUserId,
                                                transactionType = "Send",
                                                action = "Email Pwd.",
                                                category = "System",
                                                userIpAddress = GetIPV4Address(),
                                            },

                                            dbConn = DbConn
                                        };

                                        // The send result decides which result table receives the
                                        // row; a failure skips the delay below through continue.
                                        sIsSent = mailutilitem.SendEmailViaMailUtil();

                                        e.UpdateProgress(iProgressStatus, "[" + sEmpNo + "] - " + sEmpName + " [OK]");
                                        if (sIsSent == false)
                                        {
                                            dtemailFailed.ImportRow(dtEmail.Rows[count]);
                                            CloseDB();
                                            continue;
                                        }
                                        else
                                        {
                                            CloseDB();
                                            dtemailPass.ImportRow(dtEmail.Rows[count]);
                                        }

                                    }
                                    else
                                    {
                                        // This path uses Email with the same SMTP settings plus a
                                        // login name, and logs under the action "Payslip Pwd.".
                                        OpenDB();

                                        Email mMail = new Email();
                                        Email.Parameter mPara = new Email.Parameter();
                                        mPara.DbConn = DbConn;
                                        mPara.IsSaveLog = true;
                                        mPara.MailServerIP = sMailServerIP;
                                        mPara.MailServerPort = sPort;
                                        mPara.EnableSSL = EPayrollSession.SMTPSSL == "1" ? true : false;
                                        mPara.From = sMailSender;
                                        mPara.To = sEmailNo;
                                        mPara.CC = string.Empty;
                                        mPara.Subject = sSubject;
                                        mPara.Body = sBody;
                                        mPara.EnableAuthentication = EPayrollSession.SMTPAuth == "1" ? true : false;
                                        mPara.LoginId = EPayrollSession.SMTPAuthID;
                                        mPara.LoginName = EPayrollSession.SMTPAuthName;
                                        mPara.LoginPwd = EPayrollSession.SMTPAuthPwd;
                                        mPara.Attachment = Server.MapPath("~/ePayroll/Upload/EmailPassword/" + sEmpNo + ".pdf");
                                        mPara.Log.EmpNo = EPayrollSession.sUserId;
                                        mPara.Log.Trans = "Send";
                                        mPara.Log.Action = "Payslip Pwd.";
                                        mPara.Log.Category = "System";
                                        mPara.Log.IP = GetIPV4Address();

                                        // As above, the send result sorts the row into the success
                                        // or fail table.
                                        sIsSent = mMail.Send(mPara);
                                        e.UpdateProgress(iProgressStatus, "[" + sEmpNo + "] - " + sEmpName + " [OK]");
                                        if (sIsSent == false)
                                        {
                                            dtemailFailed.ImportRow(dtEmail.Rows[count]);
                                            CloseDB();
                                            continue;
                                        }
                                        else
                                        {
                                            CloseDB();
                                            dtemailPass.ImportRow(dtEmail.Rows[count]);
                                        }
                                    }
                                }
                            }

                            // SendEmailThreadInSecond spaces out the sends: "2" sleeps 2000 ms
                            // after each employee; an empty value or 0 means no wait. A
                            // non-numeric value makes Convert.ToInt16 throw.
                            if (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"] != null)
                            {
                                int temp = (System.Configuration.ConfigurationManager.AppSettings["SendEmailThreadInSecond"].ToString() == string.Empty ? 0 : Convert.ToInt16(ConfigurationManager.AppSettings["SendEmailThreadInSecond"]));
                                if (temp > 0)
                                    System.Threading.Thread.Sleep(temp * 1000);
                            }

                        }


                        //Insert audit
                        Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient auditObj = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                        // One audit record is written per email run, not per employee;
                        // Otherdesciption notes when an ad-hoc query shaped the grid.
                        Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        audit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        audit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                        audit.TableName = "EMPLOYEE";
                        audit.FieldName = "Send Email";
                        audit.NewValue = Query.Encrypt_Audit("Payslip password email.", accesstoken.IsEncrypt);
                        audit.User.UserID = EPayrollSession.sUserId;
                        audit.TranStamp = DateTime.Now;
                        audit.Operation = "Send Email";
                        audit.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                        auditObj.InsertAuditMain(audit, accesstoken);


                        dsExport.Tables.Add(dtemailPass);
                        dsExport.Tables.Add(dtemailFailed);
                        dsExport.Tables.Add(dtHasEmailOrEfile);
                        // The three tables dtSuccess, dtFail and dt_EmptyEmail are left in session
                        // under this key for btnFormload_Click to render.
                        Session["send_email_result_001"] = dsExport;
                    }

                    if (chkEmail.Checked)
                    {
                        // An email run always counts as successful here, whatever the earlier
                        // steps returned.
                        result = 0;
                    }

                    if (result == 0)
                    {
                        // The grid reloads after a successful non-email run so regenerated or
                        // reset passwords show; an email run leaves the grid unchanged.
                        if (!chkEmail.Checked)
                            BindEmployee();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (chkEmail.Checked)
                    {
                        // Runs even when an earlier step throws, so the generated PDFs do not stay
                        // in the upload folder.
                        DeleteFiles(Server.MapPath("../Upload/EmailPassword/"));
                    }
                    pclient = null;
                    Client = null;
                    prof = null;
                }
            }
        }

        /// <summary>
        /// Handles the reload after processing: saves the email text to the cookie, rebinds the
        /// grid, and, when an email result is waiting in session, turns it into a workbook and
        /// opens the report dialog.
        /// </summary>
        protected void btnFormload_Click(object sender, EventArgs e)
        {

            if (chkEmail.Checked)
            {
                string sSubject = !string.IsNullOrEmpty(txtSubject.Text.Trim()) ? txtSubject.Text.Trim() : "Payslip Password";
                string sBody = !string.IsNullOrEmpty(txtBody.Text.Trim()) ? txtBody.Text.Trim() : "Please check the attachment.Thanks.";

                mycookie.Values["subject"] = sSubject;
                mycookie.Values["body"] = sBody;
                // A 99-year expiry keeps the subject and body across browser sessions.
                mycookie.Expires = DateTime.Now.AddYears(99);
                // The cookie is only marked Secure when forms authentication requires SSL and this
                // request came over HTTPS.
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    mycookie.Secure = true;
                }
                Response.AppendCookie(mycookie);
            }



            BindEmployee();

            //set for SendEmail List
            if (Session["send_email_result_001"] != null && chkEmail.Checked)
            {
                DataSet ds = (DataSet)Session["send_email_result_001"];
                // The session entry is cleared before building the workbook, then set to the
                // XlsFile (or null if building failed), so the dialog page finds a workbook under
                // this key and not the raw data set.
                Session["send_email_result_001"] = null;
                XlsFile file = SendEmailResultCreate(ds);
                Session["send_email_result_001"] = (XlsFile)file;

                //显示Dialog中的Report;AuditInvalidData.aspx
                ShowDialogPopup(this.Page, "../Reports/AuditInvalidData.aspx", bMoveable: true, bCenter: false, bModaless: true, bSetModalDialogVariable: true, bSafeRefresh: false, iWidth: 500, iHeight: 200);
            }
            // The success message is shown on every call, whatever the processing step did.
            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, "Process Successful.", false, null);
        }

    }

}
