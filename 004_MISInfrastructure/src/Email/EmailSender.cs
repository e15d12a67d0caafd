/*
 * Sends an HTML email to a single recipient over SMTP with MailKit and MimeKit. SendAsync wraps
 * the recipient's address in a Message. CreateEmailMessage then builds a MimeMessage whose sender
 * name and address come from the configuration. Send opens a connection, logs in with the
 * configured user and password, and delivers the message. All of this runs synchronously inside
 * SendAsync.
 */
using MIS.Application.Abstractions.Email;
using MIS.Domain.Users;
using MIS.Infrastructure.Configurations;
using MailKit.Net.Smtp;
using Microsoft.Extensions.Options;
using MimeKit;

namespace MIS.Infrastructure.Email;

internal sealed class EmailService : IEmailService
{
  private EmailConfiguration _emailConfig;

  public EmailService(EmailConfiguration emailConfig)
  {
    _emailConfig = emailConfig;
  }

  public Task SendAsync(MIS.Domain.Users.Email recipient, string subject, string body)
  {
    var message = new Message(new string[] { recipient.Value }, subject, body);

    var emailMessage = CreateEmailMessage(message);

    Send(emailMessage);
    // Send has already finished by this point, so the returned task is already complete, and SMTP
    // failures are thrown from the SendAsync call itself rather than through the task.
    return Task.CompletedTask;
  }

  private void Send(MimeMessage emailMessage)
  {
    using SmtpClient client = new();
    try
    {
      // The third argument asks for SSL when the connection is made.
      client.Connect(_emailConfig.SmtpHost, _emailConfig.SmtpPort, true);
      // With XOAUTH2 removed from the offered mechanisms, Authenticate falls back to a mechanism
      // that uses the user name and password.
      client.AuthenticationMechanisms.Remove("XOAUTH2");
      client.Authenticate(_emailConfig.SmtpUser, _emailConfig.SmtpPass);
      client.Send(emailMessage);
    }
    catch
    {
      throw;
    }
    finally
    {
      // Runs whether sending worked or threw; passing true sends QUIT before the connection
      // closes.
      client.Disconnect(true);
      client.Dispose();
    }
  }

  private MimeMessage CreateEmailMessage(Message message)
  {
    var emailMessage = new MimeMessage();
    emailMessage.From.Add(
      new MailboxAddress(_emailConfig.DisplayName, _emailConfig.EmailFrom));
    emailMessage.To.AddRange(message.To);
    emailMessage.Subject = message.Subject;
    emailMessage.Body = new TextPart(MimeKit.Text.TextFormat.Html)
    { Text = message.Content };

    return emailMessage;
  }

}

public class Message
{
  public List<MailboxAddress> To { get; set; }
  public string Subject { get; set; }
  public string Content { get; set; }
  public Message(IEnumerable<string> to, string subject, string content)
  {
    To = [];
    // Every recipient gets the same display name, "email"; only the address string differs.
    To.AddRange(to.Select(x => new MailboxAddress("email", x)));
    Subject = subject;
    Content = content;
  }
}
