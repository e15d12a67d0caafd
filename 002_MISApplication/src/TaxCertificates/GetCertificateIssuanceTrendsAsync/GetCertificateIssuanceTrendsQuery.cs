/*
 * Carries an optional date range to request certificate issuance trends, answered with a
 * TrendsData result.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateIssuanceTrendsAsync;
public sealed record GetCertificateIssuanceTrendsQuery(
    DateTime? DateFrom,
    DateTime? DateTo
) : IQuery<TrendsData>;
