/*
 * Names one collection channel, keyed by ChannelCode; the name can only change inside the class.
 */
namespace MIS.Domain.Collections.Collection;
using MIS.Domain.Abstractions;
using MIS.Domain.PayerRegistration.Taxpayer;

public class CollectionChannel : Entity<ChannelCode>
{ 
    public string ChannelName { get; private set; } = null!;

    public CollectionChannel(ChannelCode id, string channelName) : base(id)
    {
        ChannelName = channelName;
    }
}
