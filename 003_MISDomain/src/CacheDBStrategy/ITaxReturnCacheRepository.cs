namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind TaxReturnCacheRepository.
/// </summary>
public interface ITaxReturnCacheRepository
{
}
