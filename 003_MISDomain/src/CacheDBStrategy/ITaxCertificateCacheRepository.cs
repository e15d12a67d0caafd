namespace MIS.Domain.CacheDBStrategy;

/// <summary>
/// The Cache.* table behind TaxCertificateCacheRepository; no caller goes through this interface yet.
/// </summary>
public interface ITaxCertificateCacheRepository
{
}
