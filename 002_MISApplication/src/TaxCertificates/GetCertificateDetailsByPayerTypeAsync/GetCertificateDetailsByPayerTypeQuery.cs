/*
 * Packages a payer type and optional date bounds into a query returning a TaxCertificateDTO
 * sequence.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByPayerTypeAsync;

public sealed record GetCertificateDetailsByPayerTypeQuery(string PayerType, DateTime? DateFrom, DateTime? DateTo) : IQuery<IEnumerable<TaxCertificateDTO>>;
