/*
 * Maps the cached tax certificate entity to the Cache.TaxCertificateCache table with Entity
 * Framework Core. It fixes column names, the key conversion, text lengths, required columns and
 * one year that the database computes. Each builder call in Configure shapes one column, and any
 * facet not set here follows Entity Framework conventions.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.CacheDBStrategy.TaxCertificate;

namespace MIS.Infrastructure.Configurations.CacheStrategy;

internal sealed class TaxCertificateCacheConfiguration : IEntityTypeConfiguration<TaxCertificateCache>
{
    public void Configure(EntityTypeBuilder<TaxCertificateCache> builder)
    {
        builder.ToTable("TaxCertificateCache", "Cache");

        builder.HasKey(e => e.Id);

        // The strongly typed key is stored as its raw Value in a column named TccNo, capped at 40
        // characters, and rebuilt with its constructor on read.
        builder.Property(e => e.Id)
               .HasColumnName("TccNo")
               .HasConversion(v => v.Value, v => new(v))
               .HasMaxLength(40);

        builder.Property(e => e.TccId)
               .HasColumnName("TccId")
               .IsRequired();

        builder.Property(e => e.PayerType)
               .HasColumnName("PayerType");

        // MerchantId and the other IsRequired columns reject NULL, even where the property type
        // could hold one.
        builder.Property(e => e.MerchantId)
               .IsRequired();

        builder.Property(e => e.TaxPayerReferenceNumber)
               .HasMaxLength(40)
               .IsRequired();

        builder.Property(e => e.PeriodID)
               .IsRequired();

        builder.Property(e => e.TaxYear)
               .IsRequired();

        // The database computes AssessmentYear from TaxYear, so a TaxYear of 2024 reads back as
        // 2023; Entity Framework treats the column as store-generated and does not write it.
        builder.Property(e => e.AssessmentYear)
               .HasComputedColumnSql("[TaxYear] - 1");

        builder.Property(e => e.Utin)
               .HasMaxLength(40)
               .IsRequired();

        builder.Property(e => e.CourtesyTitle)
               .HasMaxLength(40);

        builder.Property(e => e.Lastname)
               .HasMaxLength(100)
               .IsRequired();

        builder.Property(e => e.Firstname)
               .HasMaxLength(100)
               .IsRequired();

        builder.Property(e => e.Othernames)
               .HasMaxLength(500);

        builder.Property(e => e.Address)
               .HasMaxLength(500)
               .IsRequired();

        builder.Property(e => e.BusinessName)
               .HasMaxLength(500)
               .IsRequired();

        builder.Property(e => e.RevenueOfficeId)
               .IsRequired();

        builder.Property(e => e.ProcessingStation)
               .HasMaxLength(100)
               .IsRequired();

        builder.Property(e => e.IncomeSource)
               .HasMaxLength(500);

        builder.Property(e => e.IssuedDate)
               .IsRequired();

        builder.Property(e => e.ExpiryDate)
               .IsRequired();

        builder.Property(e => e.CreatedBy)
               .HasMaxLength(100)
               .IsRequired();

        builder.Property(e => e.CreatedDate)
               .IsRequired();

        // IsApproved gets no facets, so its nullability follows the property's CLR type.
        builder.Property(e => e.IsApproved);

        builder.Property(e => e.IsDeleted)
               .IsRequired();
    }
}
