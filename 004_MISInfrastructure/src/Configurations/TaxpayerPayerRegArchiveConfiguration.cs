/*
 * Configures EF Core's mapping of the archived registration type onto a snake_case reporting
 * table. Every property gets an explicit column name, so the CLR property names never reach the
 * schema. The UTIN value object wraps the key and is unwrapped to its string for the column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;

namespace MIS.Infrastructure.Configurations;

/// <summary>
/// Maps archived registrations to Report.TaxpayerPayerRegArchive as the migrations build it: the
/// key is the UTIN, every other column takes null. RegType and the two auto ids have no column there and are not stored.
/// </summary>
internal sealed class TaxpayerPayerRegArchiveConfiguration : IEntityTypeConfiguration<TaxpayerPayerRegArchive>
{
    public void Configure(EntityTypeBuilder<TaxpayerPayerRegArchive> builder)
    {
        builder.ToTable("TaxpayerPayerRegArchive", "Report");

        // The primary key constraint gets a fixed name instead of the one EF Core would generate,
        // so migrations refer to it by this name.
        builder.HasKey(t => t.Id).HasName("pk_taxpayer_payer_reg_archive");

        // A length of 450 keeps the key column, as nvarchar on SQL Server, within the 900-byte
        // index key limit.
        builder.Property(t => t.Id)
               .HasColumnName("UTIN")
               .HasConversion(v => v.Value, v => new UTIN(v))
               .HasMaxLength(450);

        builder.Property(t => t.Address).HasColumnName("address").HasMaxLength(500).IsRequired(false);
        builder.Property(t => t.CACNumber).HasColumnName("cac_number").HasMaxLength(50).IsRequired(false);
        // DateCreated, IsActive, LgaId and RevenueOfficeId set no IsRequired, so whether they
        // accept NULL follows from their CLR types.
        builder.Property(t => t.DateCreated).HasColumnName("date_created");
        builder.Property(t => t.Email).HasColumnName("email").HasMaxLength(100).IsRequired(false);
        builder.Property(t => t.IsActive).HasColumnName("is_active");
        builder.Property(t => t.JTBTin).HasColumnName("jtb_tin").HasMaxLength(50).IsRequired(false);
        builder.Property(t => t.LgaId).HasColumnName("lga_id");
        builder.Property(t => t.LgaName).HasColumnName("lga_name").HasMaxLength(100).IsRequired(false);
        builder.Property(t => t.MerchantCode).HasColumnName("merchant_code").HasMaxLength(50).IsRequired(false);
        builder.Property(t => t.PayerName).HasColumnName("payer_name").HasMaxLength(200).IsRequired(false);
        builder.Property(t => t.PayerType).HasColumnName("payer_type").HasMaxLength(50).IsRequired(false);
        builder.Property(t => t.RegTypeCode).HasColumnName("reg_type_code").HasMaxLength(50).IsRequired(false);
        builder.Property(t => t.RevenueOfficeId).HasColumnName("revenue_office_id");
        builder.Property(t => t.RevenueOfficeName).HasColumnName("revenue_office_name").HasMaxLength(100).IsRequired(false);
        builder.Property(t => t.StaffNumber).HasColumnName("staff_number").HasMaxLength(50).IsRequired(false);
        builder.Property(t => t.TaxAgentReferenceNumber).HasColumnName("tax_agent_reference_number").HasMaxLength(50).IsRequired(false);
        // The telephone column holds at most 20 characters, so a longer value will not fit when it
        // is saved.
        builder.Property(t => t.TelephoneNumber).HasColumnName("telephone_number").HasMaxLength(20).IsRequired(false);

        builder.Ignore(t => t.RegType);
        builder.Ignore(t => t.__TaxAgentAutoID);
        builder.Ignore(t => t.__TaxpayerAutoID);
    }
}
