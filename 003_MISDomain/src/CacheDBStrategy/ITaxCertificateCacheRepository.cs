namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind TaxCertificateCacheRepository.
/// </summary>
public interface ITaxCertificateCacheRepository
{
}
