/*
 * Maps Notification onto the Notifications table, converting the strongly typed NotificationId to
 * its underlying value and naming each column after its property. Sender details, recipient name
 * and email, ParentId and DeletedBy are optional. Subject, body, creation time and the delivered,
 * deleted and read flags are required.
 */
using MIS.Domain.Notifications;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
namespace MIS.Infrastructure.Configurations;
internal class NotificationConfiguration : IEntityTypeConfiguration<Notification>
{
    public void Configure(EntityTypeBuilder<Notification> builder)
    {
        builder.ToTable("Notifications");

        // ***************************
        // This is the PK for the table
        // ***************************
        builder.HasKey(n => n.Id);

        // ***************************
        // This is the strongly typed Id for the entity
        // ***************************
        builder.Property(n => n.Id)
            .HasConversion(n => n.Value,
            value => new NotificationId(value));

        // ***************************
        // This defines attributes that map to columns in the table
        // ***************************

        builder.Property(n => n.FromUserId)
            .HasColumnName("FromUserId")
            .IsRequired(false);

        // IsRequired(false) lets the column hold null, so a notification can be saved without a
        // known sender.
        builder.Property(n => n.FromDisplayName)
            .HasColumnName("FromDisplayName")
            .IsRequired(false);

        builder.Property(n => n.FromEmail)
            .HasColumnName("FromEmail")
            .IsRequired(false);

        // ToUserId, DeliveredOn, DeletedOn and SendOn state no requirement, so whether their
        // columns accept null follows the nullability of the property types.
        builder.Property(n => n.ToUserId)
            .HasColumnName("ToUserId");

        builder.Property(n => n.ToDisplayName)
            .HasColumnName("ToDisplayName")
            .IsRequired(false);

        builder.Property(n => n.ToEmail)
            .HasColumnName("ToEmail")
            .IsRequired(false);

        builder.Property(n => n.ParentId)
            .HasColumnName("ParentId")
            .IsRequired(false);

        builder.Property(n => n.Subject)
           .HasColumnName("Subject")
           .IsRequired();

        builder.Property(n => n.Body)
            .HasColumnName("Body")
            .IsRequired();

        builder.Property(n => n.CreatedOn)
            .HasColumnName("CreatedOn")
            .IsRequired();

        builder.Property(n => n.IsDelivered)
            .HasColumnName("IsDelivered")
            .IsRequired();

        builder.Property(n => n.DeliveredOn)
            .HasColumnName("DeliveredOn");
        builder.Property(n => n.DeletedBy)
               .HasColumnName("DeletedBy")
               .IsRequired(false);
        builder.Property(n => n.DeletedOn)
            .HasColumnName("DeletedOn");

        // IsDeleted, IsRead and IsDelivered are required flags, so each row always records whether
        // it is deleted, read or delivered. The matching timestamps can be null, depending on
        // their types.
        builder.Property(n => n.IsDeleted)
            .HasColumnName("IsDeleted")
            .IsRequired();

        builder.Property(n => n.SendOn)
            .HasColumnName("SendOn");

        builder.Property(n => n.IsRead)
            .HasColumnName("IsRead")
            .IsRequired();




    }
}
