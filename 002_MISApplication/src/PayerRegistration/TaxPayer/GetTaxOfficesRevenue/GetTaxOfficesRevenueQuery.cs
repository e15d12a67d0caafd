/*
 * Carries required start and end dates and answers with a list of TaxOfficesRevenueDto rows.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.PayerRegistration.TaxPayer.GetTaxOfficesRevenue;

public sealed record GetTaxOfficesRevenueQuery(DateTime StartDate, DateTime EndDate) : IQuery<List<TaxOfficesRevenueDto>>;
