/*
 * Maps the cached withholding return entity to Cache.WithholdingReturnCache and sets the key
 * column, the optional columns and the text lengths. Many text columns are given int.MaxValue as
 * their length, which sets no practical cap.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;

namespace MIS.Infrastructure.Configurations.CacheStrategy;

internal sealed class WithholdingReturnCacheConfiguration : IEntityTypeConfiguration<WithholdingReturnCache>
{
    public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<WithholdingReturnCache> builder)
    {
        builder.ToTable("WithholdingReturnCache", "Cache");
        builder.HasKey(e => e.Id);

        // The typed key is stored as its Value in WithholdingReturnId; unlike the tax return
        // cache, no on-add value generation is configured, so nothing here asks the database to
        // fill it.
        builder.Property(e => e.Id)
               .HasColumnName("WithholdingReturnId")
               .HasConversion(v => v.Value, v => new(v))
               .IsRequired();

        builder.Property(e => e.AgencyCode).HasMaxLength(50);
        builder.Property(e => e.AgencyName).HasMaxLength(500);
        builder.Property(e => e.RevenueOfficeId).IsRequired(false);
        builder.Property(e => e.RevenueOfficeName).HasMaxLength(100);
        builder.Property(e => e.NameOfContractor).HasMaxLength(int.MaxValue);
        builder.Property(e => e.AddressOfBusinessOutfit).HasMaxLength(int.MaxValue);
        builder.Property(e => e.NatureOfContract).HasMaxLength(int.MaxValue);
        // ContractSum, AmountWithHeld and the other bare Property calls only register the column
        // and leave its type and nullability to convention.
        builder.Property(e => e.ContractSum);
        builder.Property(e => e.PercentOfTaxWithHeld).HasMaxLength(100);
        builder.Property(e => e.AmountWithHeld);
        builder.Property(e => e.CreatedBy).HasMaxLength(int.MaxValue);
        builder.Property(e => e.CreatedOn).IsRequired(false);
        builder.Property(e => e.FiscalPeriodId).IsRequired(false);
        builder.Property(e => e.InstitutionId).IsRequired(false);
        // IsDeleted is the only non-key column required here, so every row must carry a value for
        // it.
        builder.Property(e => e.IsDeleted).IsRequired();
        builder.Property(e => e.PeriodId).IsRequired(false);
        builder.Property(e => e.ReturnType).IsRequired(false);
        builder.Property(e => e.TaxAgentReferenceNumber).HasMaxLength(int.MaxValue);
        builder.Property(e => e.TaxAgentUtin).HasMaxLength(int.MaxValue);
        builder.Property(e => e.TaxYear).IsRequired(false);
        builder.Property(e => e.MonthId).IsRequired(false);
        builder.Property(e => e.MonthsMonthId).IsRequired(false);
        builder.Property(e => e.TypeOfReturn).HasMaxLength(int.MaxValue);
        builder.Property(e => e.WhtTransReferenceNumber).HasMaxLength(int.MaxValue);
        builder.Property(e => e.ReturnFileName).HasMaxLength(int.MaxValue);
        builder.Property(e => e.ReturnFilePath).HasMaxLength(int.MaxValue);
        builder.Property(e => e.ExpectedAmountWithHeld);
        builder.Property(e => e.AmountPaid);
        builder.Property(e => e.AmountPaidOn);
        // WorkedOn is optional in this table, although the tax return cache requires it.
        builder.Property(e => e.WorkedOn).IsRequired(false);
        builder.Property(e => e.LgaId).HasMaxLength(50);
        builder.Property(e => e.LgaName).HasMaxLength(100);
    }
}
