/*
 * Configures how EF Core stores agency-location rows, writing each typed code to its column as its
 * plain value.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Agency;

namespace MIS.Infrastructure.Configurations;

/// <summary>
/// Maps agency-location assignments to the AgencyLocation table, keyed by the pair of codes.
/// </summary>
internal sealed class AgencyLocationConfiguration : IEntityTypeConfiguration<AgencyLocation>
{
    public void Configure(EntityTypeBuilder<AgencyLocation> builder)
    {
        builder.ToTable(nameof(AgencyLocation));

        // Id is converted but is not part of the key, so two rows with the same pair of codes
        // conflict even when their ids differ.
        builder.HasKey(e => new { e.AgencyCode, e.LocationCode });

        builder.Property(e => e.Id)
            .HasConversion(id => id.Value, value => new AgencyLocationId(value));

        builder.Property(e => e.AgencyCode)
            .HasConversion(ac => ac.Value, value => new AgencyCode(value))
            .HasMaxLength(40);

        builder.Property(e => e.LocationCode)
            .HasConversion(lc => lc.Value, value => new LocationCode(value))
            .HasMaxLength(40);

        // The composite key leads with AgencyCode, so lookups by location alone rely on this
        // separate index.
        builder.HasIndex(e => e.LocationCode);
    }
}
