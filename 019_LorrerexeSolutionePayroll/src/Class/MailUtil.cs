using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using Lorrerex.WebUtil;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// The mail utility the e-mail module setting ("mail_using_emodule_config") sends through: one
    /// mail to the item's server with its files attached, sent by the pages' Email sender. Message
    /// holds the sender's error text after a failed send. Written from its caller MailUtilAdapter.
    /// </summary>
    public class MailUtil
    {
        public class Item
        {
            public string ServerIp { get; set; } = string.Empty;
            public string ServerPort { get; set; } = string.Empty;
            public string AuthId { get; set; } = string.Empty;
            public string AuthPassword { get; set; } = string.Empty;
            /// <summary>
            /// The SYSTEM "smtp_type" setting.
            /// </summary>
            public string Method { get; set; } = string.Empty;
            public bool EnableSsl { get; set; }
            public bool EnableAuthenticate { get; set; }
            public bool EnableLogging { get; set; }
            public string From { get; set; } = string.Empty;
            public string To { get; set; } = string.Empty;
            public string Cc { get; set; } = string.Empty;
            public string Subject { get; set; } = string.Empty;
            public string Body { get; set; } = string.Empty;
            /// <summary>
            /// A file path to attach; MailUtilAdapter reads it into File before sending.
            /// </summary>
            public string Attachment { get; set; } = string.Empty;
            /// <summary>
            /// The attachments as (content, file name).
            /// </summary>
            public List<Tuple<byte[], string>> File { get; set; }
        }

        public Item Param { get; set; }

        public string Message { get; private set; } = string.Empty;

        public bool Send(Item item)
        {
            List<Attachment> attachments = new List<Attachment>();
            if (item.File != null)
            {
                foreach (Tuple<byte[], string> file in item.File)
                    attachments.Add(new Attachment(new MemoryStream(file.Item1), file.Item2));
            }

            Email email = new Email();
            bool sent = email.Send(new Email.Parameter
            {
                MailServerIP = item.ServerIp,
                MailServerPort = item.ServerPort,
                EnableSSL = item.EnableSsl,
                EnableAuthentication = item.EnableAuthenticate,
                LoginId = item.AuthId,
                LoginPwd = item.AuthPassword,
                From = item.From,
                To = item.To,
                CC = item.Cc,
                Subject = item.Subject,
                Body = item.Body,
                AttachmentType = Email.AttachmentType.ReportFileStreamPath,
                NetMailAttachmentList = attachments.ToArray()
            });
            Message = email.ErrMsg;
            if (!sent && item.EnableLogging)
                LogUtil.WriteLog("MailUtil: " + item.To + " " + Message);
            return sent;
        }
    }
}
