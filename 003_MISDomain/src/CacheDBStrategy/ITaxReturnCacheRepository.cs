namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind TaxReturnCacheRepository; no caller goes through this interface yet.
/// </summary>
public interface ITaxReturnCacheRepository
{
}
