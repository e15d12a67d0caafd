/*
 * Maps TaxCertificatePaymentDetails onto the Tcc schema, with one payment row for each certificate
 * number and assessment. The key is composite, the amounts use the money column type, and the
 * amounts and receipt are nullable.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.TaxCertificates.TaxCertificatePaymentDetails;

namespace MIS.Infrastructure.Configurations;

internal sealed class TaxCertificatePaymentDetailsConfiguration : IEntityTypeConfiguration<TaxCertificatePaymentDetails>
{
    public void Configure(EntityTypeBuilder<TaxCertificatePaymentDetails> builder)
    {
        builder.ToTable("TaxCertificatePaymentDetails", "Tcc");

        // Because the key is the pair, one TccNo can have many assessments, but a repeated TccNo
        // and AssessmentId pair is rejected. The constraint name is fixed rather than generated by
        // EF.
        builder.HasKey(t => new
              {
                  t.TccNo,
                  t.AssessmentId
              })
              .HasName("PK_TaxCertificatePaymentDetails");

        // The 40-character limit is the same as TccNo in the TaxCertificates table.
        builder.Property(t => t.TccNo)
               .HasColumnName("TccNo")
               .HasMaxLength(40)
               .IsRequired();

        builder.Property(t => t.AssessmentId)
               .HasColumnName("AssessmentId")
               .IsRequired();

        builder.Property(t => t.TaxYear)
               .HasColumnName("TaxYear")
               .IsRequired();

        // The SQL Server money type stores a fixed-point amount with four decimal places.
        builder.Property(t => t.TotalIncome)
               .HasColumnName("TotalIncome")
               .HasColumnType("money")
               .IsRequired(false);

        builder.Property(t => t.TaxPaid)
               .HasColumnName("TaxPaid")
               .HasColumnType("money")
               .IsRequired(false);

        builder.Property(t => t.PaymentReceipt)
               .HasColumnName("PaymentReceipt")
               .HasMaxLength(1000)
               .IsRequired(false);
    }
}
