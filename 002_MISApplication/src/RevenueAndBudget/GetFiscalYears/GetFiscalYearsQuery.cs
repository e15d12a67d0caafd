/*
 * Parameterless query; its handler answers with a list of fiscal year strings.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.RevenueAndBudget.GetFiscalYears;
public sealed record GetFiscalYearsQuery() : IQuery<List<string>>;
