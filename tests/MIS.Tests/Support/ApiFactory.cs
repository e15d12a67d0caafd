using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Quartz;

namespace MIS.Tests.Support;

/// <summary>
/// The whole API in Development against the stand-in database (bash stubs/db/start.sh). MIS_DB
/// names the database every connection string uses (default: the one in appsettings.Development.json).
/// Shared by the test classes of <see cref="ApiCollection"/>, which run one after another.
/// </summary>
public sealed class ApiFactory : WebApplicationFactory<Program>
{
    public const string AdminEmail = "admin@mis.local";
    public const string AdminPassword = "Admin#2024pass";
    public const string UserEmail = "user@mis.local";
    public const string UserPassword = "User#2024pass";

    private static readonly string[] ConnectionNames =
    [
        "Application", "User", "TaxSmartSuite", "CollectionProvider", "RegistrationProvider",
        "SelfServiceProvider", "PaymentOnlineProvider", "DratetraBudget", "Assessment"
    ];

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseEnvironment("Development");
        // No scheduled background run during the tests: Background/ triggers the jobs itself.
        builder.UseSetting("ExternalApiDataOptions:IntervalInMinutes", "600");
        // Quartz keeps its schedulers by name in one list per process: a name of its own keeps this host's scheduler
        // apart from one that another test's host starts and stops.
        builder.ConfigureTestServices(services => services.PostConfigure<QuartzOptions>(options => options["quartz.scheduler.instanceName"] = "MIS.Tests.Api"));
        string? database = Environment.GetEnvironmentVariable("MIS_DB");
        if (!string.IsNullOrEmpty(database))
        {
            builder.ConfigureAppConfiguration(config => config.AddInMemoryCollection(ConnectionNames.ToDictionary(
                name => $"ConnectionStrings:{name}",
                name => (string?)$"Server=127.0.0.1;Port=3306;Database={database};User=mis;Password=mis")));
        }
    }

    /// <summary>
    /// Logs in through POST api/v1/users/log-in and returns the access token.
    /// </summary>
    public async Task<string> LoginAsync(string email, string password)
    {
        using var client = CreateClient();
        var response = await client.PostAsJsonAsync("api/v1/users/log-in", new { email, password });
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"log-in of {email} failed: {body}");
        return JsonDocument.Parse(body).RootElement.GetProperty("value").GetProperty("access_token").GetString()!;
    }

    /// <summary>
    /// A client sending the bearer token of the given user (the seeded Super Admin by default).
    /// </summary>
    public async Task<HttpClient> CreateClientAsync(string email = AdminEmail, string password = AdminPassword)
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await LoginAsync(email, password));
        return client;
    }
}

[CollectionDefinition(Name)]
public sealed class ApiCollection : ICollectionFixture<ApiFactory>
{
    public const string Name = "Api";
}
