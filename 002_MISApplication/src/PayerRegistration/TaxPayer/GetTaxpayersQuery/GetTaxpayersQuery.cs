/*
 * Carries required start and end dates and answers with a list of TopTaxpayerDto.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.PayerRegistration.TaxPayer.GetTaxpayersQuery;

public sealed record GetTaxpayersQuery(DateTime StartDate, DateTime EndDate) : IQuery<List<TopTaxpayerDto>>;
