/*
 * Maps the Merchant entity onto the Merchant table. The id, code and name value objects are each
 * stored as their wrapped Value and rebuilt through their constructors on read. Every other
 * property gets a length cap or a column type.
 */
using MIS.Domain.Merchant;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace MIS.Infrastructure.Configurations;
internal sealed class MerchantConfiguration : IEntityTypeConfiguration<Merchant>
{
    public void Configure(EntityTypeBuilder<Merchant> builder)
    {
        builder.ToTable("Merchant");

        builder.HasKey(e => e.Id);

        builder.Property(e => e.Id)
            .HasConversion(
                mid => mid.Value,
                value => new MerchantId(value));


        // Code and Name are required, so a missing value is refused on save; Code is capped at 40
        // characters.
        builder.Property(e => e.Code)
               .HasConversion(mc => mc.Value, value => new MerchantCode(value))
               .HasMaxLength(40)
               .IsRequired();


        builder.Property(e => e.Name)
            .HasConversion(mn => mn.Value,value => new MerchantName(value))
            .HasMaxLength(1000)
            .IsRequired();

        builder.Property(e => e.URL)
               .HasMaxLength(255)
               .IsRequired();

        builder.Property(e => e.Footer)
               .HasMaxLength(255)
               .IsRequired();

        builder.Property(e => e.Site)
               .HasMaxLength(255);

        builder.Property(e => e.Email)
               .HasMaxLength(255);

        builder.Property(e => e.Phone)
               .HasMaxLength(40);

        builder.Property(e => e.Phone2)
               .HasMaxLength(40);

        // These three use non-Unicode varchar(max), so they have no length cap.
        builder.Property(e => e.Address)
               .HasColumnType("varchar(max)");

        builder.Property(e => e.Logo)
               .HasColumnType("varchar(max)");

        builder.Property(e => e.LogoImg)
               .HasColumnType("varchar(max)");
    }
}
