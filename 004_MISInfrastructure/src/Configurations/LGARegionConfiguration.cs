/*
 * Maps the LGARegion entity to the LGA_Region table in the Setting schema, storing its
 * strongly-typed id as a database-generated value and LgaId in column LGA_FK. Region is linked
 * many-to-one through a Region_FK column with no navigation back from Region.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using MIS.Domain.PayerRegistration.LGARegion;
using MIS.Domain.PayerRegistration.Region;

namespace MIS.Infrastructure.Configurations;

internal sealed class LGARegionConfiguration : IEntityTypeConfiguration<LGARegion>
{
    public void Configure(EntityTypeBuilder<LGARegion> builder)
    {
        // HasForeignKey is given only a column name, so Region_FK exists only in the model and is
        // not a property of LGARegion.
        builder.ToTable("LGA_Region", "Setting");

        // Entity Identity - Primary Key
        builder.HasKey(lr => lr.Id);

        // Strongly-typed ID conversion
        builder.Property(lr => lr.Id)
            .HasConversion(id => id.Value, value => new LgaRegionId(value))
            .HasColumnName("ID")
            .IsRequired()
            .ValueGeneratedOnAdd();

        // Property configurations
        builder.Property(lr => lr.LgaId) 
            .HasColumnName("LGA_FK");

        // Foreign key configurations
        builder.HasOne<Domain.PayerRegistration.Region.Region>(lr => lr.Region)
            .WithMany()
            .HasForeignKey("Region_FK");
    }
}
