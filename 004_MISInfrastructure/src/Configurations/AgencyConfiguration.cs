/*
 * Maps the Agency entity to the Agency table, keyed by the underlying value of its AgencyCode,
 * with code and name wrappers stored as their Value and a database-side default for the creation
 * date.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Agency;

namespace MIS.Infrastructure.Configurations;

internal sealed class AgencyConfiguration : IEntityTypeConfiguration<MIS.Domain.Agency.Agency>
{
    public void Configure(EntityTypeBuilder<MIS.Domain.Agency.Agency> builder)
    {
        builder.ToTable("Agency");

        builder.HasKey(e => e.Id);

        // Unlike the Address key, this key is not marked as store-generated, so each Agency needs
        // its code set before it is added.
        builder.Property(e => e.Id)
            .HasConversion(
                v => v.Value,
                value => new AgencyCode(value))
            .HasColumnName("AgencyCode")
            .HasMaxLength(40)
            .IsRequired();

        builder.Property(e => e.Name)
            .HasConversion(
                v => v.Value,
                value => new AgencyName(value))
            .HasColumnName("AgencyName")
            .HasMaxLength(1000)
            .IsRequired(false);

        builder.Property(e => e.ShortName)
            .HasColumnName("ShortName")
            .HasMaxLength(50)
            .IsRequired(false);

        builder.Property(e => e.IsActive)
            .IsRequired();

        builder.Property(e => e.CreatedBy)
            .HasMaxLength(1000);

        // With a SQL default, EF omits a CreatedDate left at its CLR default on insert, so SQL
        // Server fills it from GETDATE() using the server's clock.
        builder.Property(e => e.CreatedDate)
            .HasDefaultValueSql("GETDATE()");
    }
}
