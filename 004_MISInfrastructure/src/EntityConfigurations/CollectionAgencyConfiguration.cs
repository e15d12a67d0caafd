/*
 * Maps the CollectionAgency entity onto the CollectionAgency table in the Collection schema for EF
 * Core. It sets how the wrapped key is stored, which text columns are required and how long they
 * may be, which flags may be null, and a rule that one merchant code cannot repeat the same agency
 * code.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Agency;

namespace MIS.Infrastructure.EntityConfigurations;

internal sealed class CollectionAgencyConfiguration : IEntityTypeConfiguration<CollectionAgency>
{
    public void Configure(EntityTypeBuilder<CollectionAgency> builder)
    {
        builder.HasKey(ca => ca.Id);

        // The AgencyId wrapper is written as its Value in a column named AgencyId and
        // reconstructed with new AgencyId(value) when rows are read.
        builder.Property(ca => ca.Id)
        .HasConversion(id => id.Value, value => new AgencyId(value))
        .IsRequired()
        .HasColumnName("AgencyId"); ;

        builder.Property(ca => ca.AgencyCode)
            .IsRequired()
            .HasMaxLength(50);

        builder.Property(ca => ca.AgencyName)
            .IsRequired()
            .HasMaxLength(500);

        // Limited to 10 characters here, so a longer merchant code cannot be saved on an agency.
        builder.Property(ca => ca.MerchantCode)
            .IsRequired()
            .HasMaxLength(10);

        builder.Property(ca => ca.CreatedBy)
            .IsRequired()
            .HasMaxLength(100);

        builder.Property(ca => ca.CreatedDate)
            .IsRequired();

        builder.Property(ca => ca.IsActive)
            .IsRequired();

        builder.Property(ca => ca.ShortName)
            .HasMaxLength(50)
            .IsRequired(false);

        builder.Property(ca => ca.IsBIR)
            .IsRequired(false);

        builder.Property(ca => ca.IsInternal)
            .IsRequired(false);

        builder.Property(ca => ca.IsDepartmentEnabled)
            .IsRequired(false);

        // Uniqueness is on the pair: one AgencyCode may appear under several MerchantCode values,
        // but saving a second agency with the same MerchantCode and AgencyCode fails with a
        // unique-index error; the index name is fixed here instead of being generated.
        builder
            .HasIndex(ca => new { ca.MerchantCode, ca.AgencyCode })
            .IsUnique()
            .HasDatabaseName("TUC_CollectionAgency_AgencyCode");
        builder.ToTable("CollectionAgency", "Collection");
    }
}
