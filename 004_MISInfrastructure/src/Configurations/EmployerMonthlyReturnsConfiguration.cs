/*
 * Maps the employer monthly return entity onto the EmployerMonthlyReturns table in the SelfService
 * schema for Entity Framework Core. EF Core passes the entity's builder to Configure while it
 * builds its model. Each property is bound to a column of the same name. Strongly typed
 * identifiers are stored as their underlying Value and rebuilt when read. String lengths, decimal
 * precision and nullability are declared per column so the model matches the table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.TaxReturns.EmployerMonthly;

namespace MIS.Infrastructure.Configurations;

internal sealed class EmployerMonthlyReturnsConfiguration
    : IEntityTypeConfiguration<EmployerMonthlyReturns>
{
    public void Configure(EntityTypeBuilder<EmployerMonthlyReturns> builder)
    {
        // The schema argument places the table under SelfService rather than the provider's
        // default schema.
        builder.ToTable("EmployerMonthlyReturns", "SelfService");

        builder.HasKey(e => e.Id);

        // The key has no null branch on read because it is required, so every row carries an Id to
        // wrap.
        builder.Property(e => e.Id)
            .HasConversion(v => v.Value, v => new EmployerMonthlyReturnsId(v))
            .HasColumnName("Id")
            .IsRequired();

        // On read, a NULL column gives a null TaxAgentUtin instead of a wrapper around null. By
        // default EF Core does not pass nulls to converters, so a null property is written as NULL
        // without touching Value.
        builder.Property(e => e.TaxAgentUtin)
            .HasConversion(v => v.Value, v => v == null ? null : new TaxAgentUtin(v))
            .HasColumnName("TaxAgentUtin")
            .HasMaxLength(20)
            .IsRequired(false);

        builder.Property(e => e.TaxAgentReferenceNumber)
            .HasConversion(v => v.Value, v => v == null ? null : new TaxAgentReferenceNumber(v))
            .HasColumnName("TaxAgentReferenceNumber")
            .HasMaxLength(50)
            .IsRequired(false);

        builder.Property(e => e.TaxAgentName)
            .HasColumnName("TaxAgentName")
            .HasMaxLength(500)
            .IsRequired(false);

        // The same nullable wrapper pattern repeats for InstitutionId, MonthId and PeriodId, each
        // stored as its Value.
        builder.Property(e => e.InstitutionId)
            .HasConversion(v => v.Value, v => v == null ? null : new InstitutionId(v))
            .HasColumnName("InstitutionId")
            .IsRequired(false);

        builder.Property(e => e.TaxYear)
            .HasColumnName("TaxYear")
            .IsRequired(false);

        builder.Property(e => e.PeriodValue)
            .HasColumnName("PeriodValue")
            .HasMaxLength(10)
            .IsRequired(false);

        builder.Property(e => e.MonthId)
            .HasConversion(v => v.Value, v => v == null ? null : new MonthId(v))
            .HasColumnName("MonthId")
            .IsRequired(false);

        builder.Property(e => e.PeriodId)
            .HasConversion(v => v.Value, v => v == null ? null : new PeriodId(v))
            .HasColumnName("PeriodId")
            .IsRequired(false);

        builder.Property(e => e.UploadMode)
            .HasColumnName("UploadMode")
            .HasMaxLength(50)
            .IsRequired(false);

        builder.Property(e => e.ReturnFilePath)
            .HasColumnName("ReturnFilePath")
            .HasMaxLength(1000)
            .IsRequired(false);

        builder.Property(e => e.ReturnFileName)
            .HasColumnName("ReturnFileName")
            .HasMaxLength(500)
            .IsRequired(false);

        // decimal(18,2) keeps 16 digits before the point and 2 after. This is the only money
        // column marked required; TotalIncome and TaxComputed below may be NULL.
        builder.Property(e => e.TotalTaxDeducted)
            .HasColumnName("TotalTaxDeducted")
            .HasColumnType("decimal(18,2)")
            .IsRequired();

        builder.Property(e => e.ReturnType)
            .HasColumnName("ReturnType")
            .IsRequired(false);

        builder.Property(e => e.BatchId)
            .HasColumnName("BatchId")
            .HasMaxLength(100)
            .IsRequired(false);

        builder.Property(e => e.CreatedBy)
            .HasColumnName("CreatedBy")
            .HasMaxLength(100)
            .IsRequired(false);

        // The explicit datetime column type overrides whatever type the provider would choose by
        // default for date values.
        builder.Property(e => e.CreatedOn)
            .HasColumnName("CreatedOn")
            .HasColumnType("datetime")
            .IsRequired(false);

        // IsDeleted must always have a value, while DeletedBy and DeletedDate stay nullable so
        // rows that were never deleted leave them empty.
        builder.Property(e => e.IsDeleted)
            .HasColumnName("IsDeleted")
            .IsRequired();

        builder.Property(e => e.DeletedBy)
            .HasColumnName("DeletedBy")
            .HasMaxLength(100)
            .IsRequired(false);

        builder.Property(e => e.DeletedDate)
            .HasColumnName("DeletedDate")
            .HasColumnType("datetime")
            .IsRequired(false);

        builder.Property(e => e.WorkedOn)
            .HasColumnName("WorkedOn")
            .IsRequired(false);

        builder.Property(e => e.IsDirectFiling)
            .HasColumnName("IsDirectFiling")
            .IsRequired();

        builder.Property(e => e.ContactMail)
            .HasColumnName("ContactMail")
            .HasMaxLength(256)
            .IsRequired(false);

        // Unlike PeriodId, this column has no converter, so the property is stored exactly as
        // declared on the entity.
        builder.Property(e => e.FiscalPeriodPeriodId)
            .HasColumnName("FiscalPeriodPeriodId")
            .IsRequired(false);

        builder.Property(e => e.ClassOfEmployee)
            .HasColumnName("ClassOfEmployee")
            .HasMaxLength(100)
            .IsRequired(false);

        builder.Property(e => e.TotalIncome)
            .HasColumnName("TotalIncome")
            .HasColumnType("decimal(18,2)")
            .IsRequired(false);

        builder.Property(e => e.TaxComputed)
            .HasColumnName("TaxComputed")
            .HasColumnType("decimal(18,2)")
            .IsRequired(false);
    }
}
