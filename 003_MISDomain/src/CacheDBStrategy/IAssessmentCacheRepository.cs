namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind AssessmentCacheRepository; no caller goes through this interface yet.
/// </summary>
public interface IAssessmentCacheRepository
{
}
