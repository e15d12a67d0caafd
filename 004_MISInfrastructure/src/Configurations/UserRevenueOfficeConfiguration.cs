/*
 * Configures how EF Core stores the links between users and revenue-office codes, in the same
 * shape as the user-agency links.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Infrastructure.Configurations;

/// <summary>
/// Maps the user-to-revenue-office links to the UserRevenueOffices table, keyed by a
/// database-generated int.
/// </summary>
internal sealed class UserRevenueOfficeConfiguration : IEntityTypeConfiguration<UserRevenueOffice>
{
    public void Configure(EntityTypeBuilder<UserRevenueOffice> builder)
    {
        builder.ToTable("UserRevenueOffices");

        builder.HasKey(userRevenueOffice => userRevenueOffice.Id);

        // The database assigns the int on insert and UserRevenueOfficeId wraps it when read back,
        // so a new link has no database-assigned id before SaveChanges.
        builder.Property(userRevenueOffice => userRevenueOffice.Id)
            .ValueGeneratedOnAdd()
            .HasConversion(id => id.Value, value => new UserRevenueOfficeId(value));

        builder.Property(userRevenueOffice => userRevenueOffice.UserId).IsRequired();

        builder.Property(userRevenueOffice => userRevenueOffice.RevenueOfficeCode).HasMaxLength(50).IsRequired();

        builder.Property(userRevenueOffice => userRevenueOffice.CreatedBy).HasMaxLength(200);

        // A non-unique index on UserId serves per-user lookups, and one user may hold several
        // offices.
        builder.HasIndex(userRevenueOffice => userRevenueOffice.UserId);
    }
}
