/*
 * Maps the CombinedTaxReturns read model onto the database view vwMIS_CombinedTaxReturnsView using
 * EF Core's fluent API. Configure marks which view columns may hold null and caps string lengths.
 * It then declares the type keyless, so its rows are only ever read.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.TaxReturns;

namespace MIS.Infrastructure.Configurations;

internal sealed class TaxReturnsConfiguration : IEntityTypeConfiguration<CombinedTaxReturns>
{
    public void Configure(EntityTypeBuilder<CombinedTaxReturns> builder)
    {
        // Either source return id may be null in a view row.
        builder.Property(ctp => ctp.EmployeeAnnualReturnsId).IsRequired(false);
        builder.Property(ctp => ctp.EmployerMonthlyReturnsId).IsRequired(false);
        builder.Property(ctp => ctp.TaxType).IsRequired();
        builder.Property(ctp => ctp.TaxPayerID).IsRequired();
        builder.Property(ctp => ctp.TaxPayerName).HasMaxLength(200).IsRequired();
        builder.Property(ctp => ctp.InstitutionID).IsRequired();
        builder.Property(ctp => ctp.TaxAgentUtin).HasMaxLength(50).IsRequired(false);
        builder.Property(ctp => ctp.TaxAgentReferenceNumber).HasMaxLength(50).IsRequired(false);
        builder.Property(ctp => ctp.TaxYear).IsRequired(false);
        builder.Property(ctp => ctp.PeriodId).IsRequired(false);
        builder.Property(ctp => ctp.CreatedOn).IsRequired(false);
        builder.Property(ctp => ctp.ReturnType).IsRequired(false);
        builder.Property(ctp => ctp.FiscalPeriodPeriodId).IsRequired(false);
        builder.Property(ctp => ctp.ClassOfEmployee).HasMaxLength(50).IsRequired(false);
        builder.Property(ctp => ctp.WorkedOn).IsRequired();

        // Without a key, EF Core does not track changes to these rows, so queries against this
        // type are read-only and SaveChanges never writes it.
        builder.HasNoKey()
            .ToView("vwMIS_CombinedTaxReturnsView");
    }
}
