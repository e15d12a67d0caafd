/*
 * Maps the CollectionReport entity onto the CollectionReport table in the Collection schema for
 * Entity Framework Core. When the model is built, Configure runs once and sets the key, column
 * names, SQL Server column types, lengths and nullability for each mapped property. Properties
 * held as small wrapper types (the Id, codes and AgencyId) get value converters that store the
 * wrapped Value and rebuild the wrapper on read. Most columns are nullable; the key and a handful
 * of bit flags are the only required ones.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.Agency;
using MIS.Domain.Collections.Collection;
using MIS.Domain.PayerRegistration.Taxpayer;

namespace MIS.Infrastructure.Configurations;
internal sealed class CollectionReportConfiguration : IEntityTypeConfiguration<CollectionReport>
{
    public void Configure(EntityTypeBuilder<CollectionReport> builder)
    {
        builder.HasKey(c => c.Id);

        // The target-typed new(value) builds the key's own wrapper type from the stored value. The
        // column is named PaymentId, so raw SQL and reports see the key under that name rather
        // than Id.
        builder.Property(c => c.Id).HasConversion(id => id.Value, value => new(value)).HasColumnName("PaymentId").HasMaxLength(50).IsRequired();

        // The type is written with its full namespace so the converter builds exactly the
        // Collection MerchantCode, whatever the other imported namespaces contain. EF Core does
        // not pass nulls to value converters, so a NULL column reads back as a null property and
        // never reaches new MerchantCode(null).
        builder.Property(c => c.MerchantCode).HasConversion(aId => aId.Value, value => new MIS.Domain.Collections.Collection.MerchantCode(value)).HasColumnName("MerchantCode").HasMaxLength(100).IsRequired(false);
        builder.Property(c => c.ColProviderCode).HasConversion(aId => aId.Value, value => new ColProviderCode(value)).HasColumnName("ColProviderCode").HasMaxLength(500).IsRequired(false);
        builder.Property(c => c.ChannelCode).HasConversion(aId => aId.Value, value => new ChannelCode(value)).HasColumnName("ChannelCode").HasMaxLength(500).IsRequired(false);

        // SQL Server datetime keeps time only to about a three-hundredth of a second and starts at
        // 1753, so 12:00:00.001 is stored as 12:00:00.000, and DateTime values before 1753 fail on
        // save. The same applies to every other datetime column here.
        builder.Property(c => c.PaymentDate).HasColumnType("datetime").IsRequired(false).HasColumnName("PaymentDate");

        // The money type keeps four decimal places, so an amount with more fractional digits is
        // not kept exactly.
        builder.Property(c => c.Amount).HasColumnType("money").IsRequired(false).HasColumnName("Amount");

        builder.Property(c => c.PaymentRefNumber).HasColumnType("nvarchar(100)").IsRequired(false).HasColumnName("PaymentRefNumber");
        builder.Property(c => c.PayerName).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("PayerName");
        builder.Property(c => c.PayerID).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("PayerID");
        builder.Property(c => c.PayerAddress).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("PayerAddress");
        // With only HasMaxLength, the provider picks the type; for a string on SQL Server this
        // gives nvarchar(150).
        builder.Property(c => c.DepositSlipNumber).IsRequired(false).HasMaxLength(150).HasColumnName("DepositSlipNumber");
        builder.Property(c => c.TelephoneNumber).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("TelephoneNumber");


        builder.Property(c => c.PaymentMethodCode).HasConversion(aId => aId.Value, value => new PaymentMethodCode(value)).HasColumnName("PaymentMethodCode").HasMaxLength(40).IsRequired(false);
        builder.Property(c => c.PaymentValueStatusCode).IsRequired(false).HasMaxLength(40).HasColumnName("PaymentValueStatusCode");
        builder.Property(c => c.ValueStatus).IsRequired(false).HasMaxLength(40).HasColumnName("ValueStatus");


        builder.Property(c => c.ValueDate).HasColumnType("datetime").IsRequired(false).HasColumnName("ValueDate").IsRequired(false);

        builder.Property(c => c.ReceiptNo).IsRequired(false).HasMaxLength(100).HasColumnName("ReceiptNo");
        builder.Property(c => c.ReceiptDate).HasColumnType("datetime").IsRequired(false).HasColumnName("ReceiptDate");

        builder.Property(c => c.DratetraReceipt).IsRequired(false).HasMaxLength(100).HasColumnName("DratetraReceipt");
        builder.Property(c => c.DratetraReceiptDate).HasColumnType("datetime").IsRequired(false).HasColumnName("DratetraReceiptDate");
        builder.Property(c => c.RevenueId).HasColumnType("bigint").IsRequired(false).HasColumnName("RevenueId");
        builder.Property(c => c.RevenueCode).HasMaxLength(50).IsRequired(false).HasColumnName("RevenueCode");
        builder.Property(c => c.RevenueName).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("RevenueName");

        // AgencyId is stored as its int Value; a null AgencyId stays NULL because the converter is
        // not called for nulls.
        builder.Property(c => c.AgencyId).HasConversion(aId => aId.Value, value => new AgencyId(value)).HasColumnType("int").IsRequired(false).HasColumnName("AgencyId");

        builder.Property(c => c.AgencyCode).HasMaxLength(50).IsRequired(false).HasColumnName("AgencyCode");
        builder.Property(c => c.AgencyName).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("AgencyName");
        builder.Property(c => c.BankCode).IsRequired(false).HasMaxLength(50).HasColumnName("BankCode");
        builder.Property(c => c.BankName).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("BankName");
        builder.Property(c => c.BranchId).HasColumnType("int").IsRequired(false).HasColumnName("BranchId");
        builder.Property(c => c.BranchCode).IsRequired(false).HasMaxLength(50).HasColumnName("BranchCode");
        builder.Property(c => c.BranchName).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("BranchName");
        
        builder.Property(c => c.ChequeNumber).IsRequired(false).HasMaxLength(50).HasColumnName("ChequeNumber");
        builder.Property(c => c.ChequeBankCode).IsRequired(false).HasMaxLength(50).HasColumnName("ChequeBankCode");
        builder.Property(c => c.ChequeBankName).IsRequired(false).HasMaxLength(500).HasColumnName("ChequeBankName");
        builder.Property(c => c.PostedBy).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("PostedBy");
        builder.Property(c => c.CreatedDate).HasColumnType("datetime").IsRequired(false).HasColumnName("CreatedDate");
        // IsReversed is a required bit, so every row has true or false, unlike IsModified, IsUsed
        // and IsSplitted further down, which are nullable and can hold NULL as a third state that
        // readers must handle apart from false.
        builder.Property(c => c.IsReversed).HasColumnType("bit").IsRequired(true).HasColumnName("IsReversed");
        builder.Property(c => c.ReversedDate).HasColumnType("datetime").IsRequired(false).HasColumnName("ReversedDate");
        builder.Property(c => c.ReversalId).IsRequired(false).HasMaxLength(100).HasColumnName("ReversalId");
        builder.Property(c => c.TransactionReference).IsRequired(false).HasMaxLength(50).HasColumnName("TransactionReference");
        builder.Property(c => c.AssessmentNo).IsRequired(false).HasMaxLength(350).HasColumnName("AssessmentNo");
        builder.Property(c => c.ControlNumber).IsRequired(false).HasMaxLength(100).HasColumnName("ControlNumber");
        builder.Property(c => c.PaymentPeriod).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("PaymentPeriod");
        
        builder.Property(c => c.Exception).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("Exception");
        builder.Property(c => c.IsModified).HasColumnType("bit").IsRequired(false).HasColumnName("IsModified");
        builder.Property(c => c.IsUsed).HasColumnType("bit").IsRequired(false).HasColumnName("IsUsed");
        builder.Property(c => c.IsSplitted).HasColumnType("bit").IsRequired(false).HasColumnName("IsSplitted");

        builder.Property(c => c.PayerUtin).IsRequired(false).HasMaxLength(100).HasColumnName("PayerUtin");
        // varchar is non-Unicode, so text here is limited to the column's code page. FinalUTIN,
        // CurrencyCode and ReversalReason below have the same limit, unlike the nvarchar columns.
        builder.Property(c => c.NormalisedBy).HasColumnType("varchar(500)").IsRequired(false).HasMaxLength(500).HasColumnName("NormalisedBy");
        builder.Property(c => c.NormalisedDate).HasColumnType("datetime").IsRequired(false).HasColumnName("NormalisedDate");
        builder.Property(c => c.UserId).HasColumnType("int").IsRequired(false).HasColumnName("UserId");
        builder.Property(c => c.PlatformCode).IsRequired(false).HasMaxLength(10).HasColumnName("PlatformCode");
        builder.Property(c => c.Balance).HasColumnType("money").IsRequired(false).HasColumnName("Balance");
        builder.Property(c => c.StateCode).HasColumnType("int").IsRequired(false).HasColumnName("StateCode");
        builder.Property(c => c.IsPaymentPeriodSplitted).HasColumnType("bit").IsRequired(false).HasColumnName("IsPaymentPeriodSplitted");
        builder.Property(c => c.IsPushedToPlatformOwner).HasColumnType("bit").IsRequired(false).HasColumnName("IsPushedToPlatformOwner");
        builder.Property(c => c.FinalUTIN).HasColumnType("varchar(40)").IsRequired(false).HasMaxLength(40).HasColumnName("FinalUTIN");
        // The column name starts with a lowercase letter while the property does not; LINQ queries
        // go through the property, but hand-written SQL must use isRepositoryUpdate.
        builder.Property(c => c.IsRepositoryUpdate).HasColumnType("bit").IsRequired(false).HasColumnName("isRepositoryUpdate");

        builder.Property(c => c.CurrencyCode).HasColumnType("varchar(5)").IsRequired(false).HasMaxLength(5).HasColumnName("CurrencyCode");
        builder.Property(c => c.AmountUsed).HasColumnType("money").IsRequired(false).HasColumnName("AmountUsed");
        // These three required bits, together with SentToRoadTaxesTbl below, cannot be NULL, so
        // inserts always write false or true even when the caller never set them.
        builder.Property(c => c.IsPushedToPayersLedger).HasColumnType("bit").IsRequired(true).HasColumnName("IsPushedToPayersLedger");
        builder.Property(c => c.IsReconciliationDownloadable).HasColumnType("bit").IsRequired(true).HasColumnName("IsReconciliationDownloadable");
        builder.Property(c => c.ReversalReason).HasMaxLength(100).HasColumnType("varchar(100)").IsRequired(false).HasColumnName("ReversalReason");
        builder.Property(c => c.OldTaxSmartAssessmentNo).HasColumnType("nvarchar(max)").IsRequired(false).HasColumnName("OldTaxSmartAssessmentNo");

        builder.Property(c => c.IsDownloadedToPDMS).HasColumnType("bit").IsRequired(true).HasColumnName("IsDownloadedToPDMS");

        // The timestamp is nullable while its flag on the next line is required, so a row can say
        // false with no date; nothing in this mapping ties the two values together.
        builder.Property(c => c.SentToRoadTaxesTblOn).HasColumnType("datetime").IsRequired(false).HasColumnName("SentToRoadTaxesTblOn");
        builder.Property(c => c.SentToRoadTaxesTbl).HasColumnType("bit").IsRequired(true).HasColumnName("SentToRoadTaxesTbl");

        // PaymentBalance is a separate money column from Balance and AmountUsed; the mapping does
        // not derive one from the others, so any relation between them is kept by the code that
        // writes them.
        builder.Property(c => c.PaymentBalance).HasColumnType("money").IsRequired(false).HasColumnName("PaymentBalance");
        builder.Property(c => c.UsedByPlatform).HasColumnType("nvarchar(400)").HasMaxLength(400).IsRequired(false).HasColumnName("UsedByPlatform");

        builder.Property(c => c.DepartmentID).HasColumnType("int").IsRequired(false).HasColumnName("DepartmentID");
        builder.Property(c => c.StateID).HasColumnType("int").IsRequired(false).HasColumnName("StateID");
        builder.Property(c => c.LocationID).HasColumnType("int").IsRequired(false).HasColumnName("LocationID");
        builder.Property(c => c.AgencyBranchID).HasColumnType("int").IsRequired(false).HasColumnName("AgencyBranchID");

        // The table sits in the Collection schema rather than the default one, so the full name is
        // Collection.CollectionReport. The order of the calls above does not matter, because all
        // of them are collected into the model before it is used.
        builder.ToTable("CollectionReport", "Collection");
    }
}
