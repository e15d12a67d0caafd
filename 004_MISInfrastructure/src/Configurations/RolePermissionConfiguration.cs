/*
 * Maps the RolePermission entity to the RolePermissions table, keyed by its role and permission
 * ids, each stored as its Value and rebuilt as a typed id on read.
 */
using MIS.Domain.Users;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations;

internal sealed class RolePermissionConfiguration : IEntityTypeConfiguration<RolePermission>
{
    public void Configure(EntityTypeBuilder<RolePermission> builder)
    {
        builder.ToTable("RolePermissions");

        // The two-column key allows each role and permission pair only once.
        builder.HasKey(rolePermission => new 
        { 
            RoleId = rolePermission.RoleId, 
            PermissionId= rolePermission.PermissionId
        });

        builder.Property(rolePermission => rolePermission.RoleId)
            .HasConversion(rolePermission => rolePermission.Value, value => new RoleId(value));

        builder.Property(r => r.PermissionId)
            .HasConversion(r => r.Value, value => new PermissionId(value));
    }
}
