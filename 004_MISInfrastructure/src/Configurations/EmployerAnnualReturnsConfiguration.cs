/*
 * Maps the employer annual return entity onto the EmployerAnnualReturns table in the SelfService
 * schema for Entity Framework Core. Configure sets the key, a column name and nullability for each
 * property, and size limits or explicit SQL types where given. Identifier value objects are stored
 * as their underlying Value through conversions, so the table holds plain scalars and EF rebuilds
 * the wrapper types when it reads rows. The class holds no state; EF Core runs Configure while it
 * builds the model for a context that applies this configuration.
 */
using MIS.Domain.TaxReturns.EmployerAnnual;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations
{
    /// <summary>
    /// Internal, so it is only visible inside this assembly, where the context's model building can
    /// apply it.
    /// </summary>
    internal sealed class EmployerAnnualReturnsConfiguration : IEntityTypeConfiguration<EmployerAnnualReturns>
    {
        public void Configure(EntityTypeBuilder<EmployerAnnualReturns> builder)
        {
            // The second argument puts the table in the SelfService schema instead of the
            // provider's default schema.
            builder.ToTable("EmployerAnnualReturns", "SelfService");

            // Primary Key
            builder.HasKey(e => e.Id);

            // EmployeeAnnualReturnsId value object - map Value
            builder.Property(e => e.Id)
                .HasConversion(
                    v => v.Value,
                    v => new EmployeeAnnualReturnsId(v))
                .HasColumnName("EmployeeAnnualReturnsId")
                .IsRequired();

            // Primitive string properties
            builder.Property(e => e.Surname).HasColumnName("Surname").HasMaxLength(500).IsRequired(false);
            // HasMaxLength caps the stored text length, and IsRequired(false) makes the column
            // nullable, so a missing other name is saved as NULL rather than rejected.
            builder.Property(e => e.Othernames).HasColumnName("Othernames").HasMaxLength(500).IsRequired(false);
            // StaffId is a plain string with a shorter limit of 100 characters.
            builder.Property(e => e.StaffId).HasColumnName("StaffId").HasMaxLength(100).IsRequired(false);

            // TaxPayerUtin (value object)
            builder.Property(e => e.TaxPayerUtin).HasConversion(
                    v => v == null ? null : v.Value,
                    v => v == null ? null : new TaxPayerUtin(v))
                .HasColumnName("TaxPayerUtin").HasMaxLength(20).IsRequired(false);

            // Other string props
            builder.Property(e => e.Months).HasColumnName("Months").HasMaxLength(100).IsRequired(false);

            // decimal money columns
            builder.Property(e => e.TotalIncome).HasColumnName("TotalIncome").HasColumnType("decimal(18,2)").IsRequired(false);
            // decimal(18,2) gives 18 digits in total with 2 after the point, so up to 16 whole
            // digits; 250000.50 fits, while any third decimal place cannot be kept.
            builder.Property(e => e.BasicSalary).HasColumnName("BasicSalary").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.HousingAllowance).HasColumnName("HousingAllowance").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.TransportAllowance).HasColumnName("TransportAllowance").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.OtherAllowances).HasColumnName("OtherAllowances").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.TaxDeducted).HasColumnName("TaxDeducted").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.TaxRemitted).HasColumnName("TaxRemitted").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.TotalDeductions).HasColumnName("TotalDeductions").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.Reliefs).HasColumnName("Reliefs").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.TaxPayable).HasColumnName("TaxPayable").HasColumnType("decimal(18,2)").IsRequired(false);

            // Value objects for tax/payer/agent identifiers
            builder.Property(e => e.TaxAgentUtin).HasConversion(
                    v => v == null ? null : v.Value,
                    v => v == null ? null : new TaxAgentUtin(v))
                .HasColumnName("TaxAgentUtin").HasMaxLength(20).IsRequired(false);

            // Nullable value-object pattern: a null wrapper is written as NULL, otherwise only its
            // Value string is stored; on read, NULL stays null and any other string, such as
            // "REF001", is wrapped again by calling the constructor.
            builder.Property(e => e.TaxAgentReferenceNumber).HasConversion(
                    v => v == null ? null : v.Value,
                    v => v == null ? null : new TaxAgentReferenceNumber(v))
                .HasColumnName("TaxAgentReferenceNumber").HasMaxLength(50).IsRequired(false);

            // Same pattern with a 50-character limit, matching the agent reference column.
            builder.Property(e => e.TaxPayerReferenceNumber).HasConversion(
                    v => v == null ? null : v.Value,
                    v => v == null ? null : new TaxPayerReferenceNumber(v))
                .HasColumnName("TaxPayerReferenceNumber").HasMaxLength(50).IsRequired(false);

            // PeriodId value object
            builder.Property(e => e.PeriodId).HasConversion(
                    v => v.Value,
                    v => v == null ? null : new PeriodId(v))
                .HasColumnName("PeriodId").IsRequired(false);

            // With no column type given, TaxYear gets the provider's default type for its CLR
            // type, and the column is nullable.
            builder.Property(e => e.TaxYear).HasColumnName("TaxYear").IsRequired(false);
            builder.Property(e => e.BatchId).HasColumnName("BatchId").HasMaxLength(100).IsRequired(false);
            // Setting the column type explicitly overrides the type the provider would otherwise
            // pick for a date-time property.
            builder.Property(e => e.CreatedOn).HasColumnName("CreatedOn").HasColumnType("datetime").IsRequired(false);
            builder.Property(e => e.CreatedBy).HasColumnName("CreatedBy").HasMaxLength(100).IsRequired(false);

            // InstitutionId value object
            builder.Property(e => e.InstitutionId).HasConversion(
                    v => v.Value,
                    v => v == null ? null : new InstitutionId(v))
                .HasColumnName("InstitutionId").IsRequired(false);

            // These flags are nullable, so a row can hold "not set" separately from false.
            builder.Property(e => e.IsTransferedToTaxsmart).HasColumnName("IsTransferedToTaxsmart").IsRequired(false);
            builder.Property(e => e.IsAuthorizedToTaxsmart).HasColumnName("IsAuthorizedToTaxsmart").IsRequired(false);
            // IsDeleted is the one flag in this group marked required, so every saved row must
            // carry a value for it.
            builder.Property(e => e.IsDeleted).HasColumnName("IsDeleted").IsRequired(true);
            builder.Property(e => e.IsApproved).HasColumnName("IsApproved").IsRequired(false);
            builder.Property(e => e.AuthorizedOn).HasColumnName("AuthorizedOn").HasColumnType("datetime").IsRequired(false);
            builder.Property(e => e.AuthorizedBy).HasColumnName("AuthorizedBy").HasMaxLength(100).IsRequired(false);
            builder.Property(e => e.UploadMode).HasColumnName("UploadMode").HasMaxLength(50).IsRequired(false);
            // No length or type is given, so ReturnType uses the provider's default mapping for
            // its CLR type.
            builder.Property(e => e.ReturnType).HasColumnName("ReturnType").IsRequired(false);

            // FiscalPeriodPeriodId value object
            builder.Property(e => e.FiscalPeriodPeriodId).HasConversion(
                    v => v.Value,
                    v => v == null ? null : new FiscalPeriodPeriodId(v))
                .HasColumnName("FiscalPeriodPeriodId").IsRequired(false);

            // These added amounts use the same decimal(18,2) precision as the money columns above,
            // so every money column has the same scale.
            builder.Property(e => e.NHF).HasColumnName("NHF").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.PensionContribution).HasColumnName("PensionContribution").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.ClassOfEmployee).HasColumnName("ClassOfEmployee").HasMaxLength(100).IsRequired(false);
            builder.Property(e => e.BenefitInKind).HasColumnName("BenefitInKind").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.HealthInsurance).HasColumnName("HealthInsurance").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.LifeAssurance).HasColumnName("LifeAssurance").HasColumnType("decimal(18,2)").IsRequired(false);
            builder.Property(e => e.OtherReliefs).HasColumnName("OtherReliefs").HasColumnType("decimal(18,2)").IsRequired(false);
            // WorkedOn is marked required, so every saved row needs a value for it.
            builder.Property(e => e.WorkedOn).HasColumnName("WorkedOn").IsRequired(true);
        }
    }
}
