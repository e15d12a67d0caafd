/*
 * Maps the Address entity to the Registration.Address table, storing each wrapped value as its
 * underlying Value and rebuilding the wrapper on read. The key is generated by the database, every
 * other column is nullable, and the address lines, City and PostalAddress carry length limits.
 */
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.LGA;
using MIS.Domain.PayerRegistration.RevenueOffice;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations;

internal sealed class AddressConfiguration : IEntityTypeConfiguration<Address>
{
    public void Configure(EntityTypeBuilder<Address> builder)
    {
        builder.HasKey(a => a.Id);

        // The store assigns the key on insert; the converter writes the AddressId wrapper's Value
        // to the AddressId column and wraps values read back into a new AddressId.
        builder.Property(a => a.Id)
            .ValueGeneratedOnAdd()
            .HasConversion(
                v => v.Value,
                value => new AddressId(value))
            .HasColumnName("AddressId")
            .IsRequired();

        // Address1 and Address2 use the same AddressLine converter and the same 500-character
        // limit.
        builder.Property(a => a.Address1)
            .HasConversion(
                addressLine => addressLine.Value,
                value => new AddressLine(value))
            .HasMaxLength(500)
            .IsRequired(false);

        builder.Property(a => a.Address2)
            .HasConversion(
                addressLine => addressLine.Value,
                value => new AddressLine(value))
            .HasMaxLength(500)
            .IsRequired(false);

        builder.Property(a => a.City)
            .HasConversion(
                city => city.Value,
                value => new City(value))
            .HasMaxLength(100)
            .IsRequired(false);

        builder.Property(a => a.LgaId)
            .HasConversion(
                lgaId => lgaId.Value,
                value => new LgaId(value))
            .IsRequired(false);

        // Values read from this column are wrapped in a RevenueOfficeCode.
        builder.Property(a => a.RevenueOfficeId)
            .HasConversion(
                revenueOfficeId => revenueOfficeId.Value,
                value => new RevenueOfficeCode(value))
            .IsRequired(false);

        builder.Property(a => a.PostalAddress)
            .HasConversion(
                postalAddress => postalAddress.Value,
                value => new PostalAddress(value))
            .HasMaxLength(1000)
            .IsRequired(false);

        // TownId has no converter, so it is stored as its own CLR type.
        builder.Property(a => a.TownId)
            .IsRequired(false);

        // Puts the table in the Registration schema rather than the default one.
        builder.ToTable("Address", "Registration");
    }
}
