/*
 * Maps the IndividualContact entity onto the IndividualContact table in the Registration schema.
 * It converts the strongly typed Id and TaxPayerReferenceNumber value objects to their raw values
 * for storage and back again on read.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.IndividualContact;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Infrastructure.Configurations
{
    internal sealed class IndividualContactConfiguration : IEntityTypeConfiguration<IndividualContact>
    {
        public void Configure(EntityTypeBuilder<IndividualContact> builder)
        {
            builder.HasKey(ic => ic.Id);

            // The key is stored in a column named AddressId and is wrapped in an AddressId on
            // read. ValueGeneratedOnAdd means the database assigns the value on insert.
            builder.Property(ic => ic.Id)
                .HasConversion(
                    id => id.Value,
                    value => new AddressId(value))
               .HasColumnName("AddressId")
               .IsRequired()
               .ValueGeneratedOnAdd();

            // No column name is given, so the column takes the property's name. The reference
            // number is unwrapped to its Value, required, and capped at 50 characters.
            builder.Property(ic => ic.TaxPayerReferenceNumber)
                .HasConversion(
                    taxPayerRef => taxPayerRef.Value,
                    value => new TaxPayerReferenceNumber(value))
                .HasMaxLength(50)
                .IsRequired();
            builder.ToTable("IndividualContact", "Registration");
        }
    }
}
