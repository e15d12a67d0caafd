using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;

namespace MIS.Tests.Database;

/// <summary>
/// Needs the stand-in database (stubs/db/start.sh): the Development settings pick the MySql provider.
/// </summary>
public class StandInDatabaseTests
{
    [Fact]
    public async Task ApplicationDbContext_reads_the_seeded_role_through_the_provider_setting()
    {
        using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(builder => builder.UseEnvironment("Development")
                // Only the database services are used here; the others are not built.
                .UseDefaultServiceProvider(options => options.ValidateOnBuild = false));
        using IServiceScope scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

        Role role = await context.Set<Role>().SingleAsync(r => r.Id == new RoleId(3));

        Assert.Equal("Pomelo.EntityFrameworkCore.MySql", context.Database.ProviderName);
        Assert.Equal("Super Admin", role.Name);
    }
}
