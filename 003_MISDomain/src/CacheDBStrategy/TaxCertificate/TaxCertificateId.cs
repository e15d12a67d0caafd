/*
 * Wraps a string key in a record, so ids holding equal strings compare equal.
 */
namespace MIS.Domain.CacheDBStrategy.TaxCertificate
{
    public sealed record TaxCertificateId(string Value);
}
