/*
 * Sends one email with a subject and body to a domain Email recipient.
 */
using MIS.Domain.Users;
using System.Net.Mail;


namespace MIS.Application.Abstractions.Email;

public interface IEmailService
{
    Task SendAsync(Domain.Users.Email recipient, string subject, string body);
}
