namespace MIS.Domain.Collections.Collection;

/// <summary>
/// CollectionChannels of the collection provider; no caller goes through this interface yet.
/// </summary>
public interface ICollectionChannelRepository
{
}
