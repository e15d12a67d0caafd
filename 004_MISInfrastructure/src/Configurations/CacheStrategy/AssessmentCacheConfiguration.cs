/*
 * Maps two cache entities to tables in the Cache schema for Entity Framework Core: one row per
 * assessment and one row per payment. Each configuration stores a typed domain ID as its raw value
 * in a named key column. It also sets string lengths and decimal precision. EF Core reads each
 * builder as a whole when it builds the model, so the order of these calls does not change the
 * result.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using MIS.Domain.CacheDBStrategy.Assessments;

namespace MIS.Infrastructure.Configurations.CacheStrategy
{
    /// <summary>
    /// EF Core calls this while building the model; AssessmentCache rows use the AssessmentID type
    /// from the Assessment aggregate as their key.
    /// </summary>
    internal sealed class AssessmentCacheConfiguration : IEntityTypeConfiguration<AssessmentCache>
    {
        public void Configure(EntityTypeBuilder<AssessmentCache> builder)
        {
            builder.ToTable("AssessmentCache", "Cache");
            builder.HasKey(e => e.Id);

            builder.HasKey(e => e.Id);
            // The converter writes id.Value to the AssessmentID column and wraps each value it
            // reads in a new AssessmentID, so SQL compares raw values while code keeps the typed
            // ID.
            builder.Property(e => e.Id)
                  .HasConversion(id => id.Value, value => new MIS.Domain.Assessments.Assessment.AssessmentID(value))
                .HasColumnName("AssessmentID");
            // Optional, so an assessment without a reference number is stored as NULL; the column
            // holds up to 50 characters.
            builder.Property(e => e.AssessmentRefNo)
                 .HasColumnName("AssessmentRefNo")
                 .HasMaxLength(50)
                 .IsRequired(false);
            builder.Property(e => e.RevenueOfficeId);
            builder.Property(e => e.RevenueOfficeName).HasMaxLength(100);
            builder.Property(e => e.AgentUtin).HasMaxLength(100);
            builder.Property(e => e.PayerName).HasMaxLength(500);
            // A length of int.MaxValue is beyond any fixed-size string limit, so the SQL Server
            // provider gives these columns an unbounded type.
            builder.Property(e => e.RevenueCode).HasMaxLength(int.MaxValue);
            builder.Property(e => e.RevenueName).HasMaxLength(int.MaxValue);
            builder.Property(e => e.AgencyCode).HasMaxLength(int.MaxValue);
            builder.Property(e => e.AgencyName).HasMaxLength(int.MaxValue);
            // decimal(18, 2) keeps 16 digits before the point and 2 after, so the largest storable
            // amount is 9999999999999999.99.
            builder.Property(e => e.Amount).HasColumnType("decimal(18, 2)");
            builder.Property(e => e.AmountPaid).HasColumnType("decimal(18, 2)");
            // No column type is set here, so the balance takes the provider's default mapping for
            // its CLR type.
            builder.Property(e => e.AssessmentBalance);
            builder.Property(e => e.LgaId).HasMaxLength(50);
            builder.Property(e => e.LgaName).HasMaxLength(250);


        }
    }
    /// <summary>
    /// Follows the same pattern for payment cache rows, keyed by the PaymentId type from the
    /// Collection domain.
    /// </summary>
    internal sealed class CollectionReportCacheConfiguration : IEntityTypeConfiguration<MIS.Domain.CacheDBStrategy.Collections.CollectionReportCache>
    {
        public void Configure(EntityTypeBuilder<MIS.Domain.CacheDBStrategy.Collections.CollectionReportCache> builder)
        {


            builder.ToTable("CollectionReportCache", "Cache");
            // RecordCount gets no column, so any value set on it is neither saved nor read back.
            builder.Ignore(c => c.RecordCount);

            builder.HasKey(c => c.Id);
            // The raw PaymentId value goes into a required PaymentId column of at most 50
            // characters.
            builder.Property(c => c.Id)
                .HasConversion(id => id.Value, value => new MIS.Domain.Collections.Collection.PaymentId(value))
                .HasColumnName("PaymentId").HasMaxLength(50).IsRequired();

            builder.HasKey(e => e.Id);


            builder.Property(e => e.PaymentRefNumber)
              .HasColumnName("PaymentRefNumber").IsRequired();
            builder.Property(e => e.PaymentDate).IsRequired();
            builder.Property(e => e.Amount).IsRequired();
            builder.Property(e => e.PayerName).HasMaxLength(int.MaxValue);
            builder.Property(e => e.PayerID).HasMaxLength(int.MaxValue);
            builder.Property(e => e.PayerAddress).HasMaxLength(int.MaxValue);
            builder.Property(e => e.TelephoneNumber).HasMaxLength(int.MaxValue);
            builder.Property(e => e.PaymentMethod).HasMaxLength(40);
            builder.Property(e => e.PaymentStatus).HasMaxLength(40);
            builder.Property(e => e.ReceiptNo).HasMaxLength(100);
            builder.Property(e => e.DratetraReceipt).HasMaxLength(100);
            builder.Property(e => e.RevenueCode).HasMaxLength(50);
            builder.Property(e => e.RevenueName).HasMaxLength(int.MaxValue);
            builder.Property(e => e.AgencyCode).HasMaxLength(50);
            builder.Property(e => e.AgencyName).HasMaxLength(int.MaxValue);
            builder.Property(e => e.BankCode).HasMaxLength(50);
            builder.Property(e => e.BankName).HasMaxLength(int.MaxValue);
            builder.Property(e => e.BranchCode).HasMaxLength(50);
            builder.Property(e => e.BranchName).HasMaxLength(int.MaxValue);
            builder.Property(e => e.ControlNumber).HasMaxLength(100);
            builder.Property(e => e.ReversalId).HasMaxLength(100);
            builder.Property(e => e.ChannelCode).HasMaxLength(50);
            builder.Property(e => e.ProviderCode).HasMaxLength(50);
            // PayerType may be NULL, and when present it is capped at 50 characters.
            builder.Property(e => e.PayerType).IsRequired(false).HasMaxLength(50);
            // Required, so every payment row has to state whether it has been reversed.
            builder.Property(e => e.IsReversed).IsRequired();
            builder.Property(e => e.PaymentBalance);
            builder.Property(e => e.LgaId).HasMaxLength(50);
            builder.Property(e => e.LgaName).HasMaxLength(100);


        }
    }
}
