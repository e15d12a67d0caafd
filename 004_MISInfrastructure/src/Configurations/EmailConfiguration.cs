/*
 * Holds SMTP sending settings: the sender address, display name, host, port and login credentials.
 */
namespace MIS.Infrastructure.Configurations;

public class EmailConfiguration
{
    public string EmailFrom { get; set; }

    public string SmtpHost { get; set; }

    public int SmtpPort { get; set; }

    public string SmtpUser { get; set; }

    public string SmtpPass { get; set; }

    public string DisplayName { get; set; }
}
