/*
 * Maps OutboxMessage to the outbox_messages table keyed by Id. Content is Unicode nvarchar(max)
 * with no length cap, so message content of any length fits.
 */
using MIS.Infrastructure.Outbox;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace MIS.Infrastructure.Configurations;
internal sealed class OutboxMessageConfiguration : IEntityTypeConfiguration<OutboxMessage>
{
    public void Configure(EntityTypeBuilder<OutboxMessage> builder)
    {
        builder.ToTable("outbox_messages");
        builder.HasKey(outboxMessage => outboxMessage.Id);
        builder.Property(outboxMessage => outboxMessage.Content).HasColumnType("nvarchar(max)");
    }
}
