/*
 * Maps the DirectAssessment entity onto the SelfService.DirectAssessment table for EF Core. The
 * key is unwrapped from DirectAssessmentId. The codes, payer, tax year, amounts, count and
 * processing flags are required, while approval, previous assessment, modification time and the
 * comment and JSON columns accept NULL. The database fills AddedOn through GETDATE() when the
 * insert carries no value for it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.TaxReturns.DirectAssessments;

namespace MIS.Infrastructure.Configurations;

internal sealed class DirectAssessmentConfiguration : IEntityTypeConfiguration<DirectAssessment>
{
    public void Configure(EntityTypeBuilder<DirectAssessment> builder)
    {
        builder.ToTable("DirectAssessment", "SelfService");
        builder.HasKey(e => e.Id);

        // The converter writes id.Value and rebuilds a DirectAssessmentId from the column on read.
        builder.Property(e => e.Id)
            .HasConversion(id => id.Value, value => new DirectAssessmentId(value))
            .HasColumnName("Id")
            .IsRequired();

        builder.Property(e => e.PaymentCode)
            .HasColumnName("PaymentCode")
            .HasMaxLength(50)
            .IsRequired();

        builder.Property(e => e.AssessmentNumber)
            .HasColumnName("AssessmentNumber")
            .HasMaxLength(50)
            .IsRequired();

        builder.Property(e => e.PayerUtin)
            .HasColumnName("PayerUtin")
            .HasMaxLength(20)
            .IsRequired();

        // TaxYear is stored as text capped at 10 characters, not as a number.
        builder.Property(e => e.TaxYear)
            .HasColumnName("TaxYear")
            .HasMaxLength(10)
            .IsRequired();

        builder.Property(e => e.IsAssessmentRepositoryUpdated)
            .HasColumnName("IsAssessmentRepositoryUpdated")
            .IsRequired();

        // IsRequired(false) lets the column hold NULL, unlike the other flags here.
        builder.Property(e => e.IsApproved)
            .HasColumnName("IsApproved")
            .IsRequired(false);

        // HasPrecision(18, 2) gives the same decimal(18,2) shape as an explicit column type.
        builder.Property(e => e.Amount)
            .HasColumnName("Amount")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(e => e.TotalAmountPaid)
            .HasColumnName("TotalAmountPaid")
            .HasPrecision(18, 2)
            .IsRequired();

        builder.Property(e => e.PreviousAssessment)
            .HasColumnName("PreviousAssessment")
            .HasMaxLength(500)
            .IsRequired(false);

        builder.Property(e => e.AssessmentCount)
            .HasColumnName("AssessmentCount")
            .IsRequired();

        // When AddedOn still holds its CLR default at insert, EF omits it and SQL Server supplies
        // GETDATE(), the server's local time. Any other value is sent as given.
        builder.Property(e => e.AddedOn)
            .HasColumnName("AddedOn")
            .IsRequired()
            .HasDefaultValueSql("GETDATE()");

        builder.Property(e => e.ModifiedOn)
            .HasColumnName("ModifiedOn")
            .IsRequired(false);

        builder.Property(e => e.IsTaxSmartProcessCompleted)
            .HasColumnName("IsTaxSmartProcessCompleted")
            .IsRequired();

        // With no HasMaxLength, these text columns take the provider's default unbounded string
        // type.
        builder.Property(e => e.SelfServiceComment)
            .HasColumnName("SelfServiceComment")
            .IsRequired(false);

        builder.Property(e => e.TaxSmartComment)
            .HasColumnName("TaxSmartComment")
            .IsRequired(false);

        builder.Property(e => e.JsonToSentToTaxSmart)
            .HasColumnName("JsonToSentToTaxSmart")
            .IsRequired(false);
    }
}
