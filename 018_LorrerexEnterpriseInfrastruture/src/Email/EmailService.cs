/*
 * Sends one email with the fixed subject "OTP" from a fixed sender to a single recipient through
 * Azure Communication Services, and returns the pending send operation.
 */
using Azure;
using Azure.Communication.Email;

namespace Lorrerex.Enterprise.Infrastruture.Email;

public static class EmailService
{
    public static EmailSendOperation SendMail(string EmailAddress, string Html, string PlainText)
    {
        var client = new EmailClient("endpoint=https://communication-service.example/;accesskey=<ACCESS_KEY>");

        var senderAddress = "DoNotReply@mailer.example";

        var emailContent = new EmailContent("OTP")
        {
            PlainText = PlainText,
            Html = Html
        };

        var emailMessage = new EmailMessage(senderAddress, recipientAddress: new EmailRecipients(new List<EmailAddress>() { new EmailAddress(EmailAddress) }), emailContent);

        // WaitUntil.Started returns once the service accepts the request, so delivery may still be
        // in progress or fail later; callers can poll the returned operation.
        EmailSendOperation emailSendOperation = client.Send(WaitUntil.Started, emailMessage);

        return emailSendOperation;

    }
}
