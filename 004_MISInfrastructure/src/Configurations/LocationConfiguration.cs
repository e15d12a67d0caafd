/*
 * Maps the Location entity to a table keyed by its Code. It stores the id, code and name value
 * objects as their inner values and caps code and name at 40 characters. The database fills
 * CreatedDate when it is missing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using MIS.Domain.Agency;

namespace MIS.Infrastructure.Configurations;

internal sealed class LocationConfiguration : IEntityTypeConfiguration<Location>
{
    public void Configure(EntityTypeBuilder<Location> builder)
    {
        // nameof ties the table name to the class name, so renaming the class renames the table.
        builder.ToTable(nameof(Location));

        // Entity Identity - Primary Key
        builder.HasKey(e => e.Code);

        // Strongly-typed ID conversion
        builder.Property(e => e.Id)
            .HasConversion(lid => lid.Value, value => new LocationId(value));

        // Property configurations - Internal types (value objects)
        builder.Property(e => e.Code)
            .HasConversion(lc => lc.Value, value => new LocationCode(value))
            .HasMaxLength(40)
            .IsRequired();

        builder.Property(e => e.Name)
            .HasConversion(ln => ln.Value, value => new LocationName(value))
            .HasMaxLength(40)
            .IsRequired();

        builder.Property(e => e.IsActive)
            .IsRequired();

        // Audit field configurations
        builder.Property(e => e.CreatedBy)
            .HasMaxLength(1000);

        // EF Core leaves the column out of an insert when CreatedDate still holds its default
        // value, so the SQL Server GETDATE() call supplies it.
        builder.Property(e => e.CreatedDate)
            .HasDefaultValueSql("GETDATE()");
    }
}
