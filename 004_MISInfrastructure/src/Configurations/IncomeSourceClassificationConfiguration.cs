/*
 * Maps the IncomeSourceClassification entity onto a table of the same name in the Assessment
 * schema. The key is the plain IncomeSourceClassifyId property, with no value converter. It has a
 * required name of up to 500 characters, a required IsActive flag with a database default, and two
 * optional text columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.TaxCertificates.IncomeSourceClassification;

namespace MIS.Infrastructure.Configurations
{
    internal sealed class IncomeSourceClassificationConfiguration : IEntityTypeConfiguration<IncomeSourceClassification>
    {
        public void Configure(EntityTypeBuilder<IncomeSourceClassification> builder)
        {
            //properties
            builder.ToTable("IncomeSourceClassification", "Assessment");
            builder.HasKey(e => e.IncomeSourceClassifyId);
            builder.Property(e => e.IncomeSourceClassifyId)
                   .HasColumnName("IncomeSourceClassifyId")
                   .IsRequired();
            builder.Property(e => e.IncomeSourceClassifyName)
                   .HasColumnName("IncomeSourceClassifyName")
                   .HasMaxLength(500)
                   .IsRequired();
            // HasDefaultValue(false) gives the column a database default. EF Core omits a CLR
            // false on insert and lets the database fill it in, and the result is false either
            // way.
            builder.Property(e => e.IsActive)
                   .HasColumnName("IsActive")
                   .HasDefaultValue(false)
                   .IsRequired();
            // The definition and custom receipt number may be NULL and are capped at 500
            // characters.
            builder.Property(e => e.IncomeSourceDefinition)
                   .HasColumnName("IncomeSourceDefinition")
                   .HasMaxLength(500)
                   .IsRequired(false);
            builder.Property(e => e.CustomReceiptNo)
                   .HasColumnName("CustomReceiptNo")
                   .HasMaxLength(500)
                   .IsRequired(false);
        }
    }
}
