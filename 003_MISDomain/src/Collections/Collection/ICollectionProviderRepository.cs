namespace MIS.Domain.Collections.Collection;

/// <summary>
/// CollectionProviders of the collection provider; no caller goes through this interface yet.
/// </summary>
public interface ICollectionProviderRepository
{
}
