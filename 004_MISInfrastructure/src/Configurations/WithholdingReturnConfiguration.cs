/*
 * Maps withholding tax returns to the WithholdingReturn table in the SelfService schema for Entity
 * Framework Core. The key is a typed WithholdingReturnsId that the database fills in on insert.
 * Apart from TaxYear, every column is declared optional, with explicit SQL Server types for text,
 * money and dates.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using MIS.Domain.WithholdingReturn;

namespace MIS.Infrastructure.Configurations
{
    internal sealed class WithholdingReturnConfiguration : IEntityTypeConfiguration<WithholdingReturn>
    {
        public void Configure(EntityTypeBuilder<WithholdingReturn> builder)
        {
            builder.HasKey(w => w.Id);
            // ValueGeneratedOnAdd leaves the key for the database to assign on insert; the
            // converter stores its Value in WithholdingReturnsId and wraps it again when reading.
            builder.Property(w => w.Id)
         .HasConversion(id => id.Value, value => new WithholdingReturnsId(value))
         .HasColumnName("WithholdingReturnsId")
         .IsRequired()
         .ValueGeneratedOnAdd();


            // nvarchar(max) puts no length limit on these text columns.
            builder.Property(w => w.NameOfContractor).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.AddressOfBusinessOutfit).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.NatureOfContract).HasColumnType("nvarchar(max)").IsRequired(false);
            // Money columns keep two decimal places and may be NULL.
            builder.Property(w => w.ContractSum).HasColumnType("decimal(18, 2)").IsRequired(false);
            // The percentage is stored as text of up to 100 characters, not as a number, so SQL
            // sorts and compares it as a string.
            builder.Property(w => w.PercentOfTaxWithHeld).HasColumnType("nvarchar(100)").IsRequired(false);
            builder.Property(w => w.AmountWithHeld).HasColumnType("decimal(18, 2)").IsRequired(false);
            builder.Property(w => w.CreatedBy).HasColumnType("nvarchar(max)").IsRequired(false);
            // datetime2(7) keeps the time to within 100 nanoseconds.
            builder.Property(w => w.CreatedOn).HasColumnType("datetime2(7)").IsRequired(false);
            // Optional non-string properties need nullable CLR types, because EF Core will not
            // make a non-nullable value type optional.
            builder.Property(w => w.InstitutionId).IsRequired(false);
            builder.Property(w => w.IsDeleted).IsRequired(false);
            builder.Property(w => w.PeriodId).IsRequired(false);
            builder.Property(w => w.ReturnType).IsRequired(false);
            builder.Property(w => w.TaxAgentReferenceNumber).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.TaxAgentUtin).HasColumnType("nvarchar(max)").IsRequired(false);
            // TaxYear is the only column here, besides the key, that must have a value.
            builder.Property(w => w.TaxYear).IsRequired(true);
            builder.Property(w => w.MonthId).IsRequired(false);
            builder.Property(w => w.MonthsMonthId).IsRequired(false);
            builder.Property(w => w.TypeOfReturn).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.WhtTransReferenceNumber).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.ReturnFileName).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.ReturnFilePath).HasColumnType("nvarchar(max)").IsRequired(false);
            builder.Property(w => w.ExpectedAmountWithHeld).HasColumnType("decimal(18, 2)").IsRequired(false);
            builder.Property(w => w.AmountPaid).HasColumnType("decimal(18, 2)").IsRequired(false);
            builder.Property(w => w.AmountPaidOn).HasColumnType("datetime2(7)").IsRequired(false);
            builder.Property(w => w.WorkedOn).IsRequired(false);


            // Placing this call at the end of Configure has no effect on the mapping, because EF
            // Core reads the whole builder when it builds the model.
            builder.ToTable("WithholdingReturn", "SelfService");
        }
    }
}
