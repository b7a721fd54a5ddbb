// Stand-in for Azure.Communication.Email (not served by NuGet): the members EmailService calls,
// sending by SMTP through MailKit to the host of the connection string's endpoint.
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Azure.Communication.Email
{
    public class EmailClient
    {
        private readonly Uri _endpoint;

        /// <summary>
        /// Reads "endpoint=...;accesskey=..."; the SMTP port is the endpoint's own, else 25.
        /// </summary>
        public EmailClient(string connectionString)
        {
            var endpoint = connectionString.Split(';').Select(p => p.Split('=', 2))
                .First(p => p[0].Trim().Equals("endpoint", StringComparison.OrdinalIgnoreCase))[1].Trim();
            _endpoint = new Uri(endpoint);
        }

        /// <summary>
        /// Returns once the server has taken the message, whatever waitUntil asks.
        /// </summary>
        public EmailSendOperation Send(WaitUntil waitUntil, EmailMessage message)
        {
            var mime = new MimeMessage();
            mime.From.Add(MailboxAddress.Parse(message.SenderAddress));
            foreach (var to in message.Recipients.To) mime.To.Add(MailboxAddress.Parse(to.Address));
            mime.Subject = message.Content.Subject;
            mime.Body = new BodyBuilder { TextBody = message.Content.PlainText, HtmlBody = message.Content.Html }.ToMessageBody();

            using var smtp = new SmtpClient();
            smtp.Connect(_endpoint.Host, _endpoint.IsDefaultPort ? 25 : _endpoint.Port, SecureSocketOptions.Auto);
            var response = smtp.Send(mime);
            smtp.Disconnect(true);
            return new EmailSendOperation(response);
        }
    }

    public class EmailContent
    {
        public EmailContent(string subject) { Subject = subject; }
        public string Subject { get; }
        public string PlainText { get; set; }
        public string Html { get; set; }
    }

    public class EmailAddress
    {
        public EmailAddress(string address) { Address = address; }
        public string Address { get; }
    }

    public class EmailRecipients
    {
        public EmailRecipients(IEnumerable<EmailAddress> to) { To = to.ToList(); }
        public IReadOnlyList<EmailAddress> To { get; }
    }

    public class EmailMessage
    {
        public EmailMessage(string senderAddress, EmailRecipients recipientAddress, EmailContent content)
        {
            SenderAddress = senderAddress;
            Recipients = recipientAddress;
            Content = content;
        }
        public string SenderAddress { get; }
        public EmailRecipients Recipients { get; }
        public EmailContent Content { get; }
    }

    public class EmailSendOperation
    {
        public EmailSendOperation(string id) { Id = id; }
        public string Id { get; }
    }
}
