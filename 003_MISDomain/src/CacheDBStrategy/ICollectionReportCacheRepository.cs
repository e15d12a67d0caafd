namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind CollectionReportCacheRepository.
/// </summary>
public interface ICollectionReportCacheRepository
{
}
