/*
 * Maps the CollectionsReportArchive entity onto the Reporting.CollectionsReportArchive table for
 * Entity Framework Core, giving every property an explicit column name. The key is a PaymentId
 * wrapper that is converted to and from its raw value, so the key column is named PaymentId. Most
 * text columns are optional and length-capped, while the key, reference number, dates, amount,
 * list ids, month, year and reversal flag are required. EF Core runs Configure when the model is
 * built, once a DbContext applies this configuration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Collections.CollectionsReportArchive;

namespace MIS.Infrastructure.Configurations;

internal sealed class CollectionsReportArchiveConfiguration : IEntityTypeConfiguration<CollectionsReportArchive>
{
    public void Configure(EntityTypeBuilder<CollectionsReportArchive> builder)
    {
        // Id is the primary key, so EF Core treats two archive rows with the same payment id as
        // the same entity.
        builder.HasKey(c => c.Id);
        // The converter stores aId.Value on write and wraps the stored value in a new PaymentId on
        // read. Without it EF could not map the wrapper type to a column. For example, a PaymentId
        // whose Value is 42 is written as 42 to the PaymentId column and read back as a PaymentId
        // holding 42.
        builder.Property(c => c.Id)
            .HasConversion(aId => aId.Value, value => new Domain.Collections.Collection.PaymentId(value))
            .IsRequired().HasColumnName("PaymentId");

        builder.Property(c => c.PaymentRefNumber).IsRequired().HasColumnName("PaymentRefNumber");
        builder.Property(c => c.PaymentDate).IsRequired().HasColumnName("PaymentDate");
        // HasMaxLength fixes the column width when EF generates the schema, and IsRequired(false)
        // lets the column hold NULL. The other optional text columns below follow the same pattern
        // with different widths.
        builder.Property(c => c.PaymentDateFormatted).HasMaxLength(50).IsRequired(false).HasColumnName("PaymentDateFormatted");
        builder.Property(c => c.PayerID).HasMaxLength(50).IsRequired(false).HasColumnName("PayerID");
        builder.Property(c => c.PayerName).HasMaxLength(100).IsRequired(false).HasColumnName("PayerName");
        builder.Property(c => c.TelephoneNumber).HasMaxLength(20).IsRequired(false).HasColumnName("TelephoneNumber");
        // decimal(18,2) holds at most two digits after the point and sixteen before it, so amounts
        // are stored to the cent.
        builder.Property(c => c.Amount).HasColumnType("decimal(18,2)").IsRequired().HasColumnName("Amount");
        builder.Property(c => c.AmountFormatted).HasMaxLength(50).IsRequired(false).HasColumnName("AmountFormatted");
        // RevenueListID and BranchListID are required and have no length cap, unlike the code and
        // name text columns beside them.
        builder.Property(c => c.RevenueListID).IsRequired().HasColumnName("RevenueListID");
        builder.Property(c => c.RevenueCode).HasMaxLength(50).IsRequired(false).HasColumnName("RevenueCode");
        builder.Property(c => c.RevenueName).HasMaxLength(100).IsRequired(false).HasColumnName("RevenueName");
        builder.Property(c => c.AgencyCode).HasMaxLength(50).IsRequired(false).HasColumnName("AgencyCode");
        builder.Property(c => c.AgencyName).HasMaxLength(100).IsRequired(false).HasColumnName("AgencyName");
        builder.Property(c => c.BranchListID).IsRequired().HasColumnName("BranchListID");
        builder.Property(c => c.BranchCode).HasMaxLength(50).IsRequired(false).HasColumnName("BranchCode");
        builder.Property(c => c.BranchName).HasMaxLength(100).IsRequired(false).HasColumnName("BranchName");
        builder.Property(c => c.BankCode).HasMaxLength(50).IsRequired(false).HasColumnName("BankCode");
        builder.Property(c => c.BankName).HasMaxLength(100).IsRequired(false).HasColumnName("BankName");
        // This column is wider than BankName or BranchName alone.
        builder.Property(c => c.BankNameBranchName).HasMaxLength(150).IsRequired(false).HasColumnName("BankNameBranchName");
        builder.Property(c => c.PaymentMethod).HasMaxLength(50).IsRequired(false).HasColumnName("PaymentMethod");
        builder.Property(c => c.ChequeStatus).HasMaxLength(50).IsRequired(false).HasColumnName("ChequeStatus");
        builder.Property(c => c.PaymentStatus).HasMaxLength(50).IsRequired(false).HasColumnName("PaymentStatus");
        // The explicit datetime type overrides the provider's default column type for dates, which
        // changes the stored precision. ChequeValueDate uses the same setting.
        builder.Property(c => c.DateChequeReturned).HasColumnType("datetime").IsRequired(false).HasColumnName("DateChequeReturned");
        // Month and Year are required, while their text forms MonthName and MonthYear may be NULL.
        builder.Property(c => c.Month).IsRequired().HasColumnName("Month");
        builder.Property(c => c.MonthName).HasMaxLength(20).IsRequired(false).HasColumnName("MonthName");
        builder.Property(c => c.Year).IsRequired().HasColumnName("Year");
        builder.Property(c => c.MonthYear).HasMaxLength(20).IsRequired(false).HasColumnName("MonthYear");
        builder.Property(c => c.ChannelName).HasMaxLength(100).IsRequired(false).HasColumnName("ChannelName");
        builder.Property(c => c.ChequeValueDate).HasColumnType("datetime").IsRequired(false).HasColumnName("ChequeValueDate");
        builder.Property(c => c.ReversalId).HasMaxLength(50).IsRequired(false).HasColumnName("ReversalId");
        builder.Property(c => c.ReceiptNo).HasMaxLength(50).IsRequired(false).HasColumnName("ReceiptNo");
        builder.Property(c => c.ControlNumber).HasMaxLength(50).IsRequired(false).HasColumnName("ControlNumber");
        builder.Property(c => c.Provider).HasMaxLength(100).IsRequired(false).HasColumnName("Provider");
        // PayerAddress is the widest capped text column, at 500.
        builder.Property(c => c.PayerAddress).HasMaxLength(500).IsRequired(false).HasColumnName("PayerAddress");
        builder.Property(c => c.AgencyShortName).HasMaxLength(50).IsRequired(false).HasColumnName("AgencyShortName");
        // IsReversed must always have a value, unlike ReversalId, which may be NULL.
        builder.Property(c => c.IsReversed).IsRequired().HasColumnName("IsReversed");
        builder.Property(c => c.MerchantCode).HasMaxLength(50).IsRequired(false).HasColumnName("MerchantCode");
        builder.Property(c => c.Channel).HasMaxLength(50).IsRequired(false).HasColumnName("Channel");
        builder.Property(c => c.ProviderCode).HasMaxLength(50).IsRequired(false).HasColumnName("ProviderCode");
        builder.Property(c => c.ChannelCode).HasMaxLength(50).IsRequired(false).HasColumnName("ChannelCode");
        builder.Property(c => c.PayerUtin).HasMaxLength(50).IsRequired(false).HasColumnName("PayerUtin");
        builder.Property(c => c.DratetraReceipt).HasMaxLength(50).IsRequired(false).HasColumnName("DratetraReceipt");

        // ToTable sets both the table name and the Reporting schema. Calling it last has the same
        // effect as calling it first, because the builder records settings rather than applying
        // them in order.
        builder.ToTable("CollectionsReportArchive", "Reporting");
    }
}
