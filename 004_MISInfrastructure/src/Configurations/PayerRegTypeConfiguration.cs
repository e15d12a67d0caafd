/*
 * Maps PayerRegType to the RegType table in the Setting schema. The RegTypeCode key is stored
 * under a column of that name, and the description, type and name columns are optional with fixed
 * length caps.
 */
using MIS.Domain.PayerRegistration.PayerType;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace MIS.Infrastructure.Configurations;
internal sealed class PayerRegTypeConfiguration : IEntityTypeConfiguration<PayerRegType>
{
    public void Configure(EntityTypeBuilder<PayerRegType> builder)
    {
        builder.HasKey(regType => regType.Id);

        // ValueGeneratedNever means the database never creates the code. Each new row must carry
        // its code from the caller, and two rows with the same code clash on the key.
        builder.Property(regType => regType.Id)
            .HasConversion(id => id.Value, value => new RegTypeCode(value))
            .HasColumnName("RegTypeCode")
            .IsRequired()
            .ValueGeneratedNever();

        builder.Property(regType => regType.Description)
               .HasColumnName("Description")
               .HasMaxLength(400)
               .IsRequired(false);

        builder.Property(regType => regType.RegType)
               .HasColumnName("RegType")
               .HasMaxLength(5)
               .IsRequired(false);

        builder.Property(regType => regType.RegName)
               .HasColumnName("RegName")
               .HasMaxLength(200)
               .IsRequired(false);
        builder.ToTable("RegType", "Setting");
    }
}
