using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetSummaryDataAsync;

/// <summary>
/// Both dates are required by the validator; the handler adds the user's agency codes.
/// </summary>
public sealed record GetSummaryDataQuery(DateTime? DateFrom, DateTime? DateTo) : IQuery<SummaryData>;
