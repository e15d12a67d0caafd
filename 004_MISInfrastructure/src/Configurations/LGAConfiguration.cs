/*
 * Maps the LGA entity onto the LGA table in the Setting schema. Its id, code and name are value
 * objects converted to and from raw column values. StateId is a plain required column, and no
 * relationship is configured for it here.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using MIS.Domain.PayerRegistration.LGA;

namespace MIS.Infrastructure.Configurations
{
    internal sealed class LGAConfiguration : IEntityTypeConfiguration<LGA>
    {
        public void Configure(EntityTypeBuilder<LGA> builder)
        {
            builder.HasKey(lga => lga.Id);

            // The key is stored as LgaId and generated by the database on insert. It is rebuilt as
            // an LgaId when read.
            builder.Property(lga => lga.Id)
                .HasConversion(
                    id => id.Value,
                    value => new LgaId(value))
               .HasColumnName("LgaId")
               .IsRequired()
               .ValueGeneratedOnAdd();

            // With no explicit column name, the code is stored under the property name. It is
            // required and limited to 20 characters.
            builder.Property(lga => lga.LgaCode)
                .HasConversion(
                    lgaCode => lgaCode.Value,
                    value => new LgaCode(value))
                .HasMaxLength(20)
                .IsRequired();

            // The name is unwrapped to its Value, required, and capped at 200 characters.
            builder.Property(lga => lga.LgaName)
                .HasConversion(
                    lgaName => lgaName.Value,
                    value => new LgaName(value))
                .HasMaxLength(200)
                .HasColumnName("LgaName")
                .IsRequired();

            // StateId is mapped only as a required scalar column.
            builder.Property(lga => lga.StateId)
                .HasColumnName("StateId")
                .IsRequired();
            builder.ToTable("LGA", "Setting");
        }
    }
}
