/*
 * Packages an optional date range, as nullable start and end values, into a query message whose
 * result is a CategoriesData value.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateCategoriesByPayerTypeAsync;

public sealed record GetCertificateCategoriesByPayerTypeQuery(DateTime? DateFrom, DateTime? DateTo) : IQuery<CategoriesData>;
