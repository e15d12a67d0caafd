/*
 * Maps the employer annual returns entity onto the EmployerReturns table in the SelfService schema
 * through EF Core's fluent configuration, which takes effect when this configuration is applied to
 * the model builder. Each property gets an explicit column name, a nullability rule and, for
 * strings, decimals and dates, a length or SQL type. The strongly typed Id is turned into its raw
 * value for storage and rebuilt on read. HeaderKeyValue is a separate plain key/value class that
 * nothing in this file maps.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations
{
    /// <summary>
    /// Internal and sealed, so it only configures the model inside this assembly.
    /// </summary>
    internal sealed class EmployerReturnsConfiguration : IEntityTypeConfiguration<Domain.TaxReturns.EmployerAnnual.EmployerReturns>
    {
        public void Configure(EntityTypeBuilder<Domain.TaxReturns.EmployerAnnual.EmployerReturns> builder)
        {
            //properties
            builder.ToTable("EmployerReturns", "SelfService");
            // The primary key is the wrapper-typed Id, stored in a column named EmployerReturnsId
            // rather than Id.
            builder.HasKey(e => e.Id);
            // The converter writes id.Value to the column and wraps the read value in an
            // EmployeeReturnId, so queries and keys compare on the underlying value.
            builder.Property(e => e.Id)
                        .HasConversion(
                            id => id.Value,
                            value => new Domain.TaxReturns.EmployerAnnual.EmployeeReturnId(value))
                        .HasColumnName("EmployerReturnsId")
                        .IsRequired();
            // A max length of 4000 gives a bounded string column (nvarchar(4000) on SQL Server)
            // instead of an unbounded one, and IsRequired(false) lets it hold NULL.
            builder.Property(e => e.TaxAgentUtin)
                   .HasColumnName("TaxAgentUtin")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            builder.Property(e => e.TaxAgentName)
                   .HasColumnName("TaxAgentName")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            builder.Property(e => e.ReturnFilePath)
                   .HasColumnName("ReturnFilePath")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            builder.Property(e => e.ReturnFileName)
                   .HasColumnName("ReturnFileName")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            // The column names Createdby and Deletedby use a lowercase b, so the explicit
            // HasColumnName keeps them apart from the property names.
            builder.Property(e => e.CreatedBy)
                   .HasColumnName("Createdby")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            // EF Core only allows IsRequired(false) on a value-type property that is nullable, so
            // this flag, like the nullable ids and TaxYear below, is mapped as optional.
            builder.Property(e => e.IsDeleted)
                   .HasColumnName("IsDeleted")
                   .IsRequired(false);
            builder.Property(e => e.DeletedBy)
                   .HasColumnName("Deletedby")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            // WorkedOn and IsDirectFiling are NOT NULL, so every saved row needs a value for both.
            builder.Property(e => e.WorkedOn)
                   .HasColumnName("WorkedOn")
                   .IsRequired();
            builder.Property(e => e.IsDirectFiling)
                   .HasColumnName("IsDirectFiling")
                   .IsRequired();
            builder.Property(e => e.ContactMail)
                   .HasColumnName("ContactMail")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            builder.Property(e => e.BatchId)
                   .HasColumnName("BatchId")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            // datetime2 keeps a wider date range and finer precision than the older datetime type.
            builder.Property(e => e.CreatedOn)
                   .HasColumnName("CreatedOn")
                   .HasColumnType("datetime2")
                   .IsRequired(false);
            builder.Property(e => e.DeletedOn)
                   .HasColumnName("DeletedOn")
                   .HasColumnType("datetime2")
                   .IsRequired(false);
            builder.Property(e => e.FiscalPeriodPeriodId)
                   .HasColumnName("FiscalPeriodPeriodId")
                   .IsRequired(false);
            builder.Property(e => e.InstitutionId)
                   .HasColumnName("InstitutionId")
                   .IsRequired(false);
            builder.Property(e => e.PeriodId)
                   .HasColumnName("PeriodId")
                   .IsRequired(false);
            builder.Property(e => e.ReturnType)
                   .HasColumnName("ReturnType")
                   .IsRequired(false);
            builder.Property(e => e.TaxAgentReferenceNumber)
                   .HasColumnName("TaxAgentReferenceNumber")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            builder.Property(e => e.TaxYear)
                   .HasColumnName("TaxYear")
                   .IsRequired(false);
            // decimal(18,2) keeps two fractional digits, so an amount of 1234.567 is stored as
            // 1234.57. This total is required.
            builder.Property(e => e.TotalAmount)
                   .HasColumnName("TotalAmount")
                   .HasColumnType("decimal(18,2)")
                   .IsRequired();
            builder.Property(e => e.UploadMode)
                   .HasColumnName("UploadMode")
                   .HasMaxLength(4000)
                   .IsRequired(false);
            // The address and greeting fields have much shorter limits than the 4000-character
            // columns above.
            builder.Property(e => e.CourtesyTitle)
                   .HasColumnName("CourtesyTitle")
                   .HasMaxLength(200)
                   .IsRequired(false);
            builder.Property(e => e.HouseNumber)
                   .HasColumnName("HouseNumber")
                   .HasMaxLength(200)
                   .IsRequired(false);
            builder.Property(e => e.Area)
                   .HasColumnName("Area")
                   .HasMaxLength(200)
                   .IsRequired(false);
            builder.Property(e => e.City)
                   .HasColumnName("City")
                   .HasMaxLength(200)
                   .IsRequired(false);
            builder.Property(e => e.Salutation)
                   .HasColumnName("Salutation")
                   .HasMaxLength(100)
                   .IsRequired(false);
            builder.Property(e => e.IsReviewLetterPrinted)
                   .HasColumnName("IsReviewLetterPrinted")
                   .IsRequired(false);
            builder.Property(e => e.IsReviewed)
                   .HasColumnName("IsReviewed")
                   .IsRequired(false);
            // Same precision as TotalAmount, but nullable, so a return can exist before any paid
            // amount is recorded.
            builder.Property(e => e.VerifiedAmountPaid)
                   .HasColumnName("VerifiedAmountPaid")
                   .HasColumnType("decimal(18,2)")
                   .IsRequired(false);
            builder.Property(e => e.VerifiedAmountPaidCreatedBy)
                   .HasColumnName("VerifiedAmountPaidCreatedBy")
                   .HasMaxLength(300)
                   .IsRequired(false);
            // PaymentCode is limited to 50 characters.
            builder.Property(e => e.PaymentCode)
                   .HasColumnName("PaymentCode")
                   .HasMaxLength(50)
                   .IsRequired(false);
        }
    }
    
    /// <summary>
    /// A string key/value pair. The default! initialisers only silence nullable warnings, so both
    /// properties stay null until they are set.
    /// </summary>
    public class HeaderKeyValue
    {
        public string KeyName { get; set; } = default!;
        public string KeyValue { get; set;} = default!;
    }
}
