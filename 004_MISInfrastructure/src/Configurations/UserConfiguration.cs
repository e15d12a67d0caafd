/*
 * Configures how EF Core stores application users. The id, names and e-mail value objects are
 * unwrapped to plain columns, and unique indexes are added on e-mail and identity id.
 */
using MIS.Domain.Users;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations;

internal sealed class UserConfiguration : IEntityTypeConfiguration<User>
{
    /// <summary>
    /// Maps User to the Users table; the value objects are stored as their plain values.
    /// </summary>
    public void Configure(EntityTypeBuilder<User> builder)
    {
        builder.ToTable("Users");

        builder.HasKey(user => user.Id);

        builder.Property(user => user.Id)
            .HasConversion(userId => userId.Value, value => new UserId(value));

        builder.Property(user => user.FirstName)
            .HasMaxLength(200)
            .HasConversion(firstName => firstName.Value, value => new FirstName(value))
            .IsRequired();

        builder.Property(user => user.LastName)
            .HasMaxLength(200)
            .HasConversion(lastName => lastName.Value, value => new LastName(value))
            .IsRequired();

        builder.Property(user => user.Email)
            .HasMaxLength(400)
            .HasConversion(email => email.Value, value => new MIS.Domain.Users.Email(value))
            .IsRequired();

        // Username is required but has no maximum length, so on SQL Server its column becomes
        // nvarchar(max).
        builder.Property(user => user.Username).IsRequired();

        // PhoneNumber, BranchID, IdentityId and TwoFactorCode set no IsRequired, so whether they
        // accept NULL follows from their CLR types.
        builder.Property(user => user.PhoneNumber).HasMaxLength(400);

        builder.Property(user => user.BranchID).HasMaxLength(200);

        builder.Property(user => user.IdentityId).HasMaxLength(450);

        builder.Property(user => user.TwoFactorCode).HasMaxLength(150);

        // Uniqueness is checked on the stored e-mail string, so two users with the same address
        // cannot both be saved. Whether a difference in case counts depends on the column's
        // collation.
        builder.HasIndex(user => user.Email).IsUnique();

        // Any number of users may have no identity id yet.
        builder.HasIndex(user => user.IdentityId).IsUnique();
    }
}
