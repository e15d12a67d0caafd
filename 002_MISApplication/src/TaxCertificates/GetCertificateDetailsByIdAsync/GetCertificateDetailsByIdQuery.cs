/*
 * Packages a certificate identifier string into a query message answered with a single
 * TaxCertificateDTO.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByIdAsync;

public sealed record GetCertificateDetailsByIdQuery(string Id) : IQuery<TaxCertificateDTO>;
