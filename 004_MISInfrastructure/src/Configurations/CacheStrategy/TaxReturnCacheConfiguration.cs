/*
 * Maps the cached tax return entity to Cache.TaxReturnCache, names the key column TaxReturnId, and
 * leaves most other columns nullable or capped in length.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.CacheDBStrategy.TaxReturns;

namespace MIS.Infrastructure.Configurations.CacheStrategy;

internal sealed class TaxReturnCacheConfiguration : IEntityTypeConfiguration<TaxReturnCache>
{
    public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<TaxReturnCache> builder)
    {
        builder.ToTable("TaxReturnCache", "Cache");
        builder.HasKey(e => e.Id);

        // The typed key is converted to its Value for storage, and the database supplies it on
        // insert, so a new entity needs no key set beforehand.
        builder.Property(e => e.Id)
               .HasColumnName("TaxReturnId")
               .HasConversion(v => v.Value, v => new(v))
               .ValueGeneratedOnAdd();

        // IsRequired(false) lets these columns accept NULL; Entity Framework rejects this when the
        // model is built if the property is a non-nullable value type.
        builder.Property(e => e.EmployeeAnnualReturnsId).IsRequired(false);
        builder.Property(e => e.EmployerMonthlyReturnsId).IsRequired(false);
        builder.Property(e => e.RevenueOfficeId).IsRequired(false);
        builder.Property(e => e.RevenueOfficeName).HasMaxLength(100);
        builder.Property(e => e.AgencyCode).HasMaxLength(50);
        builder.Property(e => e.AgencyName).HasMaxLength(500);
        builder.Property(e => e.TaxType).HasMaxLength(50);
        builder.Property(e => e.TaxPayerID).HasMaxLength(50);
        builder.Property(e => e.TaxPayerName).HasMaxLength(500);
        // Apart from the key, InstitutionID, WorkedOn and IsDeleted are the only columns here
        // forced to NOT NULL.
        builder.Property(e => e.InstitutionID).IsRequired();
        builder.Property(e => e.TaxAgentUtin).HasMaxLength(50);
        builder.Property(e => e.TaxAgentReferenceNumber).HasMaxLength(50);
        builder.Property(e => e.TaxYear).IsRequired(false);
        builder.Property(e => e.PeriodId).IsRequired(false);
        builder.Property(e => e.CreatedOn).IsRequired(false);
        builder.Property(e => e.ReturnType).IsRequired(false);
        builder.Property(e => e.FiscalPeriodPeriodId).IsRequired(false);
        builder.Property(e => e.ClassOfEmployee).HasMaxLength(50);
        builder.Property(e => e.WorkedOn).IsRequired();
        builder.Property(e => e.IsDeleted).IsRequired();
        builder.Property(e => e.TotalTax).IsRequired(false);
        builder.Property(e => e.TotalTaxPayable).IsRequired(false);
        builder.Property(e => e.LgaId).HasMaxLength(50);
        builder.Property(e => e.LgaName).HasMaxLength(250);
    }
}
