/*
 * Maps PaymentMethod to the PaymentMethod table in the Collection schema, keyed by a
 * PaymentMethodCode stored under that column name.
 */
using MIS.Domain.Collections.Collection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace MIS.Infrastructure.Configurations;
internal sealed class PaymentMethodConfiguration : IEntityTypeConfiguration<PaymentMethod>
{
    public void Configure(EntityTypeBuilder<PaymentMethod> builder)
    {
        builder.HasKey(pm => pm.Id);

        // The converter writes the code's Value and wraps values read back into PaymentMethodCode,
        // so the column holds only the underlying value.
        builder
            .Property(pm => pm.Id)
            .HasConversion(id => id.Value, value => new PaymentMethodCode(value))
            .HasColumnName("PaymentMethodCode")
            .IsRequired();


        builder
            .Property(pm => pm.PaymentMethodName)
            .IsRequired()
            .HasMaxLength(100);

        builder.ToTable("PaymentMethod", "Collection");
    }
}
