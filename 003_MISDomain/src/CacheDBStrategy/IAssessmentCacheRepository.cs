namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind AssessmentCacheRepository.
/// </summary>
public interface IAssessmentCacheRepository
{
}
