using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using Lorrerex.DbUtil;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Sends the pages' e-mails through the SMTP server the company set up (server, port, SSL,
    /// optional login), with a file or in-memory attachments; with IsSaveLog each mail is written to
    /// the mail log (MAILLOG) on the page's connection. A failure is kept in ErrMsg.
    /// </summary>
    public class Email
    {
        public enum AttachmentType
        {
            FilePath,
            ReportFileStreamPath
        }

        public class MailLog
        {
            public string EmpNo { get; set; } = string.Empty;
            public string Trans { get; set; } = string.Empty;
            public string Action { get; set; } = string.Empty;
            public string Category { get; set; } = string.Empty;
            public string IP { get; set; } = string.Empty;
        }

        public class Parameter
        {
            public string MailServerIP { get; set; } = string.Empty;
            public string MailServerPort { get; set; } = string.Empty;
            public bool EnableSSL { get; set; }
            public bool EnableAuthentication { get; set; }
            public string LoginId { get; set; } = string.Empty;
            public string LoginName { get; set; } = string.Empty;
            public string LoginPwd { get; set; } = string.Empty;
            public string From { get; set; } = string.Empty;
            public string To { get; set; } = string.Empty;
            public string CC { get; set; } = string.Empty;
            public string Subject { get; set; } = string.Empty;
            public string Body { get; set; } = string.Empty;

            /// <summary>
            /// A file to attach (AttachmentType FilePath).
            /// </summary>
            public string Attachment { get; set; } = string.Empty;

            /// <summary>
            /// Attachments made in memory (AttachmentType ReportFileStreamPath); null slots are skipped.
            /// </summary>
            public Attachment[] NetMailAttachmentList { get; set; }

            public AttachmentType AttachmentType { get; set; }

            public bool IsSaveLog { get; set; }
            public DbConnect DbConn { get; set; }
            public MailLog Log { get; set; } = new MailLog();
        }

        private Parameter _parameter;

        public string ErrMsg { get; private set; } = string.Empty;

        public Email()
        {
        }

        public Email(Parameter parameter)
        {
            _parameter = parameter;
        }

        /// <summary>
        /// sAuth "1" sends with the login (sAuthId, sAuthPwd).
        /// </summary>
        public Email(string sServer, string sPort, bool bSSL, string sFrom, string sTo, string sCC, string sSubject, string sBody,
            string sAuth, string sAuthId, string sAuthName, string sAuthPwd, string sAttachment = "")
        {
            _parameter = new Parameter
            {
                MailServerIP = sServer, MailServerPort = sPort, EnableSSL = bSSL, From = sFrom, To = sTo, CC = sCC,
                Subject = sSubject, Body = sBody, EnableAuthentication = sAuth == "1", LoginId = sAuthId, LoginName = sAuthName,
                LoginPwd = sAuthPwd, Attachment = sAttachment
            };
        }

        public bool Send()
        {
            return Send(_parameter);
        }

        public bool Send(Parameter p)
        {
            ErrMsg = string.Empty;
            try
            {
                using (MailMessage message = new MailMessage())
                {
                    message.From = string.IsNullOrEmpty(p.LoginName) ? new MailAddress(p.From) : new MailAddress(p.From, p.LoginName);
                    foreach (string to in Addresses(p.To)) message.To.Add(to);
                    foreach (string cc in Addresses(p.CC)) message.CC.Add(cc);
                    message.Subject = p.Subject;
                    message.Body = p.Body;
                    message.IsBodyHtml = true;
                    if (p.AttachmentType == AttachmentType.ReportFileStreamPath && p.NetMailAttachmentList != null)
                    {
                        foreach (Attachment attachment in p.NetMailAttachmentList)
                            if (attachment != null) message.Attachments.Add(attachment);
                    }
                    else if (!string.IsNullOrEmpty(p.Attachment))
                        message.Attachments.Add(new Attachment(p.Attachment));

                    using (SmtpClient client = new SmtpClient(p.MailServerIP))
                    {
                        int port;
                        if (int.TryParse(p.MailServerPort, out port)) client.Port = port;
                        client.EnableSsl = p.EnableSSL;
                        if (p.EnableAuthentication)
                            client.Credentials = new NetworkCredential(p.LoginId, p.LoginPwd);
                        client.Send(message);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }
            if (p.IsSaveLog) SaveLog(p);
            return ErrMsg.Length == 0;
        }

        private static IEnumerable<string> Addresses(string list)
        {
            if (string.IsNullOrEmpty(list)) yield break;
            foreach (string address in list.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (address.Trim().Length > 0) yield return address.Trim();
        }

        /// <summary>
        /// One MAILLOG row: when, who, from/to, what and the outcome.
        /// </summary>
        private void SaveLog(Parameter p)
        {
            DbConnect db = p.DbConn;
            if (db == null) return;
            string s = db.GetParamSyntax();
            DateTime now = DateTime.Now;
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { s + "THEDATE", now.Date }, { s + "THETIME", now.ToString("HH:mm:ss") }, { s + "EMP_NO", p.Log.EmpNo },
                { s + "USER_ID", p.Log.EmpNo }, { s + "FROM_ADDR", p.From }, { s + "TO_ADDR", p.To }, { s + "CC_ADDR", p.CC },
                { s + "THEACTION", p.Log.Action }, { s + "TRANS", p.Log.Trans }, { s + "CATEGORY", p.Log.Category },
                { s + "CTYPE", ErrMsg.Length == 0 ? "Success" : "Fail" }, { s + "IP", p.Log.IP }, { s + "ERRORMSG", ErrMsg }
            };
            db.ExecuteNonQuery("insert into MAILLOG(THEDATE, THETIME, EMP_NO, USER_ID, FROM_ADDR, TO_ADDR, CC_ADDR, THEACTION, TRANS, CATEGORY, CTYPE, IP, ERRORMSG) values("
                + string.Join(", ", new List<string>(values.Keys).ToArray()) + ")", false, values);
        }
    }
}
