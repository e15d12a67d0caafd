using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Infrastructure.Configurations;

/// <summary>
/// Each permission row links one menu to a role and a user, all stored as raw key values.
/// </summary>
internal sealed class MenuPermissionConfiguration : IEntityTypeConfiguration<MenuPermission>
{
    public void Configure(EntityTypeBuilder<MenuPermission> builder)
    {
        builder.ToTable("MenuPermissions");

        // Entity Identity
        builder.HasKey(menu => menu.Id);

        // Strongly-typed ID conversion
        builder.Property(mp => mp.Id)
            .ValueGeneratedOnAdd()
            .HasConversion(mpId => mpId.Value, value => new MenuPermissionId(value));

        // Menu relationship
        builder.HasOne(mp => mp.Menu)
            .WithMany(m => m.MenuPermissions)
            .HasForeignKey(mp => mp.MenuID);

        // Role relationship
        builder.HasOne(mp => mp.Role)
            .WithMany()
            .HasForeignKey(mp => mp.RoleID);

        // User relationship: optional, a permission may be for its role only (user_id is nullable in
        // the migrations)
        builder.HasOne(mp => mp.User)
            .WithMany()
            .HasForeignKey(mp => mp.UserID)
            .IsRequired(false);

        // Foreign key conversions
        builder.Property(mp => mp.MenuID)
            .HasConversion(v => v.Value, v => new MenuId(v));

        // Role and user sides have no back collections, so only Menu.MenuPermissions navigates to
        // permissions.
        builder.Property(mp => mp.RoleID)
            .HasConversion(v => v.Value, v => new RoleId(v));

        // Converted key types must match the converted principal keys, or the relationships cannot
        // bind.
        builder.Property(mp => mp.UserID)
            .HasConversion(v => v.Value, v => new UserId(v));
    }
}
