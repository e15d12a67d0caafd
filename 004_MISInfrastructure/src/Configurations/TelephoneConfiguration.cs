/*
 * Maps Telephone to the Setting.Telephone table. Each value object is unwrapped through its Value
 * property when written and rebuilt by its constructor when read.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.Telephone;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Infrastructure.Configurations;

internal sealed class TelephoneConfiguration : IEntityTypeConfiguration<Telephone>
{
    public void Configure(EntityTypeBuilder<Telephone> builder)
    {
        builder.HasKey(t => t.Id);
        // The key is stored in a column named TaxPayerReferenceNumber, so there is at most one row
        // per reference number value.
        builder.Property(t => t.Id).ValueGeneratedOnAdd()
            .HasConversion(tId => tId.Value, value => new TaxPayerReferenceNumber(value)).IsRequired()
            .HasColumnName("TaxPayerReferenceNumber");

        // EF Core does not run converters on null, so a missing number stays a null column and
        // never reaches the PhoneNumber constructor.
        builder.Property(t => t.PhoneNo1).HasConversion(phoneNumber => phoneNumber.Value,
                value => new PhoneNumber(value)).HasMaxLength(20)
            .IsRequired(false);

        builder.Property(t => t.PhoneNo2).HasConversion(phoneNumber => phoneNumber.Value,
                value => new PhoneNumber(value)).HasMaxLength(20)
            .IsRequired(false);

        builder.Property(t => t.PhoneNo3).HasConversion(phoneNumber => phoneNumber.Value,
                value => new PhoneNumber(value)).HasMaxLength(20)
            .IsRequired(false);

        builder.ToTable("Telephone", "Setting");
    }
}
