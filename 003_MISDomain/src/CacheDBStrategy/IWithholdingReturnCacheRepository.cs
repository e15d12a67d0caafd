namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind WithholdingReturnCacheRepository.
/// </summary>
public interface IWithholdingReturnCacheRepository
{
}
