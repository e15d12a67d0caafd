/*
 * Maps OrganizationalContact into the Registration schema. Its key is stored in a column named
 * AddressId, and its tax agent reference number is stored as a required string of at most 50
 * characters.
 */
using MIS.Domain.PayerRegistration.Address;
using MIS.Domain.PayerRegistration.OrganizationalContact;
using MIS.Domain.PayerRegistration.TaxAgent;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations;
internal sealed class OrganizationalContactConfiguration : IEntityTypeConfiguration<OrganizationalContact>
{
    public void Configure(EntityTypeBuilder<OrganizationalContact> builder)
    {
        builder.HasKey(oc => oc.Id);
        // ValueGeneratedOnAdd has the database supply the key on insert. The converter stores the
        // key's Value and rebuilds an AddressId on read.
        builder.Property(oc => oc.Id)
            .ValueGeneratedOnAdd()
            .HasConversion(
                id => id.Value,
                value => new AddressId(value))
                .HasColumnName("AddressId")
                .IsRequired();

        builder.Property(oc => oc.TaxAgentReferenceNumber)
            .HasConversion(taxAgentRef => taxAgentRef.Value, value => new TaxAgentReferenceNumber(value))
            .HasMaxLength(50)
            .IsRequired();

        builder.ToTable("Organizatiocontact", "Registration");
        
    }
}
