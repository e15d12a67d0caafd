namespace MIS.Domain.Collections.Collection;

/// <summary>
/// CollectionChannels of the collection provider.
/// </summary>
public interface ICollectionChannelRepository
{
}
