/*
 * Maps RevenueOffice onto table Setting.RevenueOffice, storing its RevenueOfficeCode key as a
 * plain value in the RevenueOfficeID column. Apart from the key, only the name is required. The
 * address is an unbounded nvarchar(max) column, while the telephone, email and merchant code
 * columns are capped at 50, 100 and 40 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.RevenueOffice;

namespace MIS.Infrastructure.Configurations;

internal sealed class RevenueOfficeConfiguration : IEntityTypeConfiguration<RevenueOffice>
{
    public void Configure(EntityTypeBuilder<RevenueOffice> builder)
    {
        
        builder.ToTable("RevenueOffice", schema: "Setting");

        
        builder.HasKey(e => e.Id);
        // The converter unwraps RevenueOfficeCode to its Value for the RevenueOfficeID column and
        // rebuilds the wrapper when rows are read. No value generation is configured for this key
        // here.
        builder.Property(e => e.Id)
            .HasConversion(
                id => id.Value, // from RevenueOfficeCode → int (for DB)
                value => new RevenueOfficeCode(value) // back into the class
            )
            .HasColumnName("RevenueOfficeID");

        // RevenueOfficeName
        builder.Property(e => e.RevenueOfficeName)
            .HasColumnName("RevenueOfficeName")
            .HasMaxLength(1000)
            .IsRequired();

        // RevenueOfficeAddress
        builder.Property(e => e.RevenueOfficeAddress)
            .HasColumnName("RevenueOfficeAddress")
            .HasColumnType("nvarchar(max)")
            .IsRequired(false);

        // RevenueOfficeTelephone
        builder.Property(e => e.RevenueOfficeTelephone)
            .HasColumnName("RevenueOfficeTelephone")
            .IsRequired(false)
            .HasMaxLength(50);

        // RevenueOfficeEmailAddress
        builder.Property(e => e.RevenueOfficeEmailAddress)
            .HasColumnName("RevenueOfficeEmailAddress")
            .HasMaxLength(100)
            .IsRequired(false);

        // MerchantCode
        builder.Property(e => e.MerchantCode)
            .HasColumnName("MerchantCode")
            .HasMaxLength(40)
            .IsRequired(false);
    }
}
