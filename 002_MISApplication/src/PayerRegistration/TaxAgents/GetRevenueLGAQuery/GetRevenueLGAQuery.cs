/*
 * Carries required start and end dates and answers with tax agent revenue by LGA.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.PayerRegistration.TaxAgents.GetRevenueLGAQuery;

public sealed record GetRevenueLGAQuery(DateTime StartDate, DateTime EndDate) : IQuery<List<RevenueLGADto>>;
