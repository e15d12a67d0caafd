/*
 * Maps the TaxOffice entity onto TaxOffice in the Setting schema, storing its typed key as a raw
 * value. The office name and merchant code columns are optional.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.TaxOffice;

namespace MIS.Infrastructure.Configurations;

internal sealed class TaxOfficeConfiguration : IEntityTypeConfiguration<TaxOffice>
{
    public void Configure(EntityTypeBuilder<TaxOffice> builder)
    {
        builder.ToTable("TaxOffice", "Setting");

        builder.HasKey(e => e.Id);

        // The TaxOfficeId wrapper is stored as its Value in TaxofficeID. No IsRequired call is
        // needed, because primary key columns cannot be null.
        builder.Property(e => e.Id)
            .HasConversion(
                id => id.Value,
                value => new TaxOfficeId(value))
            .HasColumnName("TaxofficeID");

        builder.Property(e => e.OfficesName)
            .HasColumnName("OfficesName")
            .HasMaxLength(1000)
            .IsRequired(false);

        builder.Property(e => e.MerchantCode)
            .HasColumnName("MerchantCode")
            .HasMaxLength(40)
            .IsRequired(false);
    }
}
