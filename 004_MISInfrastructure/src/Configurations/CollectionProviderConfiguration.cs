/*
 * Maps the CollectionProvider entity to the Collection.CollectionProvider table for Entity
 * Framework Core, storing its wrapped key as a plain column value.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Collections.Collection;

namespace MIS.Infrastructure.Configurations;

internal sealed class CollectionProviderConfiguration : IEntityTypeConfiguration<CollectionProvider>
{
    public void Configure(EntityTypeBuilder<CollectionProvider> builder)
    {
        builder.HasKey(p => p.Id);
        // The conversion writes id.Value to the ColProviderCode column and wraps the stored value
        // in a new ColProviderCode when reading.
        builder.Property(p => p.Id)
            .HasColumnName("ColProviderCode")
            .HasConversion(id => id.Value, value => new ColProviderCode(value))
            .IsRequired();

        builder.Property(p => p.ProviderName)
            .IsRequired()
            .HasMaxLength(200);

        builder.ToTable("CollectionProvider", "Collection");
    }
}
