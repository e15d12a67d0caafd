/*
 * Carries an optional date range to request certificate data, answered with a sequence of
 * CertificateData items.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificatesByDateRangeAsync;
public sealed record GetCertificatesByDateRangeQuery(
    DateTime? DateFrom,
    DateTime? DateTo
) : IQuery<IEnumerable<CertificateData>>;
