/*
 * Maps Region onto table Setting.Region for Entity Framework Core, turning its wrapped ID and name
 * into plain column values when saving and wrapping them again when loading.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.Region;

namespace MIS.Infrastructure.Configurations;

internal sealed class RegionConfiguration : IEntityTypeConfiguration<Region>
{
    public void Configure(EntityTypeBuilder<Region> builder)
    {
        builder.HasKey(region => region.Id);

        builder.Property(region => region.Id).ValueGeneratedOnAdd()
            .HasConversion(id => id.Value, value => new RegionId(value))
            .HasColumnName("ID")
            .IsRequired();

        // The 200-character limit applies to the converted Value string, which is the text
        // actually stored in the Region column.
        builder.Property(region => region.RegionName)
            .HasConversion(name => name.Value, value => new RegionName(value))
            .HasColumnName("Region")
            .HasMaxLength(200)
            .IsRequired();

        builder.Property(region => region.StateId)
            .HasColumnName("StateId");

        builder.ToTable("Region", "Setting");
    }
}
