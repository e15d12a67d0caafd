/*
 * Maps the EmployerMonthlyReturnDetails entity onto the EmployerMonthlyReturnDetails table in the
 * SelfService schema through EF Core's fluent configuration. The key is a wrapped id type stored
 * as its underlying value, and every other mapped column is optional, with length limits on text
 * and fixed precision on money.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SelfService.Domain.Entities;

namespace MIS.Infrastructure.Configurations;

internal sealed class EmployerMonthlyReturnDetailsConfiguration : IEntityTypeConfiguration<EmployerMonthlyReturnDetails>
{
    public void Configure(EntityTypeBuilder<EmployerMonthlyReturnDetails> builder)
    {
        // The schema argument places the table under SelfService rather than the provider's
        // default schema, so queries and migrations target that schema.
        builder.ToTable("EmployerMonthlyReturnDetails", "SelfService");

        builder.HasKey(e => e.Id);

        // The converter unwraps MonthlyReturnsId to its Value when writing and rebuilds it when
        // reading, so the database holds a plain column renamed MonthlyReturnsId instead of Id.
        builder.Property(e => e.Id)
            .HasConversion(e => e.Value, value => new MonthlyReturnsId(value))
            .HasColumnName("MonthlyReturnsId")
            .IsRequired();

        // Each max length sizes the text column, so values longer than the limit, for example 51
        // characters here, won't fit when saved.
        builder.Property(e => e.TaxAgentUtin).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.TaxAgentReferenceNumber).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.Surname).HasMaxLength(200).IsRequired(false);
        builder.Property(e => e.Othernames).HasMaxLength(200).IsRequired(false);
        builder.Property(e => e.StaffId).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.TaxPayerUtin).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.Designation).HasMaxLength(100).IsRequired(false);
        builder.Property(e => e.StaffLocation).HasMaxLength(200).IsRequired(false);
        builder.Property(e => e.SubsidiaryCompany).HasMaxLength(100).IsRequired(false);
        // decimal(18, 2) keeps 18 digits with 2 after the point, so an amount such as 1234.567 is
        // not stored at full precision.
        builder.Property(e => e.TotalMonthIncome).HasColumnType("decimal(18, 2)").IsRequired(false);
        builder.Property(e => e.TotalDeductions).HasColumnType("decimal(18, 2)").IsRequired(false);
        builder.Property(e => e.Reliefs).HasColumnType("decimal(18, 2)").IsRequired(false);
        builder.Property(e => e.TaxDeducted).HasColumnType("decimal(18, 2)").IsRequired(false);
        builder.Property(e => e.TaxPayable).HasColumnType("decimal(18, 2)").IsRequired(false);
        builder.Property(e => e.NetTax).HasColumnType("decimal(18, 2)").IsRequired(false);
        builder.Property(e => e.PeriodValue).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.MonthId).IsRequired(false);
        builder.Property(e => e.TaxYear).IsRequired(false);
        builder.Property(e => e.PeriodId).IsRequired(false);
        builder.Property(e => e.CreatedBy).HasMaxLength(100).IsRequired(false);
        builder.Property(e => e.CreatedOn).IsRequired(false);
        builder.Property(e => e.BatchId).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.UploadMode).HasMaxLength(50).IsRequired(false);
        builder.Property(e => e.InstitutionId).IsRequired(false);
        builder.Property(e => e.EmployerMonthlyReturnsId).IsRequired(false);
        builder.Property(e => e.IsTransferedToTaxsmart).IsRequired(false);
        builder.Property(e => e.IsAuthorizedToTaxsmart).IsRequired(false);
        builder.Property(e => e.AuthorizedOn).IsRequired(false);
        builder.Property(e => e.AuthorizedBy).HasMaxLength(100).IsRequired(false);
        builder.Property(e => e.ReturnType).IsRequired(false);
        builder.Property(e => e.IsApproved).IsRequired(false);
        // Because the default is set in the database, inserting null here leaves the column false.
        builder.Property(e => e.IsDeleted).IsRequired(false).HasDefaultValue(false);
        builder.Property(e => e.DeletedBy).HasMaxLength(100).IsRequired(false);
        builder.Property(e => e.DeletedOn).IsRequired(false);
        builder.Property(e => e.FiscalPeriodPeriodId).IsRequired(false);
        builder.Property(e => e.ClassOfEmployee).HasMaxLength(100).IsRequired(false);
    }
}
