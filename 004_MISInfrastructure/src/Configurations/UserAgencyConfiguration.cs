/*
 * Configures how EF Core stores the links between users and agency codes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Users.UserAgencies;

namespace MIS.Infrastructure.Configurations;

/// <summary>
/// Maps the user-to-agency links to the UserAgencies table, keyed by a database-generated int.
/// </summary>
internal sealed class UserAgencyConfiguration : IEntityTypeConfiguration<UserAgency>
{
    public void Configure(EntityTypeBuilder<UserAgency> builder)
    {
        builder.ToTable("UserAgencies");

        builder.HasKey(userAgency => userAgency.Id);

        // The database assigns the int on insert, and the converter wraps it in a UserAgencyId
        // when it is read back.
        builder.Property(userAgency => userAgency.Id)
            .ValueGeneratedOnAdd()
            .HasConversion(id => id.Value, value => new UserAgencyId(value));

        builder.Property(userAgency => userAgency.UserId).IsRequired();

        builder.Property(userAgency => userAgency.AgencyCode).HasMaxLength(50).IsRequired();

        builder.Property(userAgency => userAgency.CreatedBy).HasMaxLength(200);

        // The index is not unique, so a user may hold several agency rows, and nothing here stops
        // the same agency from being linked to a user twice.
        builder.HasIndex(userAgency => userAgency.UserId);
    }
}
