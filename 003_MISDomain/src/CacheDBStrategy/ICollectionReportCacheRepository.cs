namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind CollectionReportCacheRepository; no caller goes through this interface yet.
/// </summary>
public interface ICollectionReportCacheRepository
{
}
