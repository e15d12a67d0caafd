/*
 * Maps Permission to the Permissions table, with its PermissionId stored as the wrapped value.
 */
using MIS.Domain.Users;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System.Runtime;
namespace MIS.Infrastructure.Configurations;
internal sealed class PermissionConfiguration : IEntityTypeConfiguration<Permission>
{
    public void Configure(EntityTypeBuilder<Permission> builder)
    {
        builder.ToTable("Permissions");
        builder.HasKey(permission => permission.Id);

        builder.Property(permission => permission.Id)
            .HasConversion(permission => permission.Value, value => new PermissionId(value));

        // HasData adds the UsersRead permission to migrations as seed data. Its Id must already be
        // set, because seeded rows are matched by key.
        builder.HasData(
            Permission.UsersRead
            );
    }
}
