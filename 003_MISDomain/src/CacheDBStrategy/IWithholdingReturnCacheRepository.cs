namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind WithholdingReturnCacheRepository; no caller goes through this interface yet.
/// </summary>
public interface IWithholdingReturnCacheRepository
{
}
