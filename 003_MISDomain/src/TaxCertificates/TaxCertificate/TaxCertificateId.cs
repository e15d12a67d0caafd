/*
 * Wraps a string identifier in a sealed record, so equality compares its Value.
 */
namespace MIS.Domain.TaxCertificates.TaxCertificate
{
	public sealed record TaxCertificateId(string Value);
}
