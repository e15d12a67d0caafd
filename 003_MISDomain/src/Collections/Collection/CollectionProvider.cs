/*
 * Names one collection provider, keyed by ColProviderCode; the name is settable only internally.
 */
namespace MIS.Domain.Collections.Collection;

using MIS.Domain.Abstractions;

public class CollectionProvider : Entity<ColProviderCode>
{
    public string ProviderName { get; private set; } = null!;

    public CollectionProvider(ColProviderCode id, string providerName) : base(id)
    {
        ProviderName = providerName;
    }
}
