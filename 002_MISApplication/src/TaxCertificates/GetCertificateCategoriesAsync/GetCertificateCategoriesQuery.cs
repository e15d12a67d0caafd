/*
 * Asks for certificate category data, with optional start and end dates that may each be null.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateCategoriesAsync;
public sealed record GetCertificateCategoriesQuery(
    DateTime? DateFrom,
    DateTime? DateTo) : IQuery<CategoriesData>;
