/*
 * Carries required start and end dates and answers with a list of TopTaxAgentsDto.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.PayerRegistration.TaxAgents.GetTaxAgents;

public sealed record GetTaxAgentsQuery(DateTime StartDate, DateTime EndDate) : IQuery<List<TopTaxAgentsDto>>;
