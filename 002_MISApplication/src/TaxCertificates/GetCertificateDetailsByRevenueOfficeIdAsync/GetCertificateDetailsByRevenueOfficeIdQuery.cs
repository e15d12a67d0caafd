/*
 * Defines an immutable query message whose result is a sequence of TaxCertificateDTO items.
 */
using System;
using System.Collections.Generic;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByRevenueOfficeIdAsync;

/// <summary>
/// Both date bounds are nullable, so a caller may pass null for either one.
/// </summary>
public sealed record GetCertificateDetailsByRevenueOfficeIdQuery(long Id,DateTime? DateFrom, DateTime? DateTo) : IQuery<IEnumerable<TaxCertificateDTO>>;
