/*
 * Maps the TaxCertificate entity onto the TaxCertificates table in the Tcc schema as an Entity
 * Framework Core type configuration. Configure sets each column's name, length and nullability,
 * and converts the typed key to its raw value and back. It also gives CreatedDate and the status
 * flags database defaults, so an insert that omits them still yields a complete row.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Infrastructure.Configurations;

internal sealed class TaxCertificateConfiguration : IEntityTypeConfiguration<TaxCertificate>
{
    public void Configure(EntityTypeBuilder<TaxCertificate> builder)
    {
        // The Tcc schema and table name are set explicitly, so the mapping does not depend on the
        // class name or the context's default schema.
        builder.ToTable("TaxCertificates", "Tcc");

        builder.HasKey(e => e.Id);

        // Id is a TaxCertificateId wrapper. The converter writes its Value into the TccNo column
        // and builds a new wrapper from the column on read. The 40-character limit matches TccNo
        // in TaxCertificatePaymentDetails.
        builder.Property(e => e.Id)
            .HasConversion(
                id => id.Value,
                value => new TaxCertificateId(value))
            .HasColumnName("TccNo")
            .HasMaxLength(40)
            .IsRequired();

        // TccId is a separate required column, distinct from the TccNo column that Id maps to.
        builder.Property(e => e.TccId)
            .HasColumnName("TccId")
            .IsRequired();

        builder.Property(e => e.MerchantId)
            .HasColumnName("MerchantId")
            .IsRequired();

        builder.Property(e => e.TaxPayerReferenceNumber)
            .HasColumnName("TaxPayerReferenceNumber")
            .HasMaxLength(40)
            .IsRequired();

        builder.Property(e => e.PeriodID)
            .HasColumnName("PeriodID")
            .IsRequired();

        builder.Property(e => e.TaxYear)
            .HasColumnName("TaxYear")
            .IsRequired();

        builder.Property(e => e.Utin)
            .HasColumnName("Utin")
            .HasMaxLength(40)
            .IsRequired();

        // IsRequired(false) makes the column nullable. The nullable columns here are
        // CourtesyTitle, Othernames, IncomeSource, IsApproved and IncomeSourceClassifyId, and
        // every other column is NOT NULL.
        builder.Property(e => e.CourtesyTitle)
            .HasColumnName("CourtesyTitle")
            .HasMaxLength(40)
            .IsRequired(false);

        builder.Property(e => e.Lastname)
            .HasColumnName("Lastname")
            .HasMaxLength(100)
            .IsRequired();

        builder.Property(e => e.Firstname)
            .HasColumnName("Firstname")
            .HasMaxLength(100)
            .IsRequired();

        builder.Property(e => e.Othernames)
            .HasColumnName("Othernames")
            .HasMaxLength(500)
            .IsRequired(false);

        builder.Property(e => e.Address)
            .HasColumnName("Address")
            .HasMaxLength(500)
            .IsRequired();

        builder.Property(e => e.BusinessName)
            .HasColumnName("BusinessName")
            .HasMaxLength(500)
            .IsRequired();

        builder.Property(e => e.RevenueOfficeId)
            .HasColumnName("RevenueOfficeId")
            .IsRequired();

        builder.Property(e => e.ProcessingStation)
            .HasColumnName("ProcessingStation")
            .HasMaxLength(100)
            .IsRequired();

        builder.Property(e => e.IncomeSource)
            .HasColumnName("IncomeSource")
            .HasMaxLength(500)
            .IsRequired(false);

        builder.Property(e => e.IssuedDate)
            .HasColumnName("IssuedDate")
            .IsRequired();

        builder.Property(e => e.ExpiryDate)
            .HasColumnName("ExpiryDate")
            .IsRequired();

        builder.Property(e => e.CreatedBy)
            .HasColumnName("CreatedBy")
            .HasMaxLength(100)
            .IsRequired();

        // GETDATE() runs on the database server at insert time, so the stored value is the
        // server's local clock. EF leaves the column out of the insert when the property holds its
        // CLR default.
        builder.Property(e => e.CreatedDate)
            .HasColumnName("CreatedDate")
            .HasDefaultValueSql("GETDATE()")
            .IsRequired();

        // IsApproved is the only flag whose column is nullable, yet it still takes false when an
        // insert omits the value.
        builder.Property(e => e.IsApproved)
            .HasColumnName("IsApproved")
            .HasDefaultValue(false)
            .IsRequired(false);

        // The column default of false equals a bool's CLR default. So a new row starts as not
        // deleted whether or not EF sends the value, and the same holds for the download and mail
        // flags below.
        builder.Property(e => e.IsDeleted)
            .HasColumnName("IsDeleted")
            .HasDefaultValue(false)
            .IsRequired();

        builder.Property(e => e.IsDownloadToOldTaxSmart)
            .HasColumnName("IsDownloadToOldTaxSmart")
            .HasDefaultValue(false)
            .IsRequired();

        builder.Property(e => e.IncomeSourceClassifyId)
            .HasColumnName("IncomeSourceClassifyId")
            .IsRequired(false);

        builder.Property(e => e.IsDownloadedToPDMS)
            .HasColumnName("IsDownloadedToPDMS")
            .HasDefaultValue(false)
            .IsRequired();

        builder.Property(e => e.IsMailSent)
            .HasColumnName("IsMailSent")
            .HasDefaultValue(false)
            .IsRequired();
    }
}
