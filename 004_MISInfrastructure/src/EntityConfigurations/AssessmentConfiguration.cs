/*
 * Maps the Assessment domain entity onto the Assessment table for Entity Framework Core, giving
 * each property its column name, size, nullability and any database default. When EF Core builds
 * its model with this configuration, these rules govern how every Assessment is read from and
 * written to that table. Apart from the key and PartPaymentAllow, every mapped property is marked
 * optional, and several flags, amounts and the creation date fall back to database defaults on
 * insert.
 */
using MIS.Domain.Assessments.Assessment;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.EntityConfigurations;
internal sealed class AssessmentConfiguration : IEntityTypeConfiguration<Assessment>
{
    public void Configure(EntityTypeBuilder<Assessment> builder)
    {
        builder.ToTable("Assessment");

        builder.HasKey(e => e.Id);
        // The strongly typed AssessmentID is written as its underlying Value in the AssessmentID
        // column and rebuilt with new AssessmentID(v) on read, so filters on Id are translated
        // into comparisons on the raw column value.
        builder.Property(e => e.Id)
            .HasConversion(e => e.Value, v => new AssessmentID(v))
            .HasColumnName("AssessmentID");

        builder.Property(e => e.AssessmentRefNo).HasMaxLength(50).IsRequired(false).HasColumnName("AssessmentRefNo");

        builder.Property(e => e.MerchantCode).HasMaxLength(50).IsRequired(false).HasColumnName("MerchantCode");
        // varchar(max) holds unbounded non-Unicode text, unlike the HasMaxLength strings, which
        // the SQL Server provider maps to nvarchar of the given length.
        builder.Property(e => e.Location).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("Location");
        builder.Property(e => e.PayerName).HasMaxLength(500).IsRequired(false).HasColumnName("PayerName");
        builder.Property(e => e.Telephone).HasMaxLength(200).IsRequired(false).HasColumnName("Telephone");
        builder.Property(e => e.Address).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("Address");
        // decimal(18,0) has no digits after the decimal point, so TotalAmount, AmountPaid, Amount
        // and Arrears are stored as whole numbers.
        builder.Property(e => e.TotalAmount).HasColumnType("decimal(18,0)").IsRequired(false).HasColumnName("TotalAmount");

        builder.Property(e => e.Narration).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("Narration");


        builder.Property(e => e.RevenueCode).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("RevenueCode");
        builder.Property(e => e.RevenueName).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("RevenueName");
        builder.Property(e => e.AgencyCode).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("AgencyCode");
        builder.Property(e => e.AgencyName).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("AgencyName");

        builder.Property(e => e.PlatformCode).HasMaxLength(150).IsRequired(false).HasColumnName("PlatformCode");


        builder.Property(e => e.AmountPaid).HasColumnType("decimal(18,0)").IsRequired(false).HasColumnName("AmountPaid");

        // This is the only column besides the key marked required; if EF leaves it out of an
        // INSERT, the database default of false fills it instead of the row being rejected.
        builder.Property(e => e.PartPaymentAllow).HasDefaultValue(false).IsRequired(true).HasColumnName("PartPaymentAllow");

        builder.Property(e => e.ParentId).IsRequired(false).HasColumnName("ParentID");
        // GETDATE() runs on SQL Server at insert time using the server clock; when DateCreated
        // still holds its CLR default, such as null, EF omits the column and the new row gets the
        // server's current time.
        builder.Property(e => e.DateCreated).HasDefaultValueSql("GETDATE()").IsRequired(false).HasColumnName("DateCreated");

        // IsReversed, PushtoXpress, IsPushedToPayersLedger and IsExpired share this pattern: the
        // database supplies false when an insert omits them, yet the column still accepts NULL.
        builder.Property(e => e.IsReversed).HasDefaultValue(false).IsRequired(false).HasColumnName("IsReversed");
        builder.Property(e => e.ReversedBy).HasMaxLength(500).IsRequired(false).HasColumnName("ReversedBy");
        builder.Property(e => e.DateReversed).IsRequired(false).HasColumnName("DateReversed");


        builder.Property(e => e.AgentUtin).HasMaxLength(100).IsRequired(false).HasColumnName("AgentUtin");
        builder.Property(e => e.TaxYear).HasMaxLength(50).IsRequired(false).HasColumnName("TaxYear");
        builder.Property(e => e.PreviousYearAssessmentRefNo).HasMaxLength(50).IsRequired(false).HasColumnName("PreviousYearAssessmentRefNo");


        builder.Property(e => e.AssessmentCreatedBy).HasMaxLength(200).IsRequired(false).HasColumnName("AssessmentCreatedBy");
        builder.Property(e => e.AssessmentCreatedDate).IsRequired(false).HasColumnName("AssessmentCreatedDate");

        builder.Property(e => e.AssessmentApprovedBy).HasColumnType("varchar(max)").IsRequired(false).HasColumnName("AssessmentApprovedBy");
        builder.Property(e => e.AssessmentDateApproved).IsRequired(false).HasColumnName("AssessmentDateApproved");

        builder.Property(e => e.PushtoXpress).HasDefaultValue(false).IsRequired(false).HasColumnName("PushtoXpress");
        builder.Property(e => e.DatePushtoXpress).IsRequired(false).HasColumnName("DatePushtoXpress");
        builder.Property(e => e.PaymentCode).HasMaxLength(50).IsRequired(false).HasColumnName("PaymentCode");
        builder.Property(e => e.TransactionId).HasMaxLength(100).IsRequired(false).HasColumnName("TransactionId");
        builder.Property(e => e.ItemPaymentCode).HasMaxLength(50).IsRequired(false).HasColumnName("ItemPaymentCode");
        builder.Property(e => e.ItemTransactionId).HasMaxLength(50).IsRequired(false).HasColumnName("ItemTransactionId");
        builder.Property(e => e.PaymentPeriod).HasMaxLength(100).IsRequired(false).HasColumnName("PaymentPeriod");

        builder.Property(e => e.IsPushedToPayersLedger).HasDefaultValue(false).IsRequired(false).HasColumnName("IsPushedToPayersLedger");

        builder.Property(e => e.IsExpired).HasDefaultValue(false).IsRequired(false).HasColumnName("IsExpired");
        builder.Property(e => e.AsExpiryDate).HasDefaultValue(false).IsRequired(false).HasColumnName("AsExpiryDate");
        // Amount and Arrears start at 0 in the database when an insert leaves them out, while
        // remaining nullable like the other amounts.
        builder.Property(e => e.Amount).HasColumnType("decimal(18,0)").HasDefaultValue(0m).IsRequired(false).HasColumnName("Amount");
        builder.Property(e => e.Arrears).HasColumnType("decimal(18,0)").HasDefaultValue(0m).IsRequired(false).HasColumnName("Arrears");
    }
}
