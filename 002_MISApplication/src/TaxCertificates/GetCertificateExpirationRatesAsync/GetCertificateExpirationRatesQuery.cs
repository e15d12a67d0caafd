/*
 * Defines an immutable query message, carrying two nullable date bounds, whose single result is an
 * ExpirationRatesData value.
 */
using System;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Application.TaxCertificates.GetCertificateExpirationRatesAsync;

public sealed record GetCertificateExpirationRatesQuery(DateTime? DateFrom,DateTime? DateTo) : IQuery<ExpirationRatesData>;
