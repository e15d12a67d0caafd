/*
 * Maps the Menu entity to the Menus table as a tree. Each menu can name a parent through ParentId,
 * and that parent's ChildMenus collection holds its children. The id and the MenuOrder, MenuName,
 * IsVisible and Url value objects are stored as their inner values.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using MIS.Domain.Menu;

namespace MIS.Infrastructure.Configurations;

using Menu = MIS.Domain.Menu.Menu;

internal sealed class MenuConfiguration : IEntityTypeConfiguration<Menu>
{
    public void Configure(EntityTypeBuilder<Menu> builder)
    {
        builder.ToTable("Menus");

        // Entity Identity - Primary Key
        builder.HasKey(menu => menu.Id);

        // Strongly-typed ID conversion
        builder.Property(menu => menu.Id)
            .HasConversion(menuId => menuId.Value, value => new MenuId(value))
            .ValueGeneratedOnAdd();

        // Self-referencing parent-child relationship
        builder.HasOne(m => m.ParentMenu)
            .WithMany(m => m.ChildMenus)
            .HasForeignKey(m => m.ParentId);

        // Entity Identity converters
        builder.Property(m => m.Id)
            .HasConversion(v => v.Value, v => new MenuId(v));

        // Property configurations
        builder.Property(m => m.MenuClientID)
            .HasColumnName("MenuClientID");

        // IsRequired(false) makes this column nullable, so a menu can be saved without a parent
        // client id.
        builder.Property(m => m.ParentMenuClientID)
            .IsRequired(false)
            .HasColumnName("ParentMenuClientID");

        // Reading a row calls the MenuOrder constructor with the stored value, and the three
        // conversions below work the same way.
        builder.Property(m => m.MenuOrder)
            .HasConversion(v => v.Value, v => new MenuOrder(v));

        builder.Property(m => m.MenuName)
            .HasConversion(v => v.Value, v => new MenuName(v));

        builder.Property(m => m.IsVisible)
            .HasConversion(v => v.Value, v => new IsVisible(v));

        builder.Property(m => m.Url)
            .HasConversion(v => v.Value, v => new Url(v));
    }
}
