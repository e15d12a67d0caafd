/*
 * Holds settings for outside services: Microservices maps a string key to one ServiceSettings
 * record with a login endpoint, credentials, a login flag and a metrics endpoint.
 */
using MIS.Domain.Merchant;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations;

public class MicroserviceSettings
{
    public Dictionary<string, ServiceSettings> Microservices { get; set; }
}

public class ServiceSettings
{
    public string LoginEndpoint { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public bool LogginToAccess { get; set; }
    public string MetricsEndpoint { get; set; }
}
