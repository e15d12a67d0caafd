namespace MIS.Domain.Collections.Collection;

/// <summary>
/// CollectionProviders of the collection provider.
/// </summary>
public interface ICollectionProviderRepository
{
}
