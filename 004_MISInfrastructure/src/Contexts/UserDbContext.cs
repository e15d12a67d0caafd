/*
 * Holds the ASP.NET Core Identity tables for IdentityUser accounts: users with their claims,
 * logins and tokens, but no role tables.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Contexts;

public class UserDbContext : IdentityUserContext<IdentityUser>
{
    public UserDbContext(DbContextOptions<UserDbContext> options) : base(options) { }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
    }
}
